/*
 * Exercises the user administration library against a new SQLite database for each test. The tests
 * cover user-ID and password rules, the maker-checker flow, role edits made through Update, form
 * parsing and field checks, the approval view, the user log and bulk creation for employees. Each
 * test calls the library through the Admin alias or the TestData helpers, reads the result model
 * the library fills by reference, and then inspects the stored rows through Rows and RoleRows. In
 * every call the boolean triple marks the caller as super admin, Admin1 (maker) or Admin2
 * (checker), in that order.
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
    /// The rules, branches and error paths that the operations rest on.
    /// </summary>
    public class RuleTests : DatabaseTest
    {
        // ---- User-ID and password rules, read from the parameter rows

        [Theory]
        [InlineData("abc", "secret123", "UID001", "User ID is too short")]
        [InlineData("abcdefghijklm", "secret123", "UID002", "User ID is too long")]
        [InlineData("j doe", "secret123", "UID003", "User ID may hold only letters, digits, '_' and '.'")]
        [InlineData("jdoe", "abc1", "PWD001", "Password is too short")]
        [InlineData("jdoe", "abcdefghij1234567890x", "PWD002", "Password is too long")]
        [InlineData("jdoe", "abcdefghij", "PWD003", "Password must contain letters and digits")]
        public void Create_refuses_a_user_id_or_password_that_breaks_its_rule(string userid, string password, string errorCode, string message)
        {
            // Each case breaks exactly one rule. A four-character ID such as jdoe passes while abc
            // fails, abcdefghijklm is too long, and abcdefghij fails only because it holds no
            // digit.
            result = CreateAsSuperAdmin(User(userid, "John", password));

            Assert.Equal((ResultType.Failed, message), (result.Result, result.Message));
            // The rule code must be the only callback entry, and the readable text travels
            // separately in Message.
            Assert.Equal(errorCode, Assert.Single(result.CallBackResult));
            // A fresh context reads the committed state, so an empty table shows the refusal came
            // before any insert.
            Assert.Empty(new ZentaRaEntities().base_sys_user);
        }

        [Fact]
        public void Create_refuses_a_duplicate_user_id()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));

            // The second create reuses the same ID and is refused.
            result = CreateAsSuperAdmin(User("jdoe", "Jack"));

            Assert.Equal((ResultType.Failed, "User ID jdoe is Exist"), (result.Result, result.Message));
            // The single stored row still has the first name John from the first call, so nothing
            // was overwritten.
            Assert.Equal("John", Assert.Single(Rows("jdoe")).first_name);
        }

        [Fact]
        public void Create_stores_the_password_encrypted_for_an_Admin2_too()
        {
            // Called as Admin2 with the checker account. Even on this path the stored password
            // must equal EncryptPassword applied to the plain secret123 that User supplies.
            new Admin().Create(Landscape, "checker", false, false, true, null, User("jdoe", "John"), NoRoles, NoRoles, ref result);

            Assert.Equal(ResultType.Success, result.Result);
            Assert.Equal(new SecurityImplementation().EncryptPassword("secret123"), Assert.Single(Rows("jdoe")).password);
        }

        [Fact]
        public void Update_refuses_a_broken_password_and_changes_nothing()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));

            // The value short breaks the password length rule, so the update is refused with
            // PWD001.
            new Admin().Update(Landscape, "super", true, false, false, "jdoe", User("jdoe", "Johnny", "short"), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            Assert.Equal(("PWD001", ResultType.Failed), (Assert.Single(result.CallBackResult), result.Result));
            // Because the update was refused, the first-name change to Johnny never reaches the
            // row.
            Assert.Equal("John", Assert.Single(Rows("jdoe")).first_name);
        }

        [Fact]
        public void Create_Update_and_Delete_report_a_missing_user_entity_or_row()
        {
            base_sys_user copy = null;
            Admin admin = new Admin();
            SolreraResultBisnisModel created = new SolreraResultBisnisModel(), updated = new SolreraResultBisnisModel(), deleted = new SolreraResultBisnisModel();

            // A null user entity must fail in Create, Update and Delete alike. Delete also takes a
            // ref slot for its copy, which stays null here.
            admin.Create(Landscape, "super", true, false, false, null, null, NoRoles, NoRoles, ref created);
            admin.Update(Landscape, "super", true, false, false, "jdoe", null, NoRoles, NoRoles, ref encNewPassword, "false", ref updated);
            admin.Delete(Landscape, "super", true, false, false, "jdoe", null, NoRoles, NoRoles, ref copy, ref deleted);
            // A well-formed entity for an ID with no stored row only has to fail; its text is not
            // checked.
            new Admin().Update(Landscape, "super", true, false, false, "nobody", User("nobody", "No"), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            foreach (SolreraResultBisnisModel r in new[] { created, updated, deleted })
            {
                Assert.Equal((ResultType.Failed, "base_sys_user entity is null"), (r.Result, Assert.Single(r.CallBackResult)));
            }
            Assert.Equal(ResultType.Failed, result.Result);
            Assert.Empty(new ZentaRaEntities().base_sys_user);
        }

        [Fact]
        public void A_user_without_a_middle_name_is_created_loaded_and_updated()
        {
            base_sys_user user = User("jdoe", "John");
            // User sets middle_name to an empty string, so it is nulled here to check that null
            // survives create, load and update.
            user.middle_name = null;
            Assert.Equal(ResultType.Success, CreateAsSuperAdmin(user).Result);

            // The second argument is the approval value of a live row. valid_from comes back as
            // 01/01/2026 rather than the stored 20260101.
            base_sys_user loaded = new Admin().GetUser("jdoe", "0", ref result);
            Assert.Equal((ResultType.OK, null, "01/01/2026"), (result.Result, loaded.middle_name, loaded.valid_from));

            // An empty password is how these tests send an update that keeps the stored one.
            // valid_from is put back into its stored yyyymmdd form before the update.
            loaded.password = "";
            loaded.valid_from = "20260101";
            new Admin().Update(Landscape, "super", true, false, false, "jdoe", loaded, NoRoles, NoRoles, ref encNewPassword, "false", ref result);
            Assert.Equal(ResultType.Success, result.Result);
        }

        // ---- Maker-checker: Admin1 makes a change pending, Admin2 approves or rejects it

        [Fact]
        public void Create_as_Admin1_writes_a_pending_user_with_pending_roles()
        {
            // Admin1 creates a user with a new ADMIN role. Both the user row and the role row are
            // stored with approval 1, and created_by records the maker.
            new Admin().Create(Landscape, "maker", false, true, false, null, User("jdoe", "John"), NoRoles, new List<V_UserRoles> { NewRole("ADMIN") }, ref result);

            Assert.Equal(ResultType.Success, result.Result);
            Assert.Equal(("1", "maker"), (Assert.Single(Rows("jdoe")).approval, Rows("jdoe")[0].created_by));
            Assert.Equal("1", Assert.Single(RoleRows("jdoe")).approval);
        }

        [Fact]
        public void Update_as_Admin1_leaves_a_pending_copy_beside_the_live_row()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));

            // A maker update on a live user adds a second row with approval 1 instead of changing
            // the first.
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "Johnny", ""), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            List<base_sys_user> rows = Rows("jdoe");
            Assert.Equal(new[] { ("0", "John"), ("1", "Johnny") }, rows.Select(a => (a.approval, a.first_name)));
            // The empty password makes the pending copy take the stored encrypted password.
            Assert.Equal(rows[0].password, rows[1].password);
            Assert.Equal("maker", rows[1].created_by);
        }

        [Fact]
        public void Update_as_Admin1_edits_a_pending_row_in_place_with_the_new_password_and_its_expiry()
        {
            // The user starts out pending, so the following maker update finds that pending row
            // and changes it in place, leaving a single row.
            new Admin().Create(Landscape, "maker", false, true, false, null, User("jdoe", "John", ""), NoRoles, NoRoles, ref result);

            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "Johnny", "newpass99"), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            base_sys_user row = Assert.Single(Rows("jdoe"));
            Assert.Equal(("1", "Johnny", encNewPassword), (row.approval, row.first_name, row.password));
            // The stored password is the encrypted value handed back through encNewPassword, and
            // endda_password is today plus 90 days in the SAP date form.
            Assert.Equal(DateUtil.DateTimeToSAPDate(DateTime.Today.AddDays(90)), row.endda_password);
        }

        [Fact]
        public void Update_as_Admin2_approves_the_pending_copy_leaving_one_live_row()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "Johnny", ""), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            // Admin2 updating with the same data folds the pending copy into the live row. One row
            // is left, with approval 0 and user_change set to the checker.
            new Admin().Update(Landscape, "checker", false, false, true, "jdoe", User("jdoe", "Johnny", ""), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            Assert.Equal(ResultType.Success, result.Result);
            base_sys_user row = Assert.Single(Rows("jdoe"));
            Assert.Equal(("0", "Johnny", "checker"), (row.approval, row.first_name, row.user_change));
        }

        [Fact]
        public void ActionFlow_REJECT_removes_the_pending_row_and_the_pending_roles()
        {
            CreateAsSuperAdmin(User("jdoe", "John"), "ADMIN");
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "Johnny", ""), NoRoles, new List<V_UserRoles> { NewRole("HR") }, ref encNewPassword, "false", ref result);
            // The live ADMIN role from creation plus the pending HR role from the maker give two
            // role rows before the rejection.
            Assert.Equal(2, RoleRows("jdoe").Count);

            // REJECT from Admin2 deletes the pending user row and the pending HR role. The live
            // John row and the live ADMIN role are left as they were.
            new Admin().ActionFlow(Landscape, "checker", "jdoe", "REJECT", false, false, true, NoRoles, NoRoles, ref result);

            Assert.Equal(ResultType.OK, result.Result);
            Assert.Equal(("0", "John"), (Assert.Single(Rows("jdoe")).approval, Rows("jdoe")[0].first_name));
            Assert.Equal(("ADMIN", "0"), (Assert.Single(RoleRows("jdoe")).role_id, RoleRows("jdoe")[0].approval));
        }

        [Fact]
        public void ActionFlow_with_another_command_changes_nothing()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "Johnny", ""), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            // An unrecognised command such as HOLD still reports OK but leaves both the live and
            // the pending row in place.
            new Admin().ActionFlow(Landscape, "checker", "jdoe", "HOLD", false, false, true, NoRoles, NoRoles, ref result);

            Assert.Equal(ResultType.OK, result.Result);
            Assert.Equal(new[] { "0", "1" }, Rows("jdoe").Select(a => a.approval));
        }

        [Fact]
        public void Delete_as_Admin1_leaves_a_pending_row_marked_deleted()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));
            base_sys_user copy = null;

            // After a maker delete only one row remains, with approval 1 and is_deleted 1. The
            // copy handed back by reference carries the same deletion mark.
            new Admin().Delete(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "John"), NoRoles, NoRoles, ref copy, ref result);

            Assert.Equal(ResultType.Success, result.Result);
            base_sys_user row = Assert.Single(Rows("jdoe"));
            Assert.Equal(("1", "1", "maker", "John"), (row.approval, row.is_deleted, row.created_by, row.first_name));
            Assert.Equal("1", copy.is_deleted);
        }

        // ---- Roles edited and deleted through Update

        [Fact]
        public void Update_as_super_admin_deletes_and_edits_live_roles()
        {
            CreateAsSuperAdmin(User("jdoe", "John"), "R1", "R2");

            // R1 is sent as deleted and R2 comes back edited. As super admin the change applies
            // directly, so only R2 remains, live, with valid-from 20260301 and change_by set to
            // super.
            new Admin().Update(Landscape, "super", true, false, false, "jdoe", User("jdoe", "John", ""), new List<V_UserRoles> { DeletedRole("R1") }, new List<V_UserRoles> { KeptRole("R2", new DateTime(2026, 3, 1)) }, ref encNewPassword, "false", ref result);

            base_sys_user_role role = Assert.Single(RoleRows("jdoe"));
            Assert.Equal(("R2", "0", "20260301", "super"), (role.role_id, role.approval, role.role_valid_from, role.change_by));
        }

        [Fact]
        public void Update_as_Admin1_stages_role_deletes_and_edits_as_pending_rows()
        {
            CreateAsSuperAdmin(User("jdoe", "John"), "R1", "R2");

            // As the maker the same request stages the change instead. R1 ends as a single pending
            // row with is_deleted 1, while R2 keeps its live row beside a pending one that carries
            // the new date.
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "John", ""), new List<V_UserRoles> { DeletedRole("R1") }, new List<V_UserRoles> { KeptRole("R2", new DateTime(2026, 3, 1)) }, ref encNewPassword, "false", ref result);

            Assert.Equal(new[] { ("R1", "1", "1", "20260101"), ("R2", "0", null, "20260101"), ("R2", "1", null, "20260301") },
                RoleRows("jdoe").Select(a => (a.role_id, a.approval, a.is_deleted, a.role_valid_from)));
        }

        [Fact]
        public void Update_as_Admin1_replaces_a_pending_role_and_skips_a_role_that_is_gone()
        {
            CreateAsSuperAdmin(User("jdoe", "John"), "R1");
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "John", ""), NoRoles, new List<V_UserRoles> { KeptRole("R1", new DateTime(2026, 2, 1)) }, ref encNewPassword, "false", ref result);
            // UniQKey joins the role ID and the approval value with '#', so R1#1 points at the
            // pending R1 row left by the previous update rather than at the live R1 row.
            V_UserRoles pending = KeptRole("R1", new DateTime(2026, 3, 1));
            pending.UniQKey = "R1#1";

            // R9 was never stored, so its delete is skipped without failing the call.
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "John", ""), new List<V_UserRoles> { DeletedRole("R9") }, new List<V_UserRoles> { pending }, ref encNewPassword, "false", ref result);

            Assert.Equal(ResultType.Success, result.Result);
            // The pending R1 row is replaced with the 20260301 date, and the live row keeps
            // 20260101.
            Assert.Equal(new[] { ("R1", "0", "20260101"), ("R1", "1", "20260301") }, RoleRows("jdoe").Select(a => (a.role_id, a.approval, a.role_valid_from)));
        }

        [Fact]
        public void Changes_in_one_landscape_leave_the_rows_of_another_alone()
        {
            CreateAsSuperAdmin(User("jdoe", "John"), "R1");
            V_UserRoles pendingRole = NewRole("R2");
            pendingRole.approval = "1";
            // A second user with the same ID is created in landscape 200 and given a role marked
            // pending, so both landscapes hold rows for jdoe.
            new Admin().Create("200", "super", true, false, false, null, User("jdoe", "Jo"), NoRoles, new List<V_UserRoles> { pendingRole }, ref result);

            // Updates in Landscape, first as super admin and then as Admin2, must leave the
            // landscape 200 user and its pending role alone. RoleRows index 1 is that role,
            // because R2 sorts after R1.
            new Admin().Update(Landscape, "super", true, false, false, "jdoe", User("jdoe", "John", ""), NoRoles, NoRoles, ref encNewPassword, "false", ref result);
            Assert.Equal(new[] { (Landscape, "John"), ("200", "Jo") }, Rows("jdoe").Select(a => (a.landscape, a.first_name)).OrderBy(a => a));
            Assert.Equal(("200", "1"), (RoleRows("jdoe")[1].landscape, RoleRows("jdoe")[1].approval));

            new Admin().Update(Landscape, "checker", false, false, true, "jdoe", User("jdoe", "John", ""), NoRoles, NoRoles, ref encNewPassword, "false", ref result);
            Assert.Equal(("200", "1"), (RoleRows("jdoe")[1].landscape, RoleRows("jdoe")[1].approval));
        }

        // ---- The form and its checks

        [Fact]
        public void DeserializeUserData_maps_checkboxes_and_reads_both_date_forms()
        {
            Dictionary<string, object> none = new Dictionary<string, object>();

            // Each dictionary stands for one part of the form. The value on maps to 1, while off
            // and null map to 0. The slash date 05/06/2026 is read day first and stored as
            // 20260605, and 20270101 passes through unchanged.
            base_sys_user user = new Admin().DeserializeUserData(
                new Dictionary<string, object> { { "header_status_active", "on" } },
                new Dictionary<string, object> { { "header_status_lock", "off" }, { "header_approval", null } },
                none, none,
                new Dictionary<string, object> { { "valid_from", "05/06/2026" }, { "valid_through", "20270101" } });

            Assert.Equal(("1", "0", "0"), (user.status, user.locked, user.approval));
            Assert.Equal(("20260605", "20270101"), (user.valid_from, user.valid_through));
        }

        [Theory]
        [InlineData("ADD", "", "p", "p", "John", "01/01/2026", "20261231", "Enter User ID")]
        [InlineData("ADD", "jdoe", "", "", "John", "01/01/2026", "20261231", "Enter Password")]
        [InlineData("ADD", "jdoe", "p", "q", "John", "01/01/2026", "20261231", "Invalid Re-Type Password")]
        [InlineData("EDIT", "jdoe", "p", "q", "John", "01/01/2026", "20261231", "Invalid Re-Type Password")]
        [InlineData("EDIT", "jdoe", "", "", "", "01/01/2026", "20261231", "Enter First Name")]
        [InlineData("EDIT", "jdoe", "", "", "John", "", "20261231", "Enter Logon Valid From")]
        [InlineData("EDIT", "jdoe", "", "", "John", "01/01/2026", "", "Enter Logon Valid Through")]
        [InlineData("EDIT", "jdoe", "", "", "John", "02/01/2026", "20260101", "Error Date , Valid From can't more than Valid Through ")]
        [InlineData("EDIT", "jdoe", "", "", "John", "20260102", "01/01/2026", "Error Date , Valid From can't more than Valid Through ")]
        [InlineData("EDIT", "jdoe", "", "", "John", "01.01.2026", "20261231", "Invalid Date Format")]
        [InlineData("EDIT", "jdoe", "", "", "John", "01/01/2026", "31/12/20x6", "Invalid Date Format")]
        public void ValidateFieldUserMandatory_names_the_first_field_that_is_wrong(string flagCommand, string userid, string password, string retype, string firstName, string validFrom, string validThrough, string expected)
        {
            // Each case breaks one field while every earlier field is valid, so the message names
            // the first failure. Only ADD demands a password, since the EDIT cases with an empty
            // password fail further on. Dates may mix both forms: 02/01/2026 against 20260101
            // compares 2 January with 1 January and fails. Any other form, or a bad digit, gives
            // Invalid Date Format.
            string message = null;

            Assert.False(new FieldValidationUserAdmin().ValidateFieldUserMandatory(flagCommand, userid, password, retype, firstName, validFrom, validThrough, ref message));
            Assert.Equal(expected, message);
        }

        // ---- Approval view, lookups and logs

        [Fact]
        public void GetApprovalDataUser_picks_every_field_whose_name_holds_a_listed_one()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));
            new Admin().Update(Landscape, "maker", false, true, false, "jdoe", User("jdoe", "Johnny", ""), NoRoles, NoRoles, ref encNewPassword, "false", ref result);

            // The list is split on commas and every field whose name contains a listed part is
            // picked. That way name matches four fields, and the empty entry matches nothing
            // extra.
            List<V_UserApprovalDataChanges> changes = new Admin().GetApprovalDataUser(Landscape, "jdoe", "name,,email");

            Assert.Equal(new[] { "first_name", "middle_name", "last_name", "format_name", "email" }, changes.Select(a => a.field_name));
            // format_name is the fourth match, going from the live row value to the pending copy
            // value.
            Assert.Equal(("John Doe", "Johnny Doe"), (changes[3].valueFrom, changes[3].valueTo));
        }

        [Fact]
        public void GetApprovalDataUser_is_empty_when_only_one_side_is_present()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));

            // With only the live row there is nothing to compare against, and a null field list
            // does not throw.
            Assert.Empty(new Admin().GetApprovalDataUser(Landscape, "jdoe", null));
        }

        [Fact]
        public void GetUser_of_a_missing_user_returns_null_with_an_error()
        {
            Assert.Null(new Admin().GetUser("nobody", "0", ref result));
            // A missing user gives Error here, not the Failed that the write operations report.
            Assert.Equal(ResultType.Error, result.Result);
        }

        [Fact]
        public void LogSysUser_Create_for_an_update_without_password_takes_the_stored_one()
        {
            CreateAsSuperAdmin(User("jdoe", "John"));
            base_sys_user stored = Assert.Single(Rows("jdoe"));

            // Logging an UPDATE with an empty password copies the stored password and its expiry
            // into the log row. Landscape and created_by come from the stored user, not from the
            // caller other.
            new LogSysUser().Create("other", "false", "jdoe", "UPDATE", User("jdoe", "Johnny", ""), ref result);

            log_sys_user row = Assert.Single(new ZentaRaEntities().log_sys_user);
            Assert.Equal((stored.password, stored.endda_password, Landscape, "super", "Johnny"), (row.password, row.endda_password, row.landscape, row.created_by, row.first_name));
        }

        [Fact]
        public void CreateUserForEmployee2_marks_an_unknown_employee_failed_and_creates_the_rest()
        {
            AddEmployee("00006001", "Ann Lee", "01");
            List<preUser> employees = new List<preUser>
            {
                new preUser { emp_id = "00009999", user_id = "ghost", isActive = "1", isApprove = "0", isAutoPassword = true, user_roles = "" },
                new preUser { emp_id = "00006001", user_id = "annlee", isActive = "1", isApprove = "0", isAutoPassword = true, user_roles = "" }
            };

            // Employee 00009999 has no master data rows, so it is marked Failed and only annlee is
            // created. Statuses are written back in list order.
            new Admin().CreateUserForEmployee2(Landscape, employees);

            Assert.Equal(new[] { "Failed", "Success" }, employees.Select(a => a.status));
            Assert.Equal("annlee", Assert.Single(new ZentaRaEntities().base_sys_user).user_id);
            // With isAutoPassword, the password written back must differ from the birth date
            // 19900512 that AddEmployee stores.
            Assert.NotEqual("19900512", employees[1].user_password);
        }
    }
}
