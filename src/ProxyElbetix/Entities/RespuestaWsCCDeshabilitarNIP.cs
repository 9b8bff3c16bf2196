namespace ProxyElbetix.Entities
{
    /// <summary>
    /// PIN disable reply: result code and its message.
    /// </summary>
    public class RespuestaWsCCDeshabilitarNIP
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
