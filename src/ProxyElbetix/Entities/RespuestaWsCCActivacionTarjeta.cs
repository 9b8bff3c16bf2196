namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Card activation reply: result code and its message.
    /// </summary>
    public class RespuestaWsCCActivacionTarjeta
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
