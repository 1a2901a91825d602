/*
 * One field change for a user: field name, value before and value after, all strings.
 */
namespace SoldeVex.ZentaRa.Product.HR.Administration.Entities
{
    public class V_UserApprovalDataChanges
    {
        public string user_id { get; set; }
        public string field_name { get; set; }

        public string valueFrom { get; set; }

        public string valueTo { get; set; }


    }


}
