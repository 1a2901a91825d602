/*
 * Entity for one role grant of a user, keyed by a generated id so a role can have a live and a
 * pending row; role_valid_from and role_valid_to are eight-digit date strings, and role_active "0"
 * keeps the role out of getRoles.
 */
using System.ComponentModel.DataAnnotations;

namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    /// <summary>
    /// A role of a user; approval "0" is live, "1" pending, and is_deleted "1" a pending removal.
    /// </summary>
    public class base_sys_user_role
    {
        [Key]
        public int id { get; set; }
        public string landscape { get; set; }
        public string user_id { get; set; }
        public string role_id { get; set; }
        public string approval { get; set; }
        public string role_active { get; set; }
        public string role_status { get; set; }
        public string role_valid_from { get; set; }
        public string role_valid_to { get; set; }
        public string created_by { get; set; }
        public string created_dt { get; set; }
        public string change_by { get; set; }
        public string change_dt { get; set; }
        public string is_deleted { get; set; }
    }
}
