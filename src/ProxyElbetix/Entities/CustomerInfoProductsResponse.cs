namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Wrapper whose property name matches the backend's root object.
    /// </summary>
    public class CustomerInfoProductsResponse
    {
        public RespuestaWsCCObtieneInformacionProductosCliente RespuestaWsCCObtieneInformacionProductosCliente { get; set; }
    }
}
