/*
 * Creates live accounts in bulk for employees and writes each outcome back onto the preUser that
 * asked for it. For each entry it picks a password: a fresh GUID, or the employee's birth date
 * when isAutoPassword is false. The plain value goes on the entry and the encrypted one on the
 * user, whose name comes from the employee row valid today. It then adds one role row per
 * comma-separated role and logs the password. Rows are queued on one context and written by a
 * single SaveChanges after the loop, so a failing save turns the whole result into an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using SoldeVex.ZentaRa.Product.HR.Administration.Interfaces;
using SoldeVex.Core.Utility.Interfaces;
using SoldeVex.Core.Utility.Implementations;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public partial class UserAdministration : Base, IUserAdministration
    {
        public SolreraResult CreateUserForEmployee2(string landscape, List<preUser> preUsers)
        {
            SolreraResult res = new SolreraResult();
            res.message = new MessageResult();
            ZentaRaEntities solreraEntities = new ZentaRaEntities();
            ISecurity secPass = new SecurityImplementation();
            SolreraResultBisnisModel result = new SolreraResultBisnisModel();
            // Short day stamp for validity and employee lookups; now is the longer stamp for
            // created and changed times.
            string _today = Converter.DatetimeToDateStrDB8(DateTime.Today);
            string now = Converter.DatetimeToDateStrDB14(DateTime.Now);
            string pass = "";
            try
            {
                foreach (preUser item in preUsers)
                {
                    try
                    {
                        pass = Guid.NewGuid().ToString();
                        if (!item.isAutoPassword)
                        {
                            // String comparison brackets today between start_date and end_date,
                            // which orders dates only because both sides share the same
                            // fixed-width digit form.
                            hr_md_emp_md0001 preEmp = solreraEntities.hr_md_emp_md0001.Where(a => a.landscape == landscape && a.emp_id == item.emp_id && a.start_date.CompareTo(_today) <= 0 && a.end_date.CompareTo(_today) >= 0).FirstOrDefault();
                            if (preEmp != null) pass = preEmp.birth_date.ToString();
                        }
                        // The caller gets the plain password back; only the encrypted form goes
                        // into the user row.
                        item.user_password = pass;
                        pass = secPass.EncryptPassword(pass);
                        // Set before the remaining steps; an exception below replaces it with
                        // Failed and the inner exception's message when there is one.
                        item.status = "Success";
                        item.message = "";
                        hr_md_emp_md0001 Emp = solreraEntities.hr_md_emp_md0001.Where(a => a.landscape == landscape && a.emp_id == item.emp_id && a.start_date.CompareTo(_today) <= 0 && a.end_date.CompareTo(_today) >= 0).FirstOrDefault();
                        // With no employee row valid today, Emp is null and the entry ends as
                        // Failed. First and last words of the full name: "A B C" gives A and C,
                        // and a one-word name gives that word for both.
                        string fname = Emp.full_name.Split(' ')[0];
                        string lname = Emp.full_name.Split(' ')[Emp.full_name.Split(' ').Length - 1];
                        base_sys_user user = new base_sys_user
                        {
                            landscape = landscape,
                            user_id = item.user_id,
                            approval = item.isApprove,
                            status = item.isActive,
                            locked = "0",
                            emp_id = item.emp_id,
                            format_name = Emp.full_name,
                            first_name = fname,
                            last_name = lname,
                            endda_password = 99991231,
                            valid_from = _today,
                            valid_through = "99991231",
                            created_date = now,
                            last_change = now,
                            password = pass
                        };
                        solreraEntities.AddTobase_sys_user(user);
                        // A null user_roles throws here and fails the entry; blank pieces, as in
                        // "EMPLOYEE,,HR", are skipped.
                        string[] roles = item.user_roles.Split(',');
                        foreach (string role in roles)
                        {
                            if (String.IsNullOrWhiteSpace(role)) { continue; }
                            base_sys_user_role usrRole = new base_sys_user_role 
                            { 
                                landscape = landscape,
                                user_id = item.user_id, 
                                role_id = role,
                                approval = item.isApprove,
                                role_active = item.isActive,
                                role_status = item.isActive,
                                role_valid_from = _today,
                                role_valid_to = "99991231",
                                created_dt = now,
                                change_dt = now
                            };
                            try
                            {
                                solreraEntities.AddTobase_sys_user_role(usrRole);
                            }
                            catch (Exception) 
                            {
                                // A role that cannot be added is reported in message while status
                                // stays Success.
                                item.message += "\nCan not add role " + role;
                            }
                        }
                        LogSysUser logSysUser = new LogSysUser();
                        // Logs the encrypted value under "system"; the result it fills is not
                        // checked here.
                        logSysUser.LogPassword(item.user_id, landscape, pass, "system", ref result);
                    }
                    catch (Exception e)
                    {
                        item.status = "Failed";
                        item.message = (e.InnerException == null ? e.Message : e.InnerException.Message);
                    }
                }

                // Set before the save, so a throwing SaveChanges lands in the outer catch, which
                // marks the result failed while entries may still read Success.
                res.success = true;
                res.message.type = "S";
                res.data = preUsers;
                solreraEntities.SaveChanges();
            }
            catch (Exception e)
            {
                res.success = false;
                res.message.type = "E";
                res.message.text = (e.InnerException == null ? e.Message : e.InnerException.Message);
            }
            return res;
        }
    }
}
