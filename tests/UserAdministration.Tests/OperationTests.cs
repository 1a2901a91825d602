/*
 * xUnit tests, one per public operation, each against a new database through the real classes.
 * Helpers such as User, CreateAsSuperAdmin, Rows, RoleRows and AddEmployee, and the shared result
 * and encNewPassword fields, come from DatabaseTest and TestData. result is passed by ref and
 * holds the outcome of the last call. Approval tests first create a live user as super admin, then
 * let "maker" stage a change and "checker" act on it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVex.Core.Utility.Implementations;
using SoldeVex.ZentaRa.Product.Core.BusinessComponent;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using SoldeVex.ZentaRa.Product.HR.Administration.Implementation;
using Xunit;
using static UserAdministration.Tests.TestData;
using Admin = SoldeVex.ZentaRa.Product.HR.Administration.Implementation.UserAdministration;

namespace UserAdministration.Tests
{
    /// <summary>
    /// One test for each operation the library offers, through the real classes on a new database.
    /// </summary>
    public class OperationTests : DatabaseTest
    {
        [Fact]
        public void Create_as_super_admin_writes_a_live_user_that_GetUsers_and_getRoles_find()
        {
            // Creates the user live with one ADMIN role, then checks it through two read paths.
            result = CreateAsSuperAdmin(User("jdoe", "John"), "ADMIN");

            Assert.Equal(ResultType.Success, result.Result);
            Admin admin = new Admin();
            long total = 0;
            List<ListUsers> users = admin.GetUsers("jdoe", null, null, null, 0, 10, ref total);
            Assert.Equal(1, total);
            Assert.Equal("John  Doe", users[0].user_name);
            // A user with nothing pending is listed with approval "No".
            Assert.Equal("No", users[0].approval);
            List<V_UserRoles2> roles = admin.getRoles(Landscape, "jdoe");
            Assert.Equal("ADMIN#0", Assert.Single(roles).UniQKey);
            Assert.Equal("01/01/2026", roles[0].role_valid_from);
        }

        [Fact]
        public void GetUsers_pages_the_matching_users_and_counts_them_all()
        {
            CreateAsSuperAdmin(User("mary", "Mary"));
            CreateAsSuperAdmin(User("jdoe", "John"));
            CreateAsSuperAdmin(User("jane", "Jane"));
            long total = 0;

            // Page index is zero-based and users come sorted by user_id: jane, jdoe, mary, so page
            // 1 of size 1 is jdoe while total still counts all three.
            List<ListUsers> page = new Admin().GetUsers(null, null, null, null, 1, 1, ref total);
            Assert.Equal(3, total);
            Assert.Equal("jdoe", Assert.Single(page).user_id);

            // Filter "J" with status "1" keeps two of the three, and status "1" is shown as
            // Active.
            page = new Admin().GetUsers("J", "1", null, null, 0, 10, ref total);
            Assert.Equal(2, total);
            Assert.Equal(new[] { "jane", "jdoe" }, page.Select(a => a.user_id));
            Assert.Equal("Active", page[0].status);
        }

        [Fact]
        public void GetApprovalDataUser_compares_the_live_row_with_the_pending_one()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));
            // The maker's update leaves the live row and adds a pending one carrying the new first
            // name.
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "Johnny", ""), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            // A null field list compares every column; password is expected to be left out and the
            // approval column to show the live row's "0".
            List<V_UserApprovalDataChanges> changes = new Admin().GetApprovalDataUser(Landscape, "jdoe", null);

            V_UserApprovalDataChanges name = changes.Single(a => a.field_name == "first_name");
            Assert.Equal("John", name.valueFrom);
            Assert.Equal("Johnny", name.valueTo);
            Assert.Equal("0", changes.Single(a => a.field_name == "approval").valueFrom);
            Assert.DoesNotContain(changes, a => a.field_name == "password");
        }

        [Fact]
        public void ActionFlow_APPROVE_makes_the_pending_change_and_roles_live()
        {
            CreateAsSuperAdmin(User("jdoe", "John"), "ADMIN");
            // Stages a name change and keeps ADMIN with a new start day; both wait for approval.
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "Johnny", ""), NoRoles, new List<V_UserRoles> { KeptRole("ADMIN", new DateTime(2026, 2, 1)) }, ref encNewPassword, "false", ref result);

            new Admin().ActionFlow(Landscape, "checker", "jdoe", "APPROVE", false, false, true, NoRoles, NoRoles, ref result);

            Assert.Equal(ResultType.OK, result.Result);
            // After approval one user row and one role row remain, both live, carrying the pending
            // values and the checker as user_change.
            base_sys_user row = Assert.Single(Rows("jdoe"));
            Assert.Equal(("0", "Johnny", "checker", "1", "0"), (row.approval, row.first_name, row.user_change, row.status, row.locked));
            base_sys_user_role role = Assert.Single(RoleRows("jdoe"));
            Assert.Equal(("0", "20260201"), (role.approval, role.role_valid_from));
        }

        [Fact]
        public void EditApproval_reflags_the_live_rows_and_purges_rows_marked_deleted()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));
            CreateAsSuperAdmin(User("mary", "Mary"));
            base_sys_user copy = null;
            // The maker's delete only marks the second user; its rows remain until the approval
            // step.
            new Admin().Delete(Landscape, "maker", false, true, false, "mary", User("mary", "Mary"), NoRoles, NoRoles, ref copy, ref result);

            // EditApproval with "1" reflags the live row as pending and stamps the checker; with
            // "0" on the marked user it removes that user's rows.
            new Admin().EditApproval(Landscape, "1", "checker", "jdoe", "EDIT", ref result);
            new Admin().EditApproval(Landscape, "0", "checker", "mary", "EDIT", ref result);

            Assert.Equal(ResultType.OK, result.Result);
            base_sys_user row = Assert.Single(Rows("jdoe"));
            Assert.Equal(("1", "checker"), (row.approval, row.user_change));
            Assert.Empty(Rows("mary"));
        }

        [Fact]
        public void Update_as_super_admin_edits_in_place_and_stores_the_new_password_with_its_expiry()
        {
            CreateAsSuperAdmin(User("jdoe", "John", ""));

            // The super admin path edits the live row directly; encNewPassword comes back by ref
            // as EncryptPassword of the new value.
            new Admin().Update(Landscape, "super", true, false, false, "jdoe", User("jdoe", "Johnny", "newpass99"), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            Assert.Equal(ResultType.Success, result.Result);
            base_sys_user row = Assert.Single(Rows("jdoe"));
            Assert.Equal(("0", "Johnny", "super"), (row.approval, row.first_name, row.user_change));
            Assert.Equal(new SecurityImplementation().EncryptPassword("newpass99"), encNewPassword);
            Assert.Equal(encNewPassword, row.password);
            // The seeded expiry of 90 days puts the password end date 90 days after today, in the
            // int form DateTimeToSAPDate gives.
            Assert.Equal(DateUtil.DateTimeToSAPDate(DateTime.Today.AddDays(90)), row.endda_password);
        }

        [Fact]
        public void Delete_as_super_admin_removes_the_user_and_its_roles_and_hands_back_a_copy()
        {
            CreateAsSuperAdmin(User("jdoe", "John"), "ADMIN");
            base_sys_user copy = null;

            // copy receives the removed row, so the caller still has the user's data after the
            // user and its roles are gone.
            new Admin().Delete(Landscape, "super", true, false, false, "jdoe", User("jdoe", "John"), NoRoles, NoRoles, ref copy, ref result);

            Assert.Equal(ResultType.Success, result.Result);
            Assert.Empty(Rows("jdoe"));
            Assert.Empty(RoleRows("jdoe"));
            Assert.Equal("John", copy.first_name);
        }

        [Fact]
        public void CheckUserIdIsExist_looks_in_the_given_landscape_only()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));
            Admin admin = new Admin();

            Assert.True(admin.CheckUserIdIsExist(Landscape, "jdoe", ref result));
            Assert.Equal("1", result.Message);
            // Message carries "1" or "0"; a miss in another landscape also sets Result to Error.
            Assert.False(admin.CheckUserIdIsExist("200", "jdoe", ref result));
            Assert.Equal(("0", ResultType.Error), (result.Message, result.Result));
        }

        [Fact]
        public void GetUser_loads_the_user_with_dates_in_display_form()
        {
            CreateAsSuperAdmin(User("jdoe", "John+"));

            base_sys_user user = new Admin().GetUser("jdoe", "0", ref result);

            Assert.Equal(ResultType.OK, result.Result);
            // Stored eight-digit dates come back in day/month/year form.
            Assert.Equal(("John", "01/01/2026", "31/12/9999"), (user.first_name, user.valid_from, user.valid_through));
        }

        [Fact]
        public void getRoles_lists_only_the_active_roles_of_the_user()
        {
            List<V_UserRoles> roles = new List<V_UserRoles> { NewRole("ADMIN"), NewRole("OLD") };
            // getRoles leaves out a role with role_active "0".
            roles[1].role_active = "0";
            new Admin().Create(Landscape, "super", true, false, false, null, User("jdoe", "John"), NoRoles, roles, ref result);

            List<V_UserRoles2> listed = new Admin().getRoles(Landscape, "jdoe");

            V_UserRoles2 role = Assert.Single(listed);
            // Dates are listed in display form, and createby names the admin who created the user.
            Assert.Equal(("ADMIN", "31/12/9999", "super"), (role.role_id, role.role_valid_to, role.createby));
        }

        [Fact]
        public void GetRoleIsAdminUser_finds_a_live_role_whatever_its_case()
        {
            CreateAsSuperAdmin(User("jdoe", "John"), "Admin");
            Admin admin = new Admin();

            // Matching ignores case, the stored spelling is returned, and no match gives an empty
            // string.
            Assert.Equal("Admin", admin.GetRoleIsAdminUser("jdoe", "ADMIN"));
            Assert.Equal("", admin.GetRoleIsAdminUser("jdoe", "HR"));
        }

        [Fact]
        public void DeserializeUserData_builds_the_user_from_the_form_sections()
        {
            // Each dictionary is one form section; a key such as "unknown" does not stop the user
            // being built, and mobile-number fills hp_num.
            base_sys_user user = new Admin().DeserializeUserData(
                new Dictionary<string, object> { { "header_user_id", "jdoe" }, { "header_ldap_id", "CN=jdoe" } },
                new Dictionary<string, object> { { "txtHiddenField_header_emp_id", "00006001" } },
                new Dictionary<string, object> { { "first_name", "John" }, { "last_name", "Doe" }, { "unknown", "x" } },
                new Dictionary<string, object> { { "email", "j@example.com" }, { "phone-number", "number" }, { "mobile-number", "0812" } },
                new Dictionary<string, object> { { "password", "secret123" } });

            Assert.Equal(("jdoe", "CN=jdoe", "00006001", "John", "Doe"), (user.user_id, user.ldap_id, user.emp_id, user.first_name, user.last_name));
            // The phone-number entry with text "number" is expected to yield "0" in phone_num.
            Assert.Equal(("j@example.com", "0", "0812", "secret123"), (user.email, user.phone_num, user.hp_num, user.password));
        }

        [Fact]
        public void GetEmployeeNoUser_lists_employees_valid_today_who_have_no_user()
        {
            AddEmployee("00006001", "Ann Lee", "01");
            AddEmployee("00006002", "Budi Santoso", "01");
            AddEmployee("00006003", "Cara Wu", "01", "20200101");
            AddEmployee("00001000", "Old Staff", "01");
            base_sys_user budi = User("budi", "Budi");
            budi.emp_id = "00006002";
            // Only the first employee is expected back; the one linked to the user created here is
            // excluded because it already has an account.
            CreateAsSuperAdmin(budi);

            SolreraResult found = new Admin().GetEmployeeNoUser(Landscape);

            Assert.True(found.success);
            V_Combobox employee = Assert.Single((List<V_Combobox>)found.data);
            Assert.Equal(("00006001", "Ann Lee"), (employee.code, employee.desc));
        }

        [Fact]
        public void GetEmployeeNoUser2_lists_active_employees_who_have_no_user_as_pending_users()
        {
            AddEmployee("00006001", "Ann Lee", "01");
            // Status "02" keeps this employee out, just as an existing user keeps the third one
            // out; only status "01" without a user is listed.
            AddEmployee("00006002", "Budi Santoso", "02");
            AddEmployee("00006003", "Cara Wu", "01");
            base_sys_user cara = User("cara", "Cara");
            cara.emp_id = "00006003";
            CreateAsSuperAdmin(cara);

            SolreraResult found = new Admin().GetEmployeeNoUser2(Landscape);

            Assert.True(found.success);
            preUser employee = Assert.Single((List<preUser>)found.data);
            // A listed employee gets user_id equal to emp_id and isAutoPassword true.
            Assert.Equal(("00006001", "00006001", "Ann Lee", true), (employee.emp_id, employee.user_id, employee.emp_name, employee.isAutoPassword));
        }

        [Fact]
        public void CreateUserForEmployee2_creates_users_with_roles_and_logs_their_passwords()
        {
            AddEmployee("00006001", "Ann Mary Lee", "01");
            // isAutoPassword false makes the password the employee's birth date as AddEmployee
            // stored it.
            List<preUser> employees = new List<preUser> { new preUser { emp_id = "00006001", user_id = "annlee", isActive = "1", isApprove = "0", isAutoPassword = false, user_roles = "EMPLOYEE,HR" } };

            SolreraResult created = new Admin().CreateUserForEmployee2(Landscape, employees);

            Assert.True(created.success);
            Assert.Equal(("Success", "19900512"), (employees[0].status, employees[0].user_password));
            base_sys_user row = Assert.Single(Rows("annlee"));
            // A three-word name yields its first and last words, with the whole name kept as
            // format_name.
            Assert.Equal(("Ann", "Ann Mary Lee", "Lee", "0"), (row.first_name, row.format_name, row.last_name, row.approval));
            Assert.Equal(new SecurityImplementation().EncryptPassword("19900512"), row.password);
            Assert.Equal(new[] { "EMPLOYEE", "HR" }, RoleRows("annlee").Select(a => a.role_id));
            // The password log row holds the same encrypted value as the user row.
            Assert.Equal(row.password, Assert.Single(new ZentaRaEntities().log_audit_password).password);
        }

        [Fact]
        public void ValidateFieldUserMandatory_accepts_a_complete_form()
        {
            string message = null;

            // Dates are accepted in both display and eight-digit form; message stays null when
            // nothing is missing.
            Assert.True(new FieldValidationUserAdmin().ValidateFieldUserMandatory("ADD", "jdoe", "secret123", "secret123", "John", "01/01/2026", "20261231", ref message));
            Assert.Null(message);
        }

        [Fact]
        public void LogSysUser_Create_writes_the_audit_row_of_a_change()
        {
            base_sys_user user = User("jdoe", "John");
            user.created_by = "super";

            // "true" is stored as approval "1" in the log row, and the password is copied as
            // given.
            new LogSysUser().Create(Landscape, "true", "jdoe", "CREATE", user, ref result);

            log_sys_user row = Assert.Single(new ZentaRaEntities().log_sys_user);
            Assert.Equal(("CREATE", "1", Landscape, "jdoe", "John", "super", "secret123"), (row.log_type, row.approval, row.landscape, row.user_id, row.first_name, row.created_by, row.password));
        }

        [Fact]
        public void LogSysUser_LogPassword_writes_the_password_log_row()
        {
            new LogSysUser().LogPassword("jdoe", Landscape, "HASH", "system", ref result);

            Assert.Equal(ResultType.OK, result.Result);
            log_audit_password row = Assert.Single(new ZentaRaEntities().log_audit_password);
            // LogPassword stores the value as given and stamps today's short day form as
            // create_dt.
            Assert.Equal(("jdoe", Landscape, "HASH", "system", DateUtil.DatetimeToDateStrDB8(DateTime.Today)), (row.user_id, row.landscape, row.password, row.create_by, row.create_dt));
        }
    }
}
