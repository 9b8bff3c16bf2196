namespace ProxyElbetix.Entities
{
    /// <summary>
    /// General customer profile request.
    /// </summary>
    public class GetGeneralCustomerInfoRequest
    {
        public string idCliente { get; set; }
    }
}
