namespace ProxyElbetix.Entities
{
    /// <summary>
    /// New PIN order reply: result code and its message.
    /// </summary>
    public class RespuestaWsCCOrdenarNIP
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
