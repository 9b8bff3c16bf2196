namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Card block reply: result code and its message.
    /// </summary>
    public class RespuestaWsCCBloqueoTarjeta
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
