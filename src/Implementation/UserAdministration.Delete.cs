/*
 * Deletes a user account inside a transaction, together with its role changes. Delete takes the
 * row for landscape and userid_current_row and acts by role flag. For super admins it deletes the
 * row. For isAdmin1 it swaps the row for a copy stamped as an approved deletion. Role rows are
 * then handed to SetRoles before one SaveChanges and a commit. RejectRoles removes a user's role
 * rows whose approval is "1" and saves at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public partial class UserAdministration : Base, Interfaces.IUserAdministration
    {

        /// <summary>
        /// The deleted or replacement row is returned through Copydeleted_user. Outcome and
        /// messages go through result; exceptions are not rethrown.
        /// </summary>
        public void Delete(string landscape, string user_idlogin
            , bool isSuperAdmin, bool isAdmin1, bool isAdmin2, string userid_current_row
            , base_sys_user ent
            , List<V_UserRoles> RolesDeleted, List<V_UserRoles> RolesNonDeleted
            , ref base_sys_user Copydeleted_user
            , ref SolreraResultBisnisModel result)
        {
            // One timestamp is taken so that created_date and last_change on the replacement row
            // match exactly.
            string UpdatedTime = DateUtil.DatetimeToDateStrDB14(DateTime.Now);
            // A null entity fails before any transaction is opened.
            if (ent == null)
            {
                if (result == null) result = new SolreraResultBisnisModel();
                result.Result = ResultType.Failed;
                result.Message = "base_sys_user entity is null";
                result.CallBackResult.Add(result.Message);
                return;
            }
            if (result == null)
            {
                result = new SolreraResultBisnisModel();
            }
            // Callback messages always start from a fresh list, so messages from an earlier use of
            // the same result object are dropped.
            result.CallBackResult = new System.Collections.Generic.List<string>();

            try
            {
                SolreraBeginTransaction();


                ent.landscape = landscape;
                // The lookup uses userid_current_row, while roles below use ent.user_id.
                IQueryable<base_sys_user> query = Db.base_sys_user.Where(a => a.landscape == landscape
                    && a.user_id == userid_current_row);
                int count = query.Count();
                // When no row matches, entity stays an empty new object, so the isAdmin1 branch
                // clones a blank user.
                base_sys_user entity = new base_sys_user();
                if (count > 0)
                { 
                    entity = query.First();
                }

                if (isSuperAdmin)
                {
                    if (count > 0)
                    {
                        entity = query.First();
                        Copydeleted_user = Clonehelper.Clone<base_sys_user>(entity);

                        Db.base_sys_user.DeleteObject(entity);
                    }
                }
                // For isAdmin1 the row is replaced by a copy with approval "1" and is_deleted "1",
                // stamped with the acting login and time. isAdmin2 changes no user row here; it
                // only reaches SetRoles.
                if (isAdmin1)
                {
                    //INSERT AS APPROVED ACTION = DELETED --------------------
                    base_sys_user newEntity = Clonehelper.Clone<base_sys_user>(entity);
                    // References are cleared so the copy can be added as a new object while the
                    // original is deleted.
                    Clonehelper.ClearEntityReference(newEntity, false);

                    Copydeleted_user = newEntity;

                    newEntity.approval = "1";
                    newEntity.created_by = user_idlogin;
                    newEntity.user_change = user_idlogin;
                    newEntity.created_date = UpdatedTime;
                    newEntity.last_change = UpdatedTime;
                    newEntity.is_deleted = "1";

                    Db.base_sys_user.DeleteObject(entity);
                    Db.base_sys_user.AddObject(newEntity);
                }


                //------------------------- BEGIN ROLES 
                SetRoles("DELETE", landscape, Db
                    , isSuperAdmin, isAdmin1, isAdmin2
                    , user_idlogin, ent.user_id
                    , RolesDeleted, RolesNonDeleted);
                //------------------------- END ROLES 
                Db.SaveChanges();

                // Commit happens only after SaveChanges succeeds.
                SolreraTransaction.Commit();
                result.Result = ResultType.Success;
                result.Message = "OK";
            }
            catch (Exception ex)
            {
                result.Result = ResultType.Failed;

                // The inner exception's message is preferred, since it usually holds the
                // data-layer reason.
                string strErrorMessage = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                result.Message = strErrorMessage;
                result.CallBackResult.Add(strErrorMessage);

                SolreraTransaction.Rollback();
            }
            finally
            {
                // Runs on success and failure, after Commit or Rollback.
                SolreraCloseTransaction();
            }

        }

        private void RejectRoles(string landscape, string userid)
        {
            IQueryable<base_sys_user_role> qRole = Db.base_sys_user_role.Where(a => a.landscape == landscape
                && a.user_id == userid
                && a.approval == "1"
                );

            foreach (base_sys_user_role item in qRole)
            {
                Db.base_sys_user_role.DeleteObject(item);
            }

            // This saves straight away, so the deletions do not wait for a later SaveChanges.
            Db.SaveChanges();
        }
    }
}
