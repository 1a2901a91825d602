/*
 * Plain data holder for one user account: employee and user identifiers, password, roles, activity
 * and approval flags, and status and message strings.
 */
namespace SoldeVex.ZentaRa.Product.HR.Administration.Entities
{
    public class preUser
    {
        public string emp_id { get; set; }
        public string emp_name { get; set; }
        public string user_id { get; set; }
        public string user_password { get; set; }
        public string user_roles { get; set; }
        public string isActive { get; set; }
        public string isApprove { get; set; }
        public bool isAutoPassword { get; set; }
        public string status { get; set; }
        public string message { get; set; }


    }
}
