/*
 * Writes audit rows for system users: LogPassword adds a log_audit_password entry, and Create adds
 * a log_sys_user snapshot of a base_sys_user. Each method opens a transaction through Base, saves
 * one row and commits. On any exception it records the inner exception's message when there is
 * one, appends it to result.CallBackResult and rolls back. The transaction is closed in finally on
 * every path.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using SoldeVex.Core.Utility;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public class LogSysUser : Base
    {

        public LogSysUser()
            : base()
        {
        }

        /// <summary>
        /// The password is stored as passed in; create_dt is the current local time converted by
        /// DateUtil.DateTimeToSAPDate and written in its string form. result and its CallBackResult
        /// list are dereferenced, so both must be non-null.
        /// </summary>
        public void LogPassword(string userid, string landscape, string password, string createBy, ref SolreraResultBisnisModel result)
        {
            try
            {
                try
                {
                    base.SolreraBeginTransaction();
                    this.Db.log_audit_password.AddObject(new log_audit_password
                    {
                        landscape = landscape,
                        user_id = userid,
                        create_by = createBy,
                        create_dt = DateUtil.DateTimeToSAPDate(DateTime.Now).ToString(),
                        password = password
                    });
                    this.Db.SaveChanges();
                    this.SolreraTransaction.Commit();
                    // Result is set to OK only after Commit returns; a failure in SaveChanges or
                    // Commit lands in the catch instead.
                    result.Result = ResultType.OK;
                    result.Message = "OK";
                }
                catch (Exception exp)
                {
                    result.Result = ResultType.Error;
                    // Prefers the message of the direct inner exception, falling back to the
                    // exception's own message.
                    string err = (exp.InnerException != null) ? exp.InnerException.Message : exp.Message;

                    result.Message = err;
                    result.CallBackResult.Add(err);
                    // Rollback follows the result update, so result already describes the error
                    // even if the rollback itself throws.
                    this.SolreraTransaction.Rollback();
                }
            }
            finally
            {
                // Runs on success and on failure, so every call releases the transaction opened by
                // SolreraBeginTransaction.
                base.SolreraCloseTransaction();
            }
        }

        /// <summary>
        /// On success Create leaves result as the caller passed it; only failures are written to
        /// it. userid serves only the stored-row lookup, while the log row takes user_id from
        /// _rawHeader.
        /// </summary>
        public void Create(string landscape, string _approval , string userid , string logtype, base_sys_user _rawHeader, ref SolreraResultBisnisModel result)
        {
            try
            {
                try
                {
                    // Approval becomes "1" only for the exact string "true"; "True", null or
                    // anything else gives "0".
                    string approval = "0";
                    if (_approval == "true")
                    {
                        
                        approval = "1";
                    }


                    // Later edits go to raw, the object returned by Clonehelper.Clone, rather than
                    // to _rawHeader itself.
                    base_sys_user raw = Clonehelper.Clone<base_sys_user>(_rawHeader);
                    raw.approval = approval;

                    string isi_password = raw.password;
                    Nullable<int> isi_endda_password = raw.endda_password;
                    
                    if (logtype == "UPDATE")
                    {

                        if (string.IsNullOrEmpty(raw.password))
                        {

                            // Looks up the stored user by userid and the computed approval;
                            // SingleOrDefault gives null when nothing matches and throws when more
                            // than one row does. This read runs before the transaction is begun.
                            base_sys_user raw_DB = this.Db.base_sys_user.
                            Where(a => a.user_id == userid && a.approval == approval).SingleOrDefault();

                            //jika data didb ada maka sesuaikan data lain yang tidak diperbaharui dilog 
                            if (raw_DB != null)
                            {
                                //assign password
                                isi_password = raw_DB.password;
                                // Along with the password and its end date, the stored landscape
                                // replaces the caller's landscape argument, and the creation and
                                // logon fields below are copied so the log row matches the stored
                                // record.
                                isi_endda_password = raw_DB.endda_password;
                                
                                //log terakhir
                                landscape = raw_DB.landscape;
                                raw.created_by = raw_DB.created_by;
                                raw.created_date = raw_DB.created_date;
                                raw.user_change = raw_DB.user_change;
                                raw.last_change = raw_DB.last_change;
                                raw.first_logon = raw_DB.first_logon;
                                raw.last_logon = raw_DB.last_logon;
                                raw.numlogon = raw_DB.numlogon;
                                raw.numerrlogon = raw_DB.numerrlogon;

                            }
                        }
                       
                    }
                    else if (logtype == "DELETE")
                    {
                    }
                    
                    // Unless a stored row was merged in above, the row is built only from raw and
                    // the landscape argument, for DELETE as for any other logtype.
                    base.SolreraBeginTransaction();

                    // Every user column comes from raw, except password and endda_password, which
                    // come from isi_password and isi_endda_password as the UPDATE branch may have
                    // replaced them.
                    this.Db.log_sys_user.AddObject(new log_sys_user
                    {
                        log_type = logtype,

                        approval = raw.approval,
                        landscape = landscape,

                        user_id = raw.user_id,
                        ldap_id = raw.ldap_id,
                        emp_id = raw.emp_id,
                        status = raw.status,
                        locked = raw.locked,
                        title = raw.title,
                        first_name = raw.first_name,
                        middle_name = raw.middle_name,
                        last_name = raw.last_name,
                        format_name = raw.format_name,
                        language = raw.language,

                        phone_country = raw.phone_country,
                        phone_region = raw.phone_region,
                        phone_num = raw.phone_num,
                        phone_ext = raw.phone_ext,

                        fax_country = raw.fax_country,
                        fax_region = raw.fax_region,
                        fax_num = raw.fax_num,
                        fax_ext = raw.fax_ext,

                        hp_country = raw.hp_country,
                        hp_num = raw.hp_num,
                        email = raw.email,

                        password = isi_password,

                        endda_password = isi_endda_password, //tglChgPass

                        valid_from = raw.valid_from,
                        valid_through = raw.valid_through,

                        created_by = raw.created_by,
                        created_date = raw.created_date,

                        user_change = raw.user_change,
                        last_change = raw.last_change,

                        first_logon = raw.first_logon,
                        last_logon = raw.last_logon,

                        numlogon = raw.numlogon,
                        numerrlogon = raw.numerrlogon

                    });
                    this.Db.SaveChanges();
                  
                    // Commit follows SaveChanges, so a failed save never commits and is rolled
                    // back in the catch.
                    this.SolreraTransaction.Commit();
                }
                catch (Exception exp)
                {
                    result.Result = ResultType.Error;
                    string err = (exp.InnerException != null) ? exp.InnerException.Message : exp.Message;

                    result.Message = err;
                    result.CallBackResult.Add(err);
                    this.SolreraTransaction.Rollback();
                }
            }
            finally
            {
                base.SolreraCloseTransaction();
            }
        }

    }
}
