/*
 * Holds one role row of a user; unlike V_UserRoles2, its validity bounds are DateTime values, so
 * they can never be null.
 */
using System;

namespace SoldeVex.ZentaRa.Product.HR.Administration.Entities
{
    public class V_UserRoles
    {
        public string UniQKey { get; set; }
        public string flag { get; set; }
        public string role_id { get; set; }
        public string role_name { get; set; }
        public string approval { get; set; }
        public string role_active { get; set; }
        public DateTime role_valid_from { get; set; }
        public DateTime role_valid_to { get; set; }



    }
}
