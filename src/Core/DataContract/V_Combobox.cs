namespace SoldeVex.ZentaRa.Product.Core.DataContract
{
    /// <summary>
    /// One entry of a combo box: the stored code and the text shown.
    /// </summary>
    public class V_Combobox
    {
        public string code { get; set; }
        public string desc { get; set; }
    }
}
