/*
 * Holds the PIN shipment status and date as the text received, with the result code and its
 * message.
 */
namespace ProxyElbetix.Entities
{
    /// <summary>
    /// PIN shipment state.
    /// </summary>
    public class RespuestaWsCCConsultaTrackingEnvioPIN
    {
        public string MensajeResultado { get; set; }
        public string EstatusEnvio { get; set; }
        public string FechaEnvio { get; set; }
        public string Resultado { get; set; }
    }
}
