/*
 * Card unblock reply holding only the Resultado and MensajeResultado strings.
 */
namespace ProxyElbetix.Entities
{
    public class RespuestaWsCCDesbloqueoTarjeta
    {
        public string MensajeResultado { get; set; }
        public string Resultado { get; set; }
    }
}
