namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Card reposition reply: result code and its message.
    /// </summary>
    public class RespuestaWsCCReposicionTarjeta
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
