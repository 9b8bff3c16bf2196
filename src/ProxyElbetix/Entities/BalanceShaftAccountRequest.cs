namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Current-account balance request.
    /// </summary>
    public class BalanceShaftAccountRequest
    {
        public string numeroDeCuenta { get; set; }
    }
}
