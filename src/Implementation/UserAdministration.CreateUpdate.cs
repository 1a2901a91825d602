/*
 * Creates and updates user rows in base_sys_user inside a transaction, and reads a user's active
 * roles into display rows. Create and Update strip plus signs, check the user ID and password
 * against configured length and regex rules, encrypt any new password and set its expiry, then
 * apply role changes through SetRoles before saving and committing. In Update the admin flags are
 * tested one after another, not as alternatives: isAdmin1 either adds a second row with approval
 * "1" or edits the stored row, isSuperAdmin edits the stored row directly, and isAdmin2 turns the
 * approval "1" row into the approval "0" row and deletes the older one. ValidatePassword and
 * ValidateUserID replace the caller's result object, so callers read its Result right after each
 * call. Once the try block is entered, an exception rolls the transaction back and finally always
 * closes it.
 */
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using SoldeVex.Core.Utility;
using SoldeVex.Core.Utility.Interfaces;
using SoldeVex.Core.Utility.Implementations;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public partial class UserAdministration : Base, Interfaces.IUserAdministration
    {
        /// <summary>
        /// Maps each active role (role_active "1") of one user in one landscape to a V_UserRoles2
        /// row, with flag "ORIGINAL" and an empty role_name. UniQKey joins role id and approval
        /// with "#", so role "R1" with approval "1" gives "R1#1". A role present with both approval
        /// values therefore gives two distinct keys.
        /// </summary>
        public List<V_UserRoles2> getRoles(string landscape,string userid)
        {
            List<V_UserRoles2> VURs = new List<V_UserRoles2>();

            // AsEnumerable comes before Where, so the filter runs in memory over the rows read
            // rather than inside the query.
            IEnumerable<base_sys_user_role> bsur = Db.base_sys_user_role.AsEnumerable().Where(a => a.landscape == landscape && a.role_active == "1" && a.user_id == userid);
            // Validity dates are stored as strings and go through Convert.ToInt32, so a
            // non-numeric value throws. They are then formatted as dd/MM/yyyy with the invariant
            // culture, whatever the server culture is.
            VURs = bsur.Select(t => new V_UserRoles2
            {
                UniQKey = t.role_id + "#" + t.approval,
                approval = t.approval,
                flag = "ORIGINAL",
                role_active = t.role_active,
                role_id = t.role_id,
                role_name = "",
                role_valid_from = DateUtil.SAPDateToDateTime(Convert.ToInt32(t.role_valid_from)).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                role_valid_to = DateUtil.SAPDateToDateTime(Convert.ToInt32(t.role_valid_to)).ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture),
                createby = t.created_by,
                is_deleted = t.is_deleted

            }).ToList();
            return VURs;
        }

        /// <summary>
        /// userid_current_row selects the stored rows to change. ent.user_id is used for the roles
        /// and for any newly added row. encNewPassword receives the encrypted password only when a
        /// new one is given and is otherwise left as passed in. _approval is turned into "1" or "0"
        /// and handed to EditApproval.
        /// </summary>
        public void Update(string landscape, string user_idlogin, bool isSuperAdmin, bool isAdmin1, bool isAdmin2, string userid_current_row, base_sys_user ent, List<V_UserRoles> RolesDeleted, List<V_UserRoles> RolesNonDeleted, ref string encNewPassword,string _approval, ref SolreraResultBisnisModel result)
        {
            // This check runs before any transaction is opened, so returning here leaves nothing
            // to close.
            if (ent == null)
            {
                if (result == null) result = new SolreraResultBisnisModel();
                result.Result = ResultType.Failed;
                result.Message = "base_sys_user entity is null"; result.CallBackResult.Add(result.Message); return;
            }

            // Plus signs are removed from the ID and name fields. A null user ID throws here,
            // before the try block; a null name field stays null.
            ent.user_id = ent.user_id.Replace("+", "");

            ent.first_name = ent.first_name?.Replace("+", "");
            ent.middle_name = ent.middle_name?.Replace("+", "");
            ent.last_name = ent.last_name?.Replace("+", "");
            ent.format_name = ent.format_name?.Replace("+", "");

            //menampung tanggal yg akan di pakai
            // One timestamp is taken so the created and changed fields written in this call share
            // the same value.
            string tgl_aktif = DateUtil.DatetimeToDateStrDB14(DateTime.Now);
            // end of proses

            // untuk pesan pengembalian
            if (result == null)
            {
                result = new SolreraResultBisnisModel();
            }

            // A fresh callback list is set for every call. It is replaced again if
            // ValidatePassword runs, because that method builds a new result.
            result.CallBackResult = new List<string>();
            try
            {
                base.SolreraBeginTransaction();
                //update pass jika di isi
                if (!string.IsNullOrEmpty(ent.password))
                {
                    var _pwd = ent.password;
                    // The password is checked once up front, so a bad one fails before any row is
                    // touched. The return inside try skips Commit, but the finally block still
                    // closes the transaction.
                    ValidatePassword(_pwd, ref result);
                    if (result.Result == ResultType.Failed)
                    {
                        return;
                    }
                }
                // Only the exact, case-sensitive string "true" gives "1". Null or any other text
                // gives "0".
                string approval = "0";
                if(_approval == "true")
                {
                    approval = "1";
                }
                // cek apakah sudah sudah pernah melakukan update jika belum maka jika data sudah ada maka akan di update 
                var data_ent = Db.base_sys_user.Where(x => x.user_id == userid_current_row && x.landscape == landscape);

                if (data_ent != null)
                {

                    // First throws when no row matches. The catch below turns that into a Failed
                    // result and rolls back.
                    base_sys_user y = data_ent.First();
                    if (isAdmin1)
                    {
                        // When the stored row has approval "0", ent is added as a separate row
                        // with approval "1" and the stored row is left as it is. Otherwise the
                        // first row is edited in place.
                        if (y.approval == "0")
                        {
                            ent.landscape = landscape;
                            ent.approval = "1";

                            // The new row gets the encrypted form of the given password, and the
                            // same encrypted value is handed back to the caller through
                            // encNewPassword.
                            if (!string.IsNullOrEmpty(ent.password))
                            {
                                var _pwd = ent.password;
                                ValidatePassword(_pwd, ref result);
                                if (result.Result == ResultType.Failed)
                                {
                                    return;
                                }
                                ISecurity _sec = new SecurityImplementation();
                                var strPassword = _sec.EncryptPassword(_pwd);
                                ent.password = strPassword;
                                encNewPassword = strPassword;
                            }
                            else
                            {
                                // With no new password, the new row reuses the stored encrypted
                                // password, so it does not go in empty.
                                ent.password = y.password;
                            }

                            // 99991231 is kept when no expiry day count is configured. A value
                            // such as "90" instead sets the expiry to today plus 90 days as an
                            // SAP-style integer date. A non-numeric value throws and ends in the
                            // catch.
                            ent.endda_password = 99991231;
                            if (!string.IsNullOrEmpty(config.BASE_PWD_EXPIRED_DAY.param_value))
                            {

                                ent.endda_password = DateUtil.DateTimeToSAPDate(DateTime.Now.AddDays(Convert.ToInt32(config.BASE_PWD_EXPIRED_DAY.param_value)));
                            }
                            ent.created_by = user_idlogin;
                            ent.user_change = user_idlogin;
                            ent.created_date = tgl_aktif;
                            ent.last_change = tgl_aktif;
                            // AddObject only stages the insert; the row is written at the
                            // SaveChanges calls below.
                            Db.base_sys_user.AddObject(ent);
                        }
                        else
                        {
                            // Profile fields are copied onto the stored row, but approval is not,
                            // so the row keeps its current approval value.
                            y.ldap_id = ent.ldap_id;
                            y.emp_id = ent.emp_id;
                            y.status = ent.status;
                            y.locked = ent.locked;

                            y.title = ent.title;
                            y.first_name = ent.first_name;
                            y.middle_name = ent.middle_name;
                            y.last_name = ent.last_name;
                            y.format_name = ent.format_name;
                            y.language = ent.language;
                            y.email = ent.email;
                            y.phone_country = ent.phone_country;
                            y.phone_region = ent.phone_region;
                            y.phone_num = ent.phone_num;
                            y.phone_ext = ent.phone_ext;
                            y.fax_country = ent.fax_country;
                            y.fax_region = ent.fax_region;
                            y.fax_num = ent.fax_num;
                            y.fax_ext = ent.fax_ext;
                            y.hp_country = ent.hp_country;
                            y.hp_num = ent.hp_num;
                            if (!string.IsNullOrEmpty(ent.password))
                            {
                                var _pwd = ent.password;
                                ValidatePassword(_pwd, ref result);
                                if (result.Result == ResultType.Failed)
                                {
                                    return;
                                }
                                ISecurity _sec = new SecurityImplementation();
                                var strPassword = _sec.EncryptPassword(_pwd);
                                ent.password = strPassword;
                                encNewPassword = strPassword;

                                ent.endda_password = 99991231;
                                if (!string.IsNullOrEmpty(config.BASE_PWD_EXPIRED_DAY.param_value))
                                {

                                    ent.endda_password = DateUtil.DateTimeToSAPDate(DateTime.Now.AddDays(Convert.ToInt32(config.BASE_PWD_EXPIRED_DAY.param_value)));
                                }
                            }

                            // ent.password now holds the encrypted value, so the stored password and
                            // its expiry change only when a new one was given.
                            if (!string.IsNullOrEmpty(ent.password))
                            {
                                y.password = ent.password;
                                y.endda_password = ent.endda_password;
                            }



                            y.valid_from = ent.valid_from;
                            y.valid_through = ent.valid_through;

                            y.user_change = user_idlogin;
                            y.last_change = tgl_aktif;
                        }
                    }
                    //superadmin update data user
                    if (isSuperAdmin)
                    {

                        // This block runs after the isAdmin1 block, not in its place. z comes from
                        // the same query as y, so with both flags set the same stored row is
                        // written twice and these values win.
                        base_sys_user z = data_ent.FirstOrDefault();

                        z.ldap_id = ent.ldap_id;
                        z.emp_id = ent.emp_id;
                        z.status = ent.status;

                        // An empty locked value defaults to "0" before it is copied, so the stored
                        // row never receives an empty locked flag from this path.
                        if (string.IsNullOrEmpty(ent.locked))
                        {
                            ent.locked = "0";
                        }

                        z.locked = ent.locked;

                        // An empty approval likewise defaults to "0", which makes the edited row
                        // the approval "0" one.
                        if (string.IsNullOrEmpty(ent.approval))
                        {
                            ent.approval = "0";
                        }

                        z.approval = ent.approval;

                        z.title = ent.title;
                        z.first_name = ent.first_name;
                        z.middle_name = ent.middle_name;
                        z.last_name = ent.last_name;
                        z.format_name = ent.format_name;
                        z.language = ent.language;
                        z.email = ent.email;
                        z.phone_country = ent.phone_country;
                        z.phone_region = ent.phone_region;
                        z.phone_num = ent.phone_num;
                        z.phone_ext = ent.phone_ext;
                        z.fax_country = ent.fax_country;
                        z.fax_region = ent.fax_region;
                        z.fax_num = ent.fax_num;
                        z.fax_ext = ent.fax_ext;
                        z.hp_country = ent.hp_country;
                        z.hp_num = ent.hp_num;

                        //update pass jika di isi
                        if (!string.IsNullOrEmpty(ent.password))
                        {
                            var _pwd = ent.password;
                            ValidatePassword(_pwd, ref result);
                            if (result.Result == ResultType.Failed)
                            {
                                return;
                            }

                            ISecurity _sec = new SecurityImplementation();
                            var strPassword = _sec.EncryptPassword(_pwd);
                            ent.password = strPassword;
                            encNewPassword = strPassword;

                            ent.endda_password = 99991231;
                            if (!string.IsNullOrEmpty(config.BASE_PWD_EXPIRED_DAY.param_value))
                            {

                                ent.endda_password = DateUtil.DateTimeToSAPDate(DateTime.Now.AddDays(Convert.ToInt32(config.BASE_PWD_EXPIRED_DAY.param_value)));
                            }
                        }

                        // The password and its expiry are replaced only when a new password was
                        // given and encrypted above; otherwise the stored values stay.
                        if (!string.IsNullOrEmpty(ent.password))
                        {
                            z.password = ent.password;
                            z.endda_password = ent.endda_password;
                        }

                        z.valid_from = ent.valid_from;
                        z.valid_through = ent.valid_through;

                        z.user_change = user_idlogin;
                        z.last_change = tgl_aktif;
                    }

                    if (isAdmin2)
                    {
                        // Both queries are deferred and only run when Count or FirstOrDefault is
                        // called on them.
                        var hasil = data_ent.Where(a => a.approval == "0");

                        var q = data_ent.Where(a => a.approval == "1");

                        // Nothing changes in this block unless a row with approval "1" exists.
                        if (q.Count() > 0)
                        {
                            var w = q.FirstOrDefault();
                            // The approval "1" row is turned into an approval "0" row with status
                            // "1" and locked "0", stamped with the caller and the shared
                            // timestamp.
                            w.approval = "0";
                            w.status = "1";
                            w.locked = "0";
                            w.user_change = user_idlogin;
                            w.ldap_id = ent.ldap_id;
                            w.last_change = tgl_aktif;
                            // The first approval "0" row found is deleted, so the promoted row
                            // takes the place of the one it replaces.
                            if (hasil.Count() > 0)
                            {
                                var item_approval = hasil.FirstOrDefault();
                                Db.base_sys_user.DeleteObject(item_approval);
                            }
                        }

                    }

                    // Roles are keyed on ent.user_id after plus signs were removed, not on
                    // userid_current_row. SetRoles receives the same Db so its changes join this
                    // transaction.
                    SetRoles("UPDATE",landscape, Db, isSuperAdmin, isAdmin1, isAdmin2, user_idlogin, ent.user_id, RolesDeleted, RolesNonDeleted);


                    // A separate result object keeps EditApproval's outcome from overwriting the
                    // caller's result; that outcome is not checked here.
                    SolreraResultBisnisModel result_approval = new SolreraResultBisnisModel();

                    // The staged changes are saved first, so EditApproval reads the rows as they
                    // now stand and does not copy back a row deleted above.
                    Db.SaveChanges();
                    EditApproval(landscape, approval, user_idlogin,userid_current_row, "EDIT", ref result_approval);
                }

                // This second save writes whatever EditApproval staged, before the commit.
                Db.SaveChanges();

                base.SolreraTransaction.Commit();
                result.Result = ResultType.Success;
                result.Message = "OK";
            }
            catch (Exception e)
            {
                result.Result = ResultType.Failed;
                // When an inner exception exists, its message is used, one level deep only;
                // otherwise the outer message is used.
                var msg = (e.InnerException != null) ? e.InnerException.Message : e.Message;
                result.Message = msg; result.CallBackResult.Add(msg);
                base.SolreraTransaction.Rollback();
            }
            finally
            {
                base.SolreraCloseTransaction();
            }
        }

        /// <summary>
        /// Replaces result with a new object and checks the rules in order: minimum length, maximum
        /// length, then regex. Only the first failure is reported. For example, with a minimum of
        /// 8, "abc12" (length 5) fails with the minimum-length message, and its error code is added
        /// to CallBackResult. Convert.ToInt32 turns a null parameter value into 0 and throws on
        /// other non-numeric text. A null pwd throws, so callers pass only non-empty values.
        /// </summary>
        public void ValidatePassword(string pwd, ref SolreraResultBisnisModel result)
        {

            result = new SolreraResultBisnisModel();

            result.CallBackResult = new List<string>();
            result.Result = ResultType.Success;
            result.Message = "OK";

            if (pwd.Length < Convert.ToInt32(config.BASE_PWD_MIN_LENGTH.param_value))
            {
                result.Result = ResultType.Failed;
                result.Message = config.BASE_PWD_MIN_LENGTH.error_validation_message;
                result.CallBackResult.Add(config.BASE_PWD_MIN_LENGTH.error_code);
            }
            else if (pwd.Length > Convert.ToInt32(config.BASE_PWD_MAX_LENGTH.param_value))
            {
                result.Result = ResultType.Failed;
                result.Message = config.BASE_PWD_MAX_LENGTH.error_validation_message;
                result.CallBackResult.Add(config.BASE_PWD_MAX_LENGTH.error_code);
            }
            else if (!string.IsNullOrEmpty(config.BASE_PWD_REGEX.param_value))
            {
                // Regex.Match succeeds when the pattern matches any part of the text. A configured
                // pattern must be anchored with ^ and $ to constrain the whole password.
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(config.BASE_PWD_REGEX.param_value);
                System.Text.RegularExpressions.Match m = regex.Match(pwd);
                if (!m.Success)
                {
                    result.Result = ResultType.Failed;
                    result.Message = config.BASE_PWD_REGEX.error_validation_message;
                    result.CallBackResult.Add(config.BASE_PWD_REGEX.error_code);
                }
            }
        }

        /// <summary>
        /// Checks user IDs the same way ValidatePassword checks passwords, using the user ID
        /// settings for minimum length, maximum length and regex. It likewise replaces the caller's
        /// result, reports only the first failure, and throws on a null userid.
        /// </summary>
        public void ValidateUserID(string userid, ref SolreraResultBisnisModel result)
        {

            result = new SolreraResultBisnisModel();

            result.CallBackResult = new List<string>();
            result.Result = ResultType.Success;
            result.Message = "OK";

            if (userid.Length < Convert.ToInt32(config.BASE_USERID_MIN_LENGTH.param_value))
            {
                result.Result = ResultType.Failed;
                result.Message = config.BASE_USERID_MIN_LENGTH.error_validation_message;
                result.CallBackResult.Add(config.BASE_USERID_MIN_LENGTH.error_code);
            }
            else if (userid.Length > Convert.ToInt32(config.BASE_USERID_MAX_LENGTH.param_value))
            {
                result.Result = ResultType.Failed;
                result.Message = config.BASE_USERID_MAX_LENGTH.error_validation_message;
                result.CallBackResult.Add(config.BASE_USERID_MAX_LENGTH.error_code);
            }
            else if (!string.IsNullOrEmpty(config.BASE_USERID_REGEX.param_value))
            {
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(config.BASE_USERID_REGEX.param_value);
                System.Text.RegularExpressions.Match m = regex.Match(userid);
                if (!m.Success)
                {
                    result.Result = ResultType.Failed;
                    result.Message = config.BASE_USERID_REGEX.error_validation_message;
                    result.CallBackResult.Add(config.BASE_USERID_REGEX.error_code);
                }
            }
        }
        /// <summary>
        /// Adds one new row for ent.user_id in the given landscape and its roles, in one
        /// transaction. Approval is set from the admin flags. userid_current_row is not used by
        /// this method.
        /// </summary>
        public void Create(string landscape, string user_idlogin, bool isSuperAdmin, bool isAdmin1, bool isAdmin2, string userid_current_row, base_sys_user ent, List<V_UserRoles> RolesDeleted, List<V_UserRoles> RolesNonDeleted, ref SolreraResultBisnisModel result)
        {
            if (ent == null)
            {
                if (result == null) result = new SolreraResultBisnisModel();
                result.Result = ResultType.Failed;
                result.Message = "base_sys_user entity is null"; result.CallBackResult.Add(result.Message); return;
            }

            ent.user_id = ent.user_id.Replace("+","");

            ent.first_name = ent.first_name?.Replace("+", "");
            ent.middle_name = ent.middle_name?.Replace("+", "");
            ent.last_name = ent.last_name?.Replace("+", "");
            ent.format_name = ent.format_name?.Replace("+", "");

            //menampung tanggal yg akan di pakai
            string tgl_aktif = DateUtil.DatetimeToDateStrDB14(DateTime.Now);
            // end of proses

            // untuk pesan pengembalian
            if (result == null)
            {
                result = new SolreraResultBisnisModel();
            }

            result.CallBackResult = new List<string>();
            try
            {
                base.SolreraBeginTransaction();

                // The landscape is set before the existence check and the insert, so the new row
                // always belongs to the landscape passed in.
                ent.landscape = landscape;

                //cek userid
                bool userExists = CheckUserIdIsExist(landscape, ent.user_id,ref result);

                // The existence check uses the ID after plus signs were removed, so "ab+c" is
                // checked as "abc". Returning inside try skips Commit, but the finally block still
                // closes the transaction.
                if (userExists)
                {
                    result.Result = ResultType.Failed;
                    result.Message = "User ID " + ent.user_id + " is Exist";
                    return;
                }

                //cek validasi userid
                var _userid = ent.user_id;
                // ValidateUserID replaces result, so any list or message written into it before
                // this point is discarded.
                ValidateUserID(_userid, ref result);
                if (result.Result == ResultType.Failed)
                {
                    return;
                }
                //update pass jika di isi
                if (!string.IsNullOrEmpty(ent.password))
                {
                    var _pwd = ent.password;
                    ValidatePassword(_pwd, ref result);
                    if (result.Result == ResultType.Failed)
                    {
                        return;
                    }
                    ISecurity _sec = new SecurityImplementation();
                    var strPassword = _sec.EncryptPassword(_pwd);
                    // Only the encrypted value is stored, whoever creates the user.
                    ent.password = strPassword;

                    // The expiry is set only when a password is given; with none, ent keeps
                    // whatever endda_password it arrived with.
                    ent.endda_password = 99991231;
                    if (!string.IsNullOrEmpty(config.BASE_PWD_EXPIRED_DAY.param_value))
                    {

                        ent.endda_password = DateUtil.DateTimeToSAPDate(DateTime.Now.AddDays(Convert.ToInt32(config.BASE_PWD_EXPIRED_DAY.param_value)));
                    }
                }

                // A super admin's new user gets approval "0", and empty locked and status values
                // default to "0".
                if (isSuperAdmin)
                {


                    ent.approval = "0";

                    string temp_locked = ent.locked;
                    
                    if (string.IsNullOrEmpty(temp_locked))
                    {
                        temp_locked = "0";
                    }

                    ent.locked = temp_locked;

                    string temp_status = ent.status;

                    if (string.IsNullOrEmpty(temp_status))
                    {
                        temp_status = "0";
                    }

                    ent.status = temp_status;
                }

                // This check comes after the super admin block, so with both flags set approval
                // ends as "1". With neither flag set, the approval supplied on ent is kept.
                if (isAdmin1)
                {
                    ent.approval = "1";

                }
                ent.created_by = user_idlogin;
                ent.user_change = user_idlogin;
                ent.created_date = tgl_aktif;
                ent.last_change = tgl_aktif;
                Db.base_sys_user.AddObject(ent);

                // SetRoles runs on the same Db before SaveChanges, so the user row and its roles
                // are saved and committed together, or rolled back together on an exception.
                SetRoles("CREATE",landscape, Db, isSuperAdmin, isAdmin1, isAdmin2, user_idlogin, ent.user_id, RolesDeleted, RolesNonDeleted);

                Db.SaveChanges();

                base.SolreraTransaction.Commit();
                result.Result = ResultType.Success;
                result.Message = "OK";
            }
            catch (Exception e)
            {
                result.Result = ResultType.Failed;
                var msg = (e.InnerException != null) ? e.InnerException.Message : e.Message;
                result.Message = msg; result.CallBackResult.Add(msg);
                base.SolreraTransaction.Rollback();
            }
            finally
            {
                base.SolreraCloseTransaction();
            }
        }

    }
}
