namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Wrapper whose property name matches the backend's root object.
    /// </summary>
    public class RepositionCardResponse
    {
        public RespuestaWsCCReposicionTarjeta RespuestaWsCCReposicionTarjeta { get; set; }
    }
}
