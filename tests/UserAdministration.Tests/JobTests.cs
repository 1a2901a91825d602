using System.Collections.Generic;
using SoldeVex.ZentaRa.Product.Core.DataContract;
using SoldeVex.ZentaRa.Product.HR.Administration.Entities;
using Xunit;
using static UserAdministration.Tests.TestData;
using Admin = SoldeVex.ZentaRa.Product.HR.Administration.Implementation.UserAdministration;

namespace UserAdministration.Tests
{
    /// <summary>
    /// One test for each job the library offers, through the real classes on a new database.
    /// </summary>
    public class JobTests
    {
        public JobTests()
        {
            NewDatabase();
        }

        [Fact]
        public void Create_as_super_admin_writes_a_live_user_that_GetUsers_and_getRoles_find()
        {
            SolreraResultBisnisModel result = CreateAsSuperAdmin(User("jdoe", "John"), "ADMIN");

            Assert.Equal(ResultType.Success, result.Result);
            Admin admin = new Admin();
            long total = 0;
            List<ListUsers> users = admin.GetUsers("jdoe", null, null, null, 0, 10, ref total);
            Assert.Equal(1, total);
            Assert.Equal("John  Doe", users[0].user_name);
            Assert.Equal("No", users[0].approval);
            List<V_UserRoles2> roles = admin.getRoles(Landscape, "jdoe");
            Assert.Equal("ADMIN#0", Assert.Single(roles).UniQKey);
            Assert.Equal("01/01/2026", roles[0].role_valid_from);
        }
    }
}
