/*
 * Holds a single question, as an id and its text, with the result code and its message.
 */
namespace ProxyElbetix.Entities
{
    /// <summary>
    /// The customer's secret question.
    /// </summary>
    public class RespuestaWsCCObtenerPreguntasAutenticacion
    {
        public string MensajeResultado { get; set; }
        public string IdPregunta { get; set; }
        public string Pregunta { get; set; }
        public string Resultado { get; set; }
    }
}
