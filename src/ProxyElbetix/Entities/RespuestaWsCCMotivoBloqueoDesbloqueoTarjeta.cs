namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Motives for blocking or unblocking a card.
    /// </summary>
    public class RespuestaWsCCMotivoBloqueoDesbloqueoTarjeta
    {
        public string MensajeResultado { get; set; }
        public Motivos Motivos { get; set; }
        public string Resultado { get; set; }
    }
}
