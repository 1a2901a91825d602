/*
 * Holds one user row for listing, with every column, including status, locked, approval and
 * is_deleted, kept as a string; the class itself does no conversion or checking.
 */
namespace SoldeVex.ZentaRa.Product.HR.Administration.Entities
{
    public class ListUsers
    {

        public string user_id { get; set; }
        public string emp_id { get; set; }
        public string user_name { get; set; }
        public string status { get; set; }
        public string locked { get; set; }
        public string position { get; set; }
        public string organization { get; set; }
        public string ldap_id { get; set; }
        public string approval { get; set; }
        public string createdby { get; set; }
        public string modifby { get; set; }
        public string is_deleted { get; set; }

    }
}
