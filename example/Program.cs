/*
 * Runs the user-administration library end to end on a fresh SQLite file. It seeds employees,
 * builds a user from the web form's sections and creates it, first with a password the seeded
 * rules reject, then with a valid one. It then lists the user, has one admin stage a name change
 * that another approves, creates accounts for employees without one and deletes the user. One
 * SolreraResultBisnisModel goes by ref into every call and is overwritten each time, so each
 * printout reads the call just before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using SoldeVex.ZentaRa.Product.HR.Administration.Implementation;

// Does the web front's part: sends the user form to the library, walks a user through the
// maker-checker rule and creates accounts for employees who have none.
class Program
{
    /// <summary>
    /// Landscape key stamped on every row; lookups in another landscape find nothing, as the
    /// CheckUserIdIsExist test shows.
    /// </summary>
    const string Landscape = "100";

    static void Main()
    {
        string file = Path.Combine(Path.GetTempPath(), "zentara-example.db");
        // File.Delete does not throw when the file is absent, and the variable is set before the
        // first context reads it, so each run starts from a new database.
        File.Delete(file);
        Environment.SetEnvironmentVariable("ZENTARA_CONNECTION", "Data Source=" + file);

        // Employees that the HR host already holds.
        ZentaRaEntities db = new ZentaRaEntities();
        foreach (string[] e in new[] { new[] { "00006001", "Ann Lee", "19900512", "01" }, new[] { "00006002", "Budi Santoso", "19851101", "01" }, new[] { "00006003", "Cara Wu", "19790220", "03" } })
        {
            // The validity span starts before today and reaches far ahead, so the library's
            // valid-today lookups find these rows.
            db.hr_md_emp_md0001.Add(new hr_md_emp_md0001 { landscape = Landscape, emp_id = e[0], full_name = e[1], birth_date = e[2], start_date = "20200101", end_date = "99991231" });
            db.hr_md_emp_md0002.Add(new hr_md_emp_md0002 { landscape = Landscape, emp_id = e[0], employee_status = e[3], start_date = "20200101", end_date = "99991231" });
        }
        db.SaveChanges();

        SolreraResultBisnisModel result = new SolreraResultBisnisModel();
        List<V_UserRoles> none = new List<V_UserRoles>();
        List<V_UserRoles> roles = new List<V_UserRoles> { new V_UserRoles { flag = "NEW", role_id = "HR_VIEW", approval = "0", role_active = "1", role_valid_from = new DateTime(2026, 1, 1), role_valid_to = new DateTime(9999, 12, 31) } };

        // The form's sections, as the web front posts them; the first password breaks the rule.
        UserAdministration admin = new UserAdministration();
        // "short" has five characters, below the seeded BASE_PWD_MIN_LENGTH of 8, so this create
        // is expected to report an error.
        base_sys_user user = Form(admin, "John", "short");
        Console.WriteLine("Form: " + user.user_id + ", " + user.format_name + ", valid " + user.valid_from + "-" + user.valid_through);
        // The acting admin and the three flags after it choose the path through the maker-checker
        // rule; "super" with true, false, false writes the user live at once.
        admin.Create(Landscape, "super", true, false, false, null, user, none, roles, ref result);
        Console.WriteLine("Create with password 'short': " + result.Result + ", " + result.Message);

        user.password = "Secret123";
        admin = new UserAdministration();
        admin.Create(Landscape, "super", true, false, false, null, user, none, roles, ref result);
        Console.WriteLine("Create as super admin: " + result.Result);

        long total = 0;
        // Page 0 of size 10; total comes back by ref with the count of all matches, not only those
        // on the page.
        foreach (ListUsers u in new UserAdministration().GetUsers("doe", null, null, null, 0, 10, ref total))
        {
            Console.WriteLine("GetUsers (" + total + "): " + u.user_id + ", " + u.user_name + ", " + u.status + ", pending " + u.approval);
        }

        // Admin1 changes the name: the change waits beside the live row.
        admin = new UserAdministration();
        string encrypted = null;
        // The maker path stores the change as a pending row beside the live one; encrypted is the
        // by-ref slot for a new password's encrypted form.
        admin.Update(Landscape, "maker", false, true, false, "jdoe", Form(admin, "Johnny", ""), none, none, ref encrypted, "false", ref result);
        Console.WriteLine("Update as Admin1: " + result.Result);
        // The field list limits the comparison to these columns; each item pairs the live value
        // with the pending one.
        foreach (V_UserApprovalDataChanges c in new UserAdministration().GetApprovalDataUser(Landscape, "jdoe", "first_name,format_name"))
        {
            Console.WriteLine("  " + c.field_name + ": " + c.valueFrom + " -> " + c.valueTo);
        }

        // APPROVE by the checker folds the pending row into the live one, so GetUser then returns
        // the new formatted name.
        new UserAdministration().ActionFlow(Landscape, "checker", "jdoe", "APPROVE", false, false, true, none, none, ref result);
        Console.WriteLine("ActionFlow APPROVE as Admin2: " + result.Result + "; now " + new UserAdministration().GetUser("jdoe", "0", ref result).format_name);
        foreach (V_UserRoles2 r in new UserAdministration().getRoles(Landscape, "jdoe"))
        {
            Console.WriteLine("getRoles: " + r.role_id + " " + r.role_valid_from + "-" + r.role_valid_to);
        }

        // Accounts for active employees who have none.
        admin = new UserAdministration();
        // data is typed object and is cast to the list the method fills; the tests show each entry
        // with user_id equal to emp_id and isAutoPassword true, so these accounts get GUID
        // passwords.
        List<preUser> employees = (List<preUser>)admin.GetEmployeeNoUser2(Landscape).data;
        foreach (preUser p in employees)
        {
            p.isApprove = "0";
            p.isActive = "1";
            p.user_roles = "EMPLOYEE";
        }
        Console.WriteLine("GetEmployeeNoUser2: " + employees.Count + " employees without a user");
        // Sets status, message and user_password on each entry in place, which the loop below
        // prints.
        admin.CreateUserForEmployee2(Landscape, employees);
        foreach (preUser p in employees)
        {
            Console.WriteLine("CreateUserForEmployee2: " + p.user_id + " (" + p.emp_name + "): " + p.status);
        }

        base_sys_user deleted = null;
        // Removes the user and its roles; deleted receives a copy of the removed row.
        new UserAdministration().Delete(Landscape, "super", true, false, false, "jdoe", user, none, none, ref deleted, ref result);
        Console.WriteLine("Delete as super admin: " + result.Result + "; jdoe exists: " + new UserAdministration().CheckUserIdIsExist(Landscape, "jdoe", ref result));
    }

    /// <summary>
    /// Builds the user through DeserializeUserData from five dictionaries keyed like the web form's
    /// fields; dates arrive in day/month/year order, and only the first name and password vary
    /// between calls.
    /// </summary>
    static base_sys_user Form(UserAdministration admin, string firstName, string password)
    {
        return admin.DeserializeUserData(
            new Dictionary<string, object> { { "header_user_id", "jdoe" }, { "header_status_active", "on" } },
            new Dictionary<string, object> { { "txtHiddenField_header_emp_id", "" }, { "header_status_lock", "off" } },
            new Dictionary<string, object> { { "title", "Mr" }, { "first_name", firstName }, { "middle_name", "" }, { "last_name", "Doe" }, { "format_name", firstName + " Doe" } },
            new Dictionary<string, object> { { "email", "john.doe@example.com" } },
            new Dictionary<string, object> { { "password", password }, { "valid_from", "01/01/2026" }, { "valid_through", "31/12/2030" } });
    }
}
