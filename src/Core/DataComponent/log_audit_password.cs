/*
 * One row per stored password of a user: the value given, who stored it and the day, as
 * LogPassword writes it.
 */
using System.ComponentModel.DataAnnotations;

namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    public class log_audit_password
    {
        [Key]
        public int id { get; set; }
        public string landscape { get; set; }
        public string user_id { get; set; }
        public string password { get; set; }
        public string create_by { get; set; }
        public string create_dt { get; set; }
    }
}
