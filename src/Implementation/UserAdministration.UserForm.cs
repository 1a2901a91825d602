/*
 * Reads and builds user records for a user administration form, backed by the Db user and
 * user-role tables. CheckUserIdIsExist and GetRoleIsAdminUser are lookups. GetUser loads one row
 * and rewrites its date and name fields before returning it. DeserializeUserData goes the other
 * way, turning five dictionaries of posted form fields into a new, unsaved base_sys_user. The two
 * methods that take a ref SolreraResultBisnisModel create it when the caller passes null and
 * report their status through it.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

using System.Data.OleDb;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data.Odbc;

using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Interfaces;
using System.Dynamic;
using SoldeVex.Core.Utility.Interfaces;

#endregion

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public partial class UserAdministration : Base, IUserAdministration
    {
        /// <summary>
        /// Connector to Admin Table for Cheking user id is Exist or Not
        /// </summary>
        /// <param name="landscape"></param>
        /// <param name="userid_try"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool CheckUserIdIsExist(string landscape, string userid_try, ref SolreraResultBisnisModel result)
        {
            // The return value always agrees with result.Result: true with OK, false with Error.
            bool statusUser = false;
            // A row must match both the user id and the landscape; FirstOrDefault yields null when
            // nothing matches and the first row when several do.
            var user = Db.base_sys_user.Where(x => x.user_id == userid_try && x.landscape == landscape).FirstOrDefault();
            // Because the parameter is ref, a null argument is replaced by a new object the caller
            // can read afterwards.
            if (result == null)
            {
                result = new SolreraResultBisnisModel();
            }

            // The list is replaced on every call, even on a caller-supplied result, so entries
            // from an earlier call are dropped.
            result.CallBackResult = new List<string>();

            if (user == null)
            {
                // A missing user is reported as Error rather than thrown, so callers tell the
                // cases apart by Result or the return value.
                result.Result = ResultType.Error;
            }
            else
            {
                result.Result = ResultType.OK;
                statusUser = true;
            }

            // The same outcome as a string: "1" when a row was found, "0" when not.
            result.Message = user == null ? "0" : "1";


            return statusUser;
        }

        /// <summary>
        /// Connector to ADMIN Table in. NULL If The Entity User Not Founds
        /// </summary>
        /// <param name="userid_current_row"></param>
        /// <param name="approval"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public base_sys_user GetUser(string userid_current_row, string approval, ref SolreraResultBisnisModel result)
        {
            // Unlike CheckUserIdIsExist, a caller-supplied result keeps its existing
            // CallBackResult list here.
            if (result == null)
            {
                result = new SolreraResultBisnisModel();
                result.CallBackResult = new List<string>();
            }

            base_sys_user usr = null;

            try
            {
                // The match uses approval and user id only, with no landscape filter. When no row
                // matches, usr is null and the next dereference throws; the catch below then sets
                // Error and the method returns null.
                usr = Db.base_sys_user.Where(x => x.approval == approval && x.user_id == userid_current_row).FirstOrDefault();

                //trap date format
                string start = usr.valid_from;
                // The stored DDS string is parsed and rewritten as day/month/year. The invariant
                // culture keeps '/' as the separator whatever the thread culture is, because '/'
                // in a custom format string means the culture's date separator.
                usr.valid_from = DateUtil.StringDateToDateTime("", DateFormat.DDS, start).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                string end = usr.valid_through;
                // valid_through gets the same conversion as valid_from.
                usr.valid_through = DateUtil.StringDateToDateTime("", DateFormat.DDS, end).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

                // Every '+' is stripped from the id and name fields; a null name column stays null.
                usr.user_id = usr.user_id.Replace("+", "");
                usr.first_name = usr.first_name?.Replace("+", "");
                usr.middle_name = usr.middle_name?.Replace("+", "");
                usr.last_name = usr.last_name?.Replace("+", "");
                usr.format_name = usr.format_name?.Replace("+", "");

                result.Result = ResultType.OK;
                result.Message = "OK";
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred, since a wrapped provider error
                // usually carries the useful text there.
                string messageError = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                result.Result = ResultType.Error;
                result.Message = messageError;
            }
            // If the failure came after the row was found, for example in date parsing, a non-null
            // entity is still returned alongside Error, so callers must check result.Result rather
            // than null.
            return usr;
        }

        /// <summary>
        /// Method for Find RoleID if UserID Value Equal With ADMIN Value in Table 
        /// </summary>
        /// <param name="useridLogin"></param>
        /// <param name="roleFind"></param>
        /// <returns></returns>
        public string GetRoleIsAdminUser(string useridLogin, string roleFind)
        {
            // An empty string is the "no matching role" answer.
            string roleResult = string.Empty;

            // The user id and approval "0" filters run in the query. AsEnumerable moves the role
            // comparison into memory, so the case-insensitive string.Equals is evaluated by .NET.
            // For example, roleFind "admin" matches a stored "ADMIN".
            var dataSysUserRole = Db.base_sys_user_role.Where(a => a.user_id == useridLogin && a.approval == "0").AsEnumerable().Where(ep => (string.Equals(ep.role_id.ToString(), roleFind, StringComparison.OrdinalIgnoreCase)));
            if (dataSysUserRole.Count() > 0)
            {
                // The stored role_id is returned with its own casing, not roleFind's.
                roleResult = dataSysUserRole.First().role_id;
            }
            return roleResult;
        }

        /// <summary>
        /// Builds a user entity from the submitted form sections
        /// </summary>
        /// <param name="headerleft"></param>
        /// <param name="headerRight"></param>
        /// <param name="header2"></param>
        /// <param name="header3"></param>
        /// <param name="header4"></param>
        /// <returns></returns>
        public base_sys_user DeserializeUserData(Dictionary<string, object> headerleft, Dictionary<string, object> headerRight, Dictionary<string, object> header2, Dictionary<string, object> header3, Dictionary<string, object> header4)
        {
            //0. declare settingan SYS
            base_sys_user usr = new base_sys_user();

            // Each loop picks known keys and ignores any others. Inside each if, the key test in
            // the ternary is always true, so only the null check matters: a null value becomes an
            // empty string. A key absent from the dictionary leaves the property at its default.
            foreach (var item in headerleft)
            {
                if (item.Key == "header_user_id") { usr.user_id = item.Key == "header_user_id" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                // Checkbox fields map "on" to "1"; null or any other value becomes "0".
                if (item.Key == "header_status_active") { usr.status = item.Key == "header_status_active" ? (item.Value == null ? "0" : ((item.Value.ToString() == "on") ? "1" : "0")) : "0"; }
                if (item.Key == "header_ldap_id") { usr.ldap_id = item.Key == "header_ldap_id" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
            }

            foreach (var item in headerRight)
            {
                // The employee id comes from a hidden field, not a visible input.
                if (item.Key == "txtHiddenField_header_emp_id") { usr.emp_id = item.Key == "txtHiddenField_header_emp_id" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "header_status_lock") { usr.locked = item.Key == "header_status_lock" ? (item.Value == null ? "0" : ((item.Value.ToString() == "on") ? "1" : "0")) : "0"; }
                // approval is read as a checkbox like status and locked, so the stored value is
                // "1" or "0".
                if (item.Key == "header_approval") { usr.approval = item.Key == "header_approval" ? (item.Value == null ? "0" : ((item.Value.ToString() == "on") ? "1" : "0")) : "0"; }
            }

            foreach (var item in header2)
            {
                // Keys in this section match the property names directly.
                if (item.Key == "title") { usr.title = item.Key == "title" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "first_name") { usr.first_name = item.Key == "first_name" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "middle_name") { usr.middle_name = item.Key == "middle_name" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "last_name") { usr.last_name = item.Key == "last_name" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "format_name") { usr.format_name = item.Key == "format_name" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "language") { usr.language = item.Key == "language" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
            }

            foreach (var item in header3)
            {
                // Contact keys mix hyphens and underscores, for example "phone-number" but
                // "phone_ext". They must match the posted names exactly or the value is silently
                // skipped.
                if (item.Key == "email") { usr.email = item.Key == "email" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "phone-country") { usr.phone_country = item.Key == "phone-country" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "phone-region") { usr.phone_region = item.Key == "phone-region" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "phone-number") { usr.phone_num = item.Key == "phone-number" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "phone_ext") { usr.phone_ext = item.Key == "phone_ext" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "fax-country") { usr.fax_country = item.Key == "fax-country" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "fax-region") { usr.fax_region = item.Key == "fax-region" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "fax-number") { usr.fax_num = item.Key == "fax-number" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "fax_ext") { usr.fax_ext = item.Key == "fax_ext" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                // Mobile fields are stored in the hp_ properties.
                if (item.Key == "mobile-country") { usr.hp_country = item.Key == "mobile-country" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                if (item.Key == "mobile-number") { usr.hp_num = item.Key == "mobile-number" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
            }

            foreach (var item in header4)
            {
                // The password is copied exactly as submitted.
                if (item.Key == "password") { usr.password = item.Key == "password" ? (item.Value == null ? string.Empty : item.Value.ToString()) : string.Empty; }
                // A value containing '/' is parsed as DSS with a '/' separator; otherwise it is
                // parsed as DDS with no separator. Both paths go through DateTimeToSAPDate, so
                // valid_from is stored in the form GetUser later converts back. A null value falls
                // to the else branch and yields an empty string.
                if (item.Key == "valid_from") { if (item.Value != null && item.Value.ToString().Contains("/")) { usr.valid_from = item.Key == "valid_from" ? (item.Value == null ? string.Empty : DateUtil.DateTimeToSAPDate(DateUtil.StringDateToDateTime("/", DateFormat.DSS, item.Value.ToString())).ToString()) : string.Empty; } else { usr.valid_from = item.Key == "valid_from" ? (item.Value == null ? string.Empty : DateUtil.DateTimeToSAPDate(DateUtil.StringDateToDateTime("", DateFormat.DDS, item.Value.ToString())).ToString()) : string.Empty; } }
                // valid_through follows the same two-way parsing as valid_from.
                if (item.Key == "valid_through") { if (item.Value != null && item.Value.ToString().Contains("/")) { usr.valid_through = item.Key == "valid_through" ? (item.Value == null ? string.Empty : DateUtil.DateTimeToSAPDate(DateUtil.StringDateToDateTime("/", DateFormat.DSS, item.Value.ToString())).ToString()) : string.Empty; } else { usr.valid_through = item.Key == "valid_through" ? (item.Value == null ? string.Empty : DateUtil.DateTimeToSAPDate(DateUtil.StringDateToDateTime("", DateFormat.DDS, item.Value.ToString())).ToString()) : string.Empty; } }
            }

            //Handling when sent from Mobile
            if (usr.phone_country == "country")
            {
                // These checks run after all loops, so they see the final values. A placeholder
                // word left in a field ("country", "region" or "number") is replaced with "0";
                // null fields from missing keys are left untouched.
                usr.phone_country = "0";
            }

            if (usr.phone_region == "region")
            {
                usr.phone_region = "0";
            }

            if (usr.phone_num == "number")
            {
                // The same placeholder rule applies to the phone number.
                usr.phone_num = "0";
            }

            if (usr.fax_country == "country")
            {
                // Fax fields get the same placeholder replacement as phone fields.
                usr.fax_country = "0";
            }

            if (usr.fax_region == "region")
            {
                usr.fax_region = "0";
            }

            if (usr.fax_num == "number")
            {
                usr.fax_num = "0";
            }

            if (usr.hp_country == "country")
            {
                // Mobile has only country and number placeholders, because no mobile region is
                // read.
                usr.hp_country = "0";
            }

            if (usr.hp_num == "number")
            {
                usr.hp_num = "0";
            }
            // The entity is only built here. Properties whose keys were not posted remain null,
            // and nothing has been saved to Db.
            return usr;
        }
    }
}
