/*
 * Builds a combobox list of employees in one landscape who are active today and have no system
 * user account. It loads matching employee rows and all user rows for that landscape, then drops
 * each employee whose id appears among the users. The outcome is wrapped in a SolreraResult with a
 * success flag and a message type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Interfaces;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public partial class UserAdministration : Base, IUserAdministration
    {
        public SolreraResult GetEmployeeNoUser(string landscape)
        {
            SolreraResult mr = new SolreraResult();
            mr.message = new MessageResult();
            var solreraEntities = new ZentaRaEntities();
            // The employee dates are strings, so today's date goes through the same converter and
            // the range checks below compare strings.
            var _today = Converter.DatetimeToDateStrDB8(DateTime.Today);
            try
            {
                // An employee is kept when start_date ≤ today ≤ end_date and emp_id sorts after
                // "00005999" as a string.
                var result = solreraEntities.hr_md_emp_md0001.Where(a => a.landscape == landscape && a.start_date.CompareTo(_today) <= 0
                                                           && a.end_date.CompareTo(_today) >= 0
														   && a.emp_id.CompareTo("00005999") > 0
                                                           ).Select(a => new V_Combobox()
                                                           {
                                                               code = a.emp_id,
                                                               desc = a.full_name
                                                           }).ToList();
                var allUsers = solreraEntities.base_sys_user.Where(a => a.landscape == landscape).Select(a => new V_Combobox()
                {
                    code = a.emp_id,
                    desc = a.user_id
                }).ToList();
                foreach (var user in allUsers)
                {
                    // Each user removes at most one entry, the first whose code equals that user's
                    // emp_id.
                    var empRemove = result.Where(a => a.code.Equals(user.code)).FirstOrDefault();
                    if(empRemove != null)
                        result.Remove(empRemove);
                }
                mr.success = true;
                mr.message.type = "S";
                mr.data = result;
            }
            catch (Exception e)
            {
                mr.success = false;
                mr.message.type = "E";
                // The innermost available message is reported, taken from one level down when
                // present.
                mr.message.text = e.InnerException == null ? e.Message : e.InnerException.Message;
            }
            return mr;
        }
    }
}
