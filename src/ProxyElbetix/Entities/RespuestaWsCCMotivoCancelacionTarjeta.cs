namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Motives for cancelling a card.
    /// </summary>
    public class RespuestaWsCCMotivoCancelacionTarjeta
    {
        public string MensajeResultado { get; set; }
        public Motivos Motivos { get; set; }
        public string Resultado { get; set; }
    }
}
