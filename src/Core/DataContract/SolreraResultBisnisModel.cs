using System.Collections.Generic;

namespace SoldeVex.ZentaRa.Product.Core.DataContract
{
    public enum ResultType
    {
        OK,
        Error,
        Failed,
        Success
    }

    /// <summary>
    /// Outcome of a business call: the result, its message and the codes or messages collected
    /// on the way.
    /// </summary>
    public class SolreraResultBisnisModel
    {
        public SolreraResultBisnisModel()
        {
            CallBackResult = new List<string>();
        }

        public ResultType Result { get; set; }
        public string Message { get; set; }
        public List<string> CallBackResult { get; set; }
    }
}
