/*
 * Stages changes to one user's role rows in base_sys_user_role for one landscape, according to the
 * admin flags the caller passes. When isSuperAdmin or isAdmin2 is set, a promotion pass removes
 * rows marked is_deleted "1". The same pass turns each remaining approval "1" row into an approval
 * "0" row, displacing any approval "0" row with the same role_id. When isAdmin2 is false, the
 * RolesDeleted and RolesNonDeleted view rows are applied: a superadmin writes the view's approval
 * value directly, while an Admin1 user writes only approval "1" rows. No SaveChanges call is made
 * here, so every DeleteObject and AddObject only stays pending on the contexts.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Interfaces;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;

#endregion

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public partial class UserAdministration : Base, IUserAdministration
    {
        /// <summary>
        /// The flags are tested independently, so several branches can run in one call; for
        /// example, isSuperAdmin with isAdmin2 false runs the promotion pass and then the list
        /// pass. Every query is scoped by landscape and userid, and flag is read only for the value
        /// "DELETE".
        /// </summary>
        private void SetRoles(string flag, string landscape, ZentaRaEntities _db, bool isSuperAdmin, bool isAdmin1, bool isAdmin2, string userLogin, string userid, List<V_UserRoles> RolesDeleted, List<V_UserRoles> RolesNonDeleted)
        {
            // Every row touched in this call gets the same
            // current time stamp in the DB14 string form.
            string change_dt = DateUtil.DatetimeToDateStrDB14(DateTime.Now);

            // Superadmin promotion pass; the Admin2 block below repeats it without the DELETE
            // step, so a caller with both flags runs it twice.
            if (isSuperAdmin)
            {
                // With "DELETE", every stored role of the user in this landscape is removed,
                // whatever its approval or is_deleted value; these deletes are staged on Db rather
                // than _db.
                if (flag == "DELETE")
                {
                    //删除该用户的所有角色
                    IQueryable<base_sys_user_role> dd = Db.base_sys_user_role.Where(a => a.landscape == landscape && a.user_id == userid);

                    foreach (base_sys_user_role item in dd)
                    {
                        Db.base_sys_user_role.DeleteObject(item);
                    }
                }

                // Rows marked is_deleted "1" are removed for good here.
                IQueryable<base_sys_user_role> d = _db.base_sys_user_role.Where(a => a.landscape == landscape && a.user_id == userid && a.is_deleted == "1");

                foreach (base_sys_user_role item in d)
                {
                    _db.base_sys_user_role.DeleteObject(item);
                }

                // The explicit null test keeps rows whose is_deleted was never set, alongside rows
                // with any value other than "1".
                IQueryable<base_sys_user_role> dd2 = _db.base_sys_user_role.Where(a => a.landscape == landscape && a.user_id == userid && a.approval == "1" && (a.is_deleted != "1" || a.is_deleted == null));

                foreach (base_sys_user_role itemNew in dd2)
                {
                    // For each approval "1" row, the approval "0" row with the same role_id is
                    // dropped; e.g. rows (R01, "0") and (R01, "1") leave only the copy built
                    // below, with approval "0".
                    base_sys_user_role oldItem = _db.base_sys_user_role.FirstOrDefault(a => a.landscape == landscape && a.user_id == userid && a.approval == "0" && a.role_id == itemNew.role_id);

                    if (oldItem != null)
                    {
                        Db.DeleteObject(oldItem);
                    }

                    base_sys_user_role itemNew2 = itemNew.Clone<base_sys_user_role>();

                    itemNew2.ClearEntityReference();

                    itemNew2.user_id = userid;
                    itemNew2.landscape = landscape;
                    itemNew2.role_id = itemNew.role_id;
                    // The copy is always made active, whatever role_active the approval "1" row
                    // carried, and keeps that row's validity dates.
                    itemNew2.approval = "0";
                    itemNew2.role_active = "1";
                    itemNew2.role_valid_from = itemNew.role_valid_from;
                    itemNew2.role_valid_to = itemNew.role_valid_to;
                    itemNew2.change_by = userLogin;
                    itemNew2.change_dt = change_dt;

                    // The approval "1" row is replaced by its approval "0" copy instead of being
                    // edited in place, so the role ends this pass with a single approval "0" row.
                    _db.base_sys_user_role.DeleteObject(itemNew);
                    _db.base_sys_user_role.AddObject(itemNew2);
                }


            }

            // Admin2 runs the same promotion as the superadmin block; the else branch below, which
            // applies the view lists, runs only when isAdmin2 is false.
            if (isAdmin2)
            {
                IQueryable<base_sys_user_role> d = _db.base_sys_user_role.Where(a => a.landscape == landscape && a.user_id == userid && a.is_deleted == "1");

                foreach (base_sys_user_role item in d)
                {
                    _db.base_sys_user_role.DeleteObject(item);
                }

                IQueryable<base_sys_user_role> dd = _db.base_sys_user_role.Where(a => a.landscape == landscape && a.user_id == userid && a.approval == "1" && (a.is_deleted != "1" || a.is_deleted == null));

                foreach (base_sys_user_role itemNew in dd)
                {
                    base_sys_user_role oldItem = _db.base_sys_user_role.FirstOrDefault(a => a.landscape == landscape && a.user_id == userid && a.approval == "0" && a.role_id == itemNew.role_id);

                    if (oldItem != null)
                    {
                        Db.DeleteObject(oldItem);
                    }

                    base_sys_user_role itemNew2 = itemNew.Clone<base_sys_user_role>();

                    itemNew2.ClearEntityReference();

                    itemNew2.user_id = userid;
                    itemNew2.landscape = landscape;
                    itemNew2.role_id = itemNew.role_id;
                    itemNew2.approval = "0";
                    itemNew2.role_active = "1";
                    itemNew2.role_valid_from = itemNew.role_valid_from;
                    itemNew2.role_valid_to = itemNew.role_valid_to;
                    itemNew2.change_by = userLogin;
                    itemNew2.change_dt = change_dt;

                    _db.base_sys_user_role.DeleteObject(itemNew);
                    _db.base_sys_user_role.AddObject(itemNew2);
                }
            }
            else
            {
                foreach (var item in RolesDeleted)
                {
                    // UniQKey holds the stored row's original role_id and approval joined by "#",
                    // e.g. "R01#0" gives ["R01", "0"]; because empty parts are dropped, a key
                    // without two non-empty parts throws IndexOutOfRangeException on the next
                    // lines.
                    string[] keyarr = item.UniQKey.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);

                    string originalRoleID = keyarr[0];
                    string originalApproval = keyarr[1];

                    var query = _db.base_sys_user_role.Where(t => t.landscape == landscape && t.user_id == userid && t.role_id == originalRoleID && t.approval == originalApproval);

                    base_sys_user_role role = new base_sys_user_role();
                    // When no row matches, role stays a fresh empty entity and its role_id is
                    // null, which the checks below use to skip the delete.
                    if (query.Count() > 0) role = query.First();

                    // A superadmin removes the matched row outright, with no approval step.
                    if (isSuperAdmin)
                    {
                        if (!String.IsNullOrEmpty(role.role_id))
                            _db.base_sys_user_role.DeleteObject(role);
                    }
                    // An Admin1 user does not remove the role; the row is swapped for a copy with
                    // approval "1" and is_deleted "1", which the is_deleted step of a superadmin
                    // or Admin2 call later removes.
                    if (isAdmin1 && !String.IsNullOrEmpty(role.role_id))
                    {
                        base_sys_user_role newRole = role.Clone<base_sys_user_role>();

                        newRole.ClearEntityReference();

                        newRole.user_id = userid;
                        newRole.landscape = landscape;
                        newRole.approval = "1";
                        newRole.change_by = userLogin;
                        newRole.created_by = userLogin;
                        newRole.change_dt = change_dt;
                        newRole.created_dt = change_dt;
                        newRole.is_deleted = "1";
                        _db.base_sys_user_role.DeleteObject(role);
                        _db.base_sys_user_role.AddObject(newRole);
                    }
                }

                // Rows not flagged "NEW" are edits of stored rows and are located by the original
                // role_id and approval in their UniQKey, not by their current fields.
                IEnumerable<V_UserRoles> rolesExisted = RolesNonDeleted.Where(t2 => t2.flag != "NEW");
                foreach (var roleItem in rolesExisted)
                {
                    string[] keyarr = roleItem.UniQKey.Split(new string[] { "#" }, StringSplitOptions.RemoveEmptyEntries);

                    string originalRoleID = keyarr[0];
                    string originalApproval = keyarr[1];

                    var query = _db.base_sys_user_role.Where(a => a.landscape == landscape && a.user_id == userid && a.role_id == originalRoleID && a.approval == originalApproval);

                    // A view row whose original key matches no stored row is skipped without
                    // error.
                    if (query.Count() > 0)
                    {
                        base_sys_user_role role = query.First();

                        base_sys_user_role newRole = role.Clone<base_sys_user_role>();

                        newRole.ClearEntityReference();

                        // The superadmin copy takes role_id and approval from the view row, so an
                        // edit can move the row to a different role or approval state in one step.
                        if (isSuperAdmin)
                        {
                            newRole.user_id = userid;
                            newRole.landscape = landscape;
                            newRole.role_id = roleItem.role_id;
                            newRole.approval = roleItem.approval;
                            newRole.role_active = roleItem.role_active;
                            // The view's dates are passed through DateUtil.DateTimeToSAPDate and
                            // stored as the string form of its result.
                            newRole.role_valid_from = DateUtil.DateTimeToSAPDate(roleItem.role_valid_from).ToString();
                            newRole.role_valid_to = DateUtil.DateTimeToSAPDate(roleItem.role_valid_to).ToString();
                            newRole.change_by = userLogin;
                            newRole.change_dt = change_dt;
                            _db.base_sys_user_role.DeleteObject(role);
                            _db.base_sys_user_role.AddObject(newRole);
                        }
                        if (isAdmin1)
                        {
                            // The approved row is kept and a pending copy with the edits is added
                            // beside it; the approval pass later replaces the approved row with
                            // that copy. A pending row is replaced by the new copy.
                            if (role.approval == "1") _db.base_sys_user_role.DeleteObject(role);

                            newRole.user_id = userid;
                            newRole.landscape = landscape;
                            newRole.role_id = roleItem.role_id;
                            newRole.approval = "1";
                            newRole.role_active = roleItem.role_active;
                            newRole.role_valid_from = DateUtil.DateTimeToSAPDate(roleItem.role_valid_from).ToString();
                            newRole.role_valid_to = DateUtil.DateTimeToSAPDate(roleItem.role_valid_to).ToString();
                            newRole.change_by = userLogin;
                            newRole.created_by = userLogin;
                            newRole.change_dt = change_dt;
                            newRole.created_dt = change_dt;
                            _db.base_sys_user_role.AddObject(newRole);
                        }
                    }
                }

                // New rows are added without a lookup, so nothing here stops a role that already
                // has a stored row from getting a second one.
                IEnumerable<V_UserRoles> rolesNew = RolesNonDeleted.Where(t2 => t2.flag == "NEW");
                foreach (var roleItem in rolesNew)
                {
                    // A superadmin's new row keeps the approval value chosen in the view.
                    if (isSuperAdmin)
                    {
                        base_sys_user_role role = new base_sys_user_role();

                        role.user_id = userid;
                        role.landscape = landscape;
                        role.role_id = roleItem.role_id;
                        role.approval = roleItem.approval;
                        role.role_active = roleItem.role_active;
                        role.role_valid_from = DateUtil.DateTimeToSAPDate(roleItem.role_valid_from).ToString();
                        role.role_valid_to = DateUtil.DateTimeToSAPDate(roleItem.role_valid_to).ToString();
                        role.change_by = userLogin;
                        role.created_by = userLogin;
                        role.change_dt = change_dt;
                        role.created_dt = change_dt;
                        _db.base_sys_user_role.AddObject(role);
                    }
                    // Admin1's new rows are always created with approval "1", so they wait for the
                    // promotion pass; if isSuperAdmin is also set, both blocks run and two rows
                    // are added for the same view row.
                    if (isAdmin1)
                    {
                        base_sys_user_role role = new base_sys_user_role();

                        role.user_id = userid;
                        role.landscape = landscape;
                        role.role_id = roleItem.role_id;
                        role.approval = "1";
                        role.role_active = roleItem.role_active;
                        role.role_valid_from = DateUtil.DateTimeToSAPDate(roleItem.role_valid_from).ToString();
                        role.role_valid_to = DateUtil.DateTimeToSAPDate(roleItem.role_valid_to).ToString();
                        role.change_by = userLogin;
                        role.created_by = userLogin;
                        role.change_dt = change_dt;
                        role.created_dt = change_dt;
                        _db.base_sys_user_role.AddObject(role);
                    }
                }
            }
        }
    }

}
