namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Wrapper whose property name matches the backend's root object.
    /// </summary>
    public class CustomerInfoResponse
    {
        public RespuestaWsCCObtieneInformacionCliente RespuestaWsCCObtieneInformacionCliente { get; set; }
    }
}
