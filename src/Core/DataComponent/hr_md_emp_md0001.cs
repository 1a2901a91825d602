namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    /// <summary>
    /// Employee master record, valid from start_date through end_date (yyyyMMdd text).
    /// </summary>
    public class hr_md_emp_md0001
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string full_name { get; set; }
        public string birth_date { get; set; }
    }
}
