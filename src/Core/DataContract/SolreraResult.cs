namespace SoldeVex.ZentaRa.Product.Core.DataContract
{
    /// <summary>
    /// Answer handed to the web front: success, a message typed "S" or "E", and the data.
    /// </summary>
    public class SolreraResult
    {
        public bool success { get; set; }
        public MessageResult message { get; set; }
        public object data { get; set; }
    }

    public class MessageResult
    {
        public string type { get; set; }
        public string text { get; set; }
    }
}
