/*
 * Mirrors the PIN tracking reply for the card: shipment status and date as text, with the result
 * code and its message.
 */
namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Card shipment state.
    /// </summary>
    public class RespuestaWsCCConsultaTrackingEnvioTarjeta
    {
        public string MensajeResultado { get; set; }
        public string EstatusEnvio { get; set; }
        public string FechaEnvio { get; set; }
        public string Resultado { get; set; }
    }
}
