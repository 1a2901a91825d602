/*
 * Lists users with optional filters and paging, and builds a field-by-field comparison between a
 * user's unapproved row and its approved row. GetUsers narrows the query step by step, counts the
 * matches, then sorts by user_id and takes one page. GetApprovalDataUser reads both rows by
 * user_id, uses reflection to turn each selected property into a string, and joins the two lists
 * on property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using SoldeVex.ZentaRa.Product.HR.Administration.Interfaces;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public partial class UserAdministration : Base, IUserAdministration
    {
        private UserAdministrationConfig config;

        public UserAdministration()
        {
            config = new UserAdministrationConfig();
        }

        /// <summary>
        /// TotalRows is set by ref to the match count before paging, so callers can size a pager
        /// while receiving only one page.
        /// </summary>
        public virtual List<ListUsers> GetUsers(string userid, string status_user, string approval, string locked, int skip, int take, ref long TotalRows) {
            List<ListUsers> result = new List<ListUsers>();
            IQueryable<base_sys_user> linqresult = null;
            // Lower-casing here and on each column makes the name search case-insensitive; an
            // empty userid still matches every row through Contains.
            userid = (userid ?? string.Empty).ToLower();
            // The else branch runs when any single filter is set, so status, approval and locked
            // can narrow results even when the search text is empty.
            if (string.IsNullOrEmpty(userid) && string.IsNullOrEmpty(status_user) && string.IsNullOrEmpty(approval) && string.IsNullOrEmpty(locked))
            {
                linqresult = from t in Db.base_sys_user select t;
            }
            else {
                linqresult = from t in Db.base_sys_user where (t.user_id.ToLower().Contains(userid) || t.emp_id.ToLower().Contains(userid) || t.first_name.ToLower().Contains(userid) || t.middle_name.ToLower().Contains(userid) || t.last_name.ToLower().Contains(userid)) select t;
                if (!string.IsNullOrEmpty(status_user)) {
                    linqresult = from a in linqresult where a.status==status_user select a;
                }
                if (!string.IsNullOrEmpty(approval))
                {
                    linqresult = from a in linqresult where a.approval == approval select a;
                }
                if (!string.IsNullOrEmpty(locked))
                {
                    linqresult = from a in linqresult where a.locked == locked select a;
                }
            }
            // Counting must happen before Skip and Take, or TotalRows would only count the current
            // page.
            TotalRows = linqresult.Count();
            // Sorting before paging keeps pages stable; for example skip 20 and take 10 return the
            // 21st to 30th users in user_id order.
            linqresult = (from a in linqresult orderby a.user_id select a).Skip(skip).Take(take);
            // AsEnumerable makes the concatenation and flag mapping run in memory on the fetched
            // page only; any flag value other than "1" maps to the second label.
            result = (from t in linqresult.AsEnumerable()
                      select new ListUsers
                      {
                          user_id = t.user_id,
                          user_name = t.first_name + " " + t.middle_name + " " + t.last_name,
                          emp_id = t.emp_id,
                          approval = ((t.approval == "1") ? "Yes":"No"),
                          status = ((t.status == "1") ? "Active" : "Non Active"),
                          locked = ((t.locked == "1") ? "Locked" : "Unlock"),
                          createdby = t.created_by,
                          modifby = t.user_change,
                          is_deleted = t.is_deleted
                      }).ToList();
            return result;
        }

        public List<V_UserApprovalDataChanges> GetApprovalDataUser(string landscape, string userid, string ArraycolumDisplayChanges)
        {
            List<V_UserApprovalDataChanges> result = new List<V_UserApprovalDataChanges>();

            if (string.IsNullOrEmpty(ArraycolumDisplayChanges))
            {
                // With no column list supplied, every listed user field is compared; the stored
                // password is not listed, so it is never shown to an approver.
                ArraycolumDisplayChanges = "landscape,user_id,approval,emp_id,ldap_id,status,locked,title,first_name,middle_name,last_name,format_name,position,organization,language,phone_country,phone_region,phone_num,phone_ext,hp_country,hp_num,fax_country,fax_region,fax_num,fax_ext,email,def_com,user_type,endda_password,valid_from,valid_through,logon_lang,decimal,date_format,timezone,created_by,created_date,user_change,last_change,first_logon,last_logon,numlogon,numerrlogon,numerrlogon_locked";
            }

            List<V_UserApprovalDataChanges> listValFrom = new List<V_UserApprovalDataChanges>();
            List<V_UserApprovalDataChanges> listValto = new List<V_UserApprovalDataChanges>();

            // Rows whose approval flag is "0" or empty count as pending changes; the approved row
            // has flag "1". Only the first row of each list is compared.
            List<base_sys_user> listNotApprove = Db.base_sys_user.Where(a => a.user_id == userid && (a.approval == "0" || string.IsNullOrEmpty(a.approval))).ToList();
            List<base_sys_user> listApprove = Db.base_sys_user.Where(a => a.user_id == userid && a.approval == "1").ToList();
            PropertyInfo[] properties = new PropertyInfo[0];
            string[] _fields = ArraycolumDisplayChanges.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (listNotApprove.Count() > 0 )
            {
                base_sys_user item = listNotApprove.First();
                properties = item.GetType().GetProperties();
                // The match is a substring test, so one property can pair with several entries;
                // numerrlogon_locked contains both "locked" and "numerrlogon" and is emitted once
                // per match.
                foreach (PropertyInfo prop in properties.SelectMany(t => _fields, (t, f) => new { t, f }).Where(a => a.t.Name.Contains(a.f)).Select(a => a.t))
                {
                    object propValue = prop.GetValue(item, null);
                    // Null property values become empty strings so both sides compare as text.
                    string strpropValue = string.Empty;
                    if (propValue != null)
                    {
                        strpropValue = propValue.ToString();
                    }

                    listValFrom.Add(new V_UserApprovalDataChanges
                    {
                        user_id = userid,
                        field_name = prop.Name,
                        valueFrom = strpropValue
                    });
                }
            }

            // The same projection is built from the approved row, filling valueTo instead of
            // valueFrom.
            if (listApprove.Count() > 0)
            {
                base_sys_user item = listApprove.First();
                properties = item.GetType().GetProperties();
                foreach (PropertyInfo prop in properties.SelectMany(t => _fields, (t, f) => new { t, f }).Where(a => a.t.Name.Contains(a.f)).Select(a => a.t))
                {
                    object propValue = prop.GetValue(item, null);
                    string strpropValue = string.Empty;
                    if (propValue != null)
                    {
                        strpropValue = propValue.ToString();
                    }

                    listValto.Add(new V_UserApprovalDataChanges
                    {
                        user_id = userid,
                        field_name = prop.Name,
                        valueTo = strpropValue
                    });
                }
            }

            // Only properties found in both lists are joined, so if either row is missing the
            // result is empty. Distinct with V_DistinctFieldName is applied to the joined pairs,
            // which can repeat when a property matched several entries.
            result = (from t1 in listValFrom
                      from t2 in listValto
                      where t1.field_name == t2.field_name
                      select new V_UserApprovalDataChanges { user_id = t1.user_id, field_name = t2.field_name, valueFrom = t1.valueFrom, valueTo = t2.valueTo }).ToList().Distinct(new V_DistinctFieldName()).ToList();

            return result;
        }
    }
}
