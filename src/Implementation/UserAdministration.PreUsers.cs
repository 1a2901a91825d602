 /*
  * Builds the list of employees who are effective today in a landscape but have no system user
  * yet, as preUser rows ready for user creation. GetEmployeeNoUser2 joins two employee tables,
  * each filtered to records whose start and end dates bracket today, then drops employees whose id
  * already appears in base_sys_user. Success or the error text is returned in a SolreraResult
  * instead of being thrown.
  */
 using SoldeVex.Core.Utility;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using SoldeVex.ZentaRa.Product.HR.Administration.Interfaces;
using SoldeVex.ZentaRa.Product.HR.WebComponent.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
namespace SoldeVex.ZentaRa.Product.HR.Administration.Implementation
{
    public partial class UserAdministration : Base, IUserAdministration
 {
  public SolreraResult GetEmployeeNoUser2(string landscape)
  {
   SolreraResult result = new SolreraResult();
   result.message = new MessageResult();
   ZentaRaEntities solreraEntities = new ZentaRaEntities();

   // Dates are compared as strings, so the filters below only work if stored dates use the same
   // format produced here.
   string _today = Converter.DatetimeToDateStrDB8(DateTime.Today);

   try
   {
    var qry_emp = from a in solreraEntities.hr_md_emp_md0001
         where a.landscape == landscape 
         && a.start_date.CompareTo(_today) <= 0
         && a.end_date.CompareTo(_today) >= 0
         select a;
  
    var qry_emp2 = from a in solreraEntities.hr_md_emp_md0002
        where a.landscape == landscape
         && a.start_date.CompareTo(_today) <= 0
         && a.end_date.CompareTo(_today) >= 0
         && a.employee_status == "01"
         select a;

  
    // An inner join drops employees missing from either filtered table, and several matching rows
    // for one employee give several entries.
    var preuser =
     qry_emp.Join(qry_emp2,
    a => a.emp_id,
    b => b.emp_id,
    (a, b) => new preUser   {
     emp_id = a.emp_id
     , emp_name = a.full_name
     , isActive = "true"
     , isApprove = "true"
     , isAutoPassword = true
     , user_id = a.emp_id
     , user_password = ""
     , user_roles = ""
     , status=""
     ,message = ""

    })
    ;

    //exclure karyawan yg sudah masuk di base_user
    var qry_user =
     (from a in solreraEntities.base_sys_user
     where a.landscape == landscape
     select new preUser{
      emp_id=a.emp_id
      ,emp_name=a.user_id
     })
     .ToList();

    var newDataForUsers = preuser.ToList();

    foreach (var item in qry_user)
    {
     // Only the first match is removed for each user row, so repeated join entries for one
     // employee remain unless several user rows share that emp_id.
     var itemExists = newDataForUsers.Where(a => a.emp_id == item.emp_id).FirstOrDefault();
     if (itemExists != null) newDataForUsers.Remove(itemExists);
    }

    result.success = true;
    result.message.type = "S";
    result.data = newDataForUsers;
   }
   catch (Exception ex)
   {
    result.success = false;
    result.message.type = "E";
    // Reports the inner exception's message when there is one, otherwise the outer message.
    result.message.text = ex.InnerException == null ? ex.Message : ex.InnerException.Message;
   }

   return result;
  }

  #region pvt

  /// <summary>
  /// Any flag value other than "1", including null, maps to the negative label, and null name parts
  /// leave extra spaces in user_name.
  /// </summary>
  private static ListUsers CreateGetListUsers(base_sys_user t)
  {
   ListUsers r = new ListUsers()
   {
    user_id = t.user_id
    ,user_name = t.first_name + " " + t.middle_name + " " + t.last_name
    , emp_id = t.emp_id
    , approval = t.approval == "1" ? "Yes" : "No"
    , status = t.status == "1" ? "Active" : "Non Active"
    , locked = t.locked == "1" ? "Locked" : "Unlock"
    , createdby = t.created_by
    , modifby = t.user_change
    , is_deleted = t.is_deleted
   };
   return r;
  }
  #endregion
 }
}
