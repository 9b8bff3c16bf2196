namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Card cancellation reply: result code and its message.
    /// </summary>
    public class RespuestaWsCCCancelacionTarjeta
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
