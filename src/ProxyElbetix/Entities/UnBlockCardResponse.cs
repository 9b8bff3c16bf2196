/*
 * Wrapper whose one property nests the unblock reply under RespuestaWsCCDesbloqueoTarjeta.
 */
namespace ProxyElbetix.Entities
{
    public class UnBlockCardResponse
    {
        public RespuestaWsCCDesbloqueoTarjeta RespuestaWsCCDesbloqueoTarjeta { get; set; }
    }
}
