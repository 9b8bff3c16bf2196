namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Wrapper whose property name matches the backend's root object.
    /// </summary>
    public class CancellationCardResponse
    {
        public RespuestaWsCCCancelacionTarjeta RespuestaWsCCCancelacionTarjeta { get; set; }
    }
}
