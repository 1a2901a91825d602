/*
 * Holds the fields of V_UserRoles, but with both validity bounds as strings, plus createby and
 * is_deleted; nothing here parses or checks them.
 */
namespace SoldeVex.ZentaRa.Product.HR.Administration.Entities
{
    public class V_UserRoles2
    {

        public string UniQKey { get; set; }
        public string flag { get; set; }
        public string role_id { get; set; }
        public string role_name { get; set; }
        public string approval { get; set; }
        public string role_active { get; set; }
        public string role_valid_from { get; set; }
        public string role_valid_to { get; set; }

        public string createby { get; set; }
        public string is_deleted { get; set; }
    }
}
