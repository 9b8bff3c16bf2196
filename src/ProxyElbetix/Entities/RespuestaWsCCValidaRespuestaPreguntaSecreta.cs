/*
 * Reply whose Valida string sits beside Resultado and MensajeResultado.
 */
namespace ProxyElbetix.Entities
{
    public class RespuestaWsCCValidaRespuestaPreguntaSecreta
    {
        public string MensajeResultado { get; set; }
        public string Valida { get; set; }
        public string Resultado { get; set; }
    }
}
