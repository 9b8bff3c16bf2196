namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Debit card activation request.
    /// </summary>
    public class ActivationCardRequest
    {
        public string numeroDeCuenta { get; set; }
    }
}
