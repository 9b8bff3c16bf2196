/*
 * Keeps Saldo as the text received; unlike the account-information reply, it has no
 * PrepareResponse formatting.
 */
namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Current-account balance reply.
    /// </summary>
    public class RespuestaWsCCConsultaSaldoCuentaEje
    {
        public string MensajeResultado { get; set; }
        public string Saldo { get; set; }
        public string Resultado { get; set; }
    }
}
