/*
 * Transaction reply with Resultado and MensajeResultado strings plus a Transacciones wrapper
 * holding the entries.
 */
namespace ProxyElbetix.Entities
{
    public class RespuestaWsCCConsultaTransacciones
    {
        public string MensajeResultado { get; set; }
        public Transacciones Transacciones { get; set; }
        public string Resultado { get; set; }
    }
}
