namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Secret-answer request: the customer, the question and the given answer.
    /// </summary>
    public class ValidateAnswerRequest
    {
        public string idCliente { get; set; }
        public string idPregunta { get; set; }
        public string respuesta { get; set; }
    }
}
