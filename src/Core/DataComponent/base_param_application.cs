using System.ComponentModel.DataAnnotations;

namespace SoldeVex.ZentaRa.Product.Core.DataComponent
{
    /// <summary>
    /// An application parameter with the error code and message given when a value breaks it.
    /// </summary>
    public class base_param_application
    {
        [Key]
        public string param_name { get; set; }
        public string param_value { get; set; }
        public string error_code { get; set; }
        public string error_validation_message { get; set; }
    }
}
