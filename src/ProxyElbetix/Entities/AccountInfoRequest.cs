namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Current-account information request.
    /// </summary>
    public class AccountInfoRequest
    {
        public string numeroDeCuenta { get; set; }
    }
}
