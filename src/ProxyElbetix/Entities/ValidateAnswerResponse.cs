/*
 * Wrapper whose one property nests the answer validation reply under its own name.
 */
namespace ProxyElbetix.Entities
{
    public class ValidateAnswerResponse
    {
        public RespuestaWsCCValidaRespuestaPreguntaSecreta RespuestaWsCCValidaRespuestaPreguntaSecreta { get; set; }
    }
}
