namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Secret-question request for a customer.
    /// </summary>
    public class AuthQuestionsRequest
    {
        public string idCliente { get; set; }
    }
}
