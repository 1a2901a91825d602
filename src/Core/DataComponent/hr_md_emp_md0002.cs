namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    /// <summary>
    /// Employee status record, valid from start_date through end_date (yyyyMMdd text).
    /// </summary>
    public class hr_md_emp_md0002
    {
        public string landscape { get; set; }
        public string emp_id { get; set; }
        public string start_date { get; set; }
        public string end_date { get; set; }
        public string employee_status { get; set; }
    }
}
