/*
 * Shared fixtures for the tests. Each DatabaseTest instance points the library connection at a new
 * SQLite file before the test body runs. The static helpers build users and roles, create them as
 * super admin, and read stored rows back in a fixed order. The connection is chosen through a
 * process-wide environment variable, and that is why the assembly attribute below is needed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SoldeVex.ZentaRa.Product.Core.DataComponent;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using SoldeVex.ZentaRa.Product.HR.Administration.Implementation;
using Xunit;

// Every test points ZENTARA_CONNECTION at its own new database, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace UserAdministration.Tests
{
    /// <summary>
    /// Each test starts on a new database, with the out values the library hands back.
    /// </summary>
    public abstract class DatabaseTest
    {
        /// <summary>
        /// Update fills this through ref with the encrypted new password, and tests compare it with
        /// stored rows.
        /// </summary>
        protected string encNewPassword;
        /// <summary>
        /// xUnit builds a new instance for every test, so this result starts empty each time, just
        /// like the database.
        /// </summary>
        protected SolreraResultBisnisModel result = new SolreraResultBisnisModel();

        protected DatabaseTest()
        {
            TestData.NewDatabase();
        }
    }

    internal static class TestData
    {
        public const string Landscape = "100";

        public static readonly List<V_UserRoles> NoRoles = new List<V_UserRoles>();

        /// <summary>
        /// Points the library at a new SQLite file; the first context opened builds it.
        /// </summary>
        public static void NewDatabase()
        {
            // The GUID in the file name gives each test its own database file.
            string file = Path.Combine(Path.GetTempPath(), "zentara-test-" + Guid.NewGuid().ToString("N") + ".db");
            Environment.SetEnvironmentVariable("ZENTARA_CONNECTION", "Data Source=" + file);
        }

        /// <summary>
        /// The defaults give a user that passes every rule: secret123 meets the password rules.
        /// format_name is built from the first name, and the approval view compares it.
        /// </summary>
        public static base_sys_user User(string userid, string firstName, string password = "secret123")
        {
            return new base_sys_user
            {
                user_id = userid,
                first_name = firstName,
                middle_name = "",
                last_name = "Doe",
                format_name = firstName + " Doe",
                password = password,
                status = "1",
                valid_from = "20260101",
                valid_through = "99991231"
            };
        }

        public static V_UserRoles NewRole(string roleId)
        {
            // A new live role valid from 2026-01-01, which is stored as 20260101 as RoleRows
            // shows.
            return new V_UserRoles { flag = "NEW", role_id = roleId, approval = "0", role_active = "1", role_valid_from = new DateTime(2026, 1, 1), role_valid_to = new DateTime(9999, 12, 31) };
        }

        /// <summary>
        /// A stored live role as the edit form sends it back, with new validity dates.
        /// </summary>
        public static V_UserRoles KeptRole(string roleId, DateTime validFrom)
        {
            // The key is the role ID plus #0, the form that addresses the live row of that role.
            return new V_UserRoles { UniQKey = roleId + "#0", flag = "ORIGINAL", role_id = roleId, approval = "0", role_active = "1", role_valid_from = validFrom, role_valid_to = new DateTime(9999, 12, 31) };
        }

        public static V_UserRoles DeletedRole(string roleId)
        {
            // Carries only the key and the role ID, which is all the deletion tests send.
            return new V_UserRoles { UniQKey = roleId + "#0", role_id = roleId };
        }

        public static SolreraResultBisnisModel CreateAsSuperAdmin(base_sys_user user, params string[] roles)
        {
            SolreraResultBisnisModel result = new SolreraResultBisnisModel();
            // The role IDs go into the second list as new live roles, and the first list stays
            // empty.
            new SoldeVex.ZentaRa.Product.HR.Administration.Implementation.UserAdministration().Create(Landscape, "super", true, false, false, null, user, NoRoles, roles.Select(NewRole).ToList(), ref result);
            return result;
        }

        /// <summary>
        /// An employee of the host's master data, valid from 2020 through endDate.
        /// </summary>
        public static void AddEmployee(string empId, string fullName, string status, string endDate = "99991231")
        {
            ZentaRaEntities db = new ZentaRaEntities();
            // Both employee tables get matching rows, with birth date 19900512 and start 20200101.
            db.hr_md_emp_md0001.Add(new hr_md_emp_md0001 { landscape = Landscape, emp_id = empId, full_name = fullName, birth_date = "19900512", start_date = "20200101", end_date = endDate });
            db.hr_md_emp_md0002.Add(new hr_md_emp_md0002 { landscape = Landscape, emp_id = empId, employee_status = status, start_date = "20200101", end_date = endDate });
            db.SaveChanges();
        }

        public static List<base_sys_user> Rows(string userid)
        {
            // A new context on each call reads what is stored rather than cached entities. Sorting
            // by approval puts the live 0 row first.
            return new ZentaRaEntities().base_sys_user.Where(a => a.user_id == userid).OrderBy(a => a.approval).ToList();
        }

        public static List<base_sys_user_role> RoleRows(string userid)
        {
            // Sorting by role ID and then approval keeps the index positions used in the tests
            // stable.
            return new ZentaRaEntities().base_sys_user_role.Where(a => a.user_id == userid).OrderBy(a => a.role_id).ThenBy(a => a.approval).ToList();
        }
    }
}
