namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Customer products request.
    /// </summary>
    public class CustomerInfoProductsRequest
    {
        public string idCliente { get; set; }
    }
}
