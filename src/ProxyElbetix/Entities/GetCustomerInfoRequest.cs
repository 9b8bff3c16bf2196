namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Customer information request.
    /// </summary>
    public class GetCustomerInfoRequest
    {
        public string idCliente { get; set; }
    }
}
