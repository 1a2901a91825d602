/*
 * Audit entity that copies the columns of base_sys_user, minus is_deleted, plus log_type.
 * LogSysUser.Create fills one from a user object, setting approval to "1" when given "true" and
 * copying the password field as it stands. Its own generated id lets one user have many log rows.
 */
using System.ComponentModel.DataAnnotations;

namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    /// <summary>
    /// Audit row of a user change, log_type naming the change.
    /// </summary>
    public class log_sys_user
    {
        /// <summary>
        /// Generated per log row, independent of the user's own id.
        /// </summary>
        [Key]
        public int id { get; set; }
        /// <summary>
        /// Names the action logged, such as "CREATE" in the test.
        /// </summary>
        public string log_type { get; set; }
        public string landscape { get; set; }
        public string user_id { get; set; }
        public string approval { get; set; }
        public string emp_id { get; set; }
        public string ldap_id { get; set; }
        public string status { get; set; }
        public string locked { get; set; }
        public string title { get; set; }
        public string first_name { get; set; }
        public string middle_name { get; set; }
        public string last_name { get; set; }
        public string format_name { get; set; }
        public string language { get; set; }
        public string phone_country { get; set; }
        public string phone_region { get; set; }
        public string phone_num { get; set; }
        public string phone_ext { get; set; }
        public string hp_country { get; set; }
        public string hp_num { get; set; }
        public string fax_country { get; set; }
        public string fax_region { get; set; }
        public string fax_num { get; set; }
        public string fax_ext { get; set; }
        public string email { get; set; }
        public string password { get; set; }
        /// <summary>
        /// Same int date form as in base_sys_user.
        /// </summary>
        public int? endda_password { get; set; }
        public string valid_from { get; set; }
        public string valid_through { get; set; }
        public string created_by { get; set; }
        public string created_date { get; set; }
        public string user_change { get; set; }
        public string last_change { get; set; }
        public string first_logon { get; set; }
        public string last_logon { get; set; }
        public int? numlogon { get; set; }
        public int? numerrlogon { get; set; }
    }
}
