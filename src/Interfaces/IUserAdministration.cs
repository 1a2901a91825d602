/*
 * Declares the contract for user administration: listing users, approval data and roles, creating,
 * updating and deleting accounts, and running approval actions. Create, Update, Delete and
 * ActionFlow each take the landscape, the logged-in user ID, a super-admin flag, two admin flags
 * and two V_UserRoles lists. Those four, along with EditApproval, CheckUserIdIsExist and GetUser,
 * are passed a ref SolreraResultBisnisModel alongside any return value. LogType and LoginType are
 * small enums with explicit numbers.
 */
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using System.Collections.Generic;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Interfaces
{
    public interface IUserAdministration
    {
        base_sys_user DeserializeUserData(Dictionary<string, object> headerleft, Dictionary<string, object> headerRight, Dictionary<string, object> header2, Dictionary<string, object> header3, Dictionary<string, object> header4);

        /// <summary>
        /// TotalRows is passed by ref so an implementation can report a count beside the rows
        /// chosen by skip and take; status_user, approval and locked are plain strings, not enum
        /// values.
        /// </summary>
        List<ListUsers> GetUsers(string userid, string status_user, string approval, string locked, int skip, int take, ref long TotalRows);

        List<V_UserApprovalDataChanges> GetApprovalDataUser(string landscape, string userid, string arrayColumns);

        void ActionFlow(string landscape, string user_idlogin, string userid, string flagCommand, bool isSuperAdmin, bool isAdmin1, bool isAdmin2,
             List<V_UserRoles> RolesDeleted,
         List<V_UserRoles> RolesNonDeleted,
            ref SolreraResultBisnisModel _model
        );

        void EditApproval(string landscape, string approval, string user_idlogin, string userid, string flagCommand, ref SolreraResultBisnisModel _model);

        /// <summary>
        /// encNewPassword is by ref, so an implementation may pass a value back to the caller
        /// through it.
        /// </summary>
        void Update(string landscape,
            string user_idlogin,
            bool isSuperAdmin,
            bool isAdmin1,
            bool isAdmin2,
            string userid_current_row,
            base_sys_user ent,
        List<V_UserRoles> RolesDeleted,
         List<V_UserRoles> RolesNonDeleted,
            ref string encNewPassword, 
            string approval, 
        ref SolreraResultBisnisModel result);

        void Create(string landscape,
            string user_idlogin,
            bool isSuperAdmin,
            bool isAdmin1,
            bool isAdmin2,
            string userid_current_row, base_sys_user ent, List<V_UserRoles> RolesDeleted,
         List<V_UserRoles> RolesNonDeleted, ref SolreraResultBisnisModel result);

        /// <summary>
        /// Copydeleted_user is by ref so the caller can receive a user record from the call.
        /// </summary>
        void Delete(string landscape,
                   string user_idlogin,
                   bool isSuperAdmin,
                   bool isAdmin1,
                   bool isAdmin2, string userid_current_row, base_sys_user ent, List<V_UserRoles> RolesDeleted,
         List<V_UserRoles> RolesNonDeleted, ref base_sys_user Copydeleted_user, ref SolreraResultBisnisModel result);

        bool CheckUserIdIsExist(string landscape, string userid_try, ref SolreraResultBisnisModel result);

        base_sys_user GetUser(string userid_current_row, string approval, ref SolreraResultBisnisModel result);

        List<V_UserRoles2> getRoles(string landscape, string userid);

        string GetRoleIsAdminUser(string useridLogin, string roleFind);
    }

    public enum LogType
    {
        CREATE = 0,
        UPDATE= 1,
        DELETE = 2
    }

    public enum LoginType
    {
        LOGIN = 0,
        LOGOUT = 1
    }
}
