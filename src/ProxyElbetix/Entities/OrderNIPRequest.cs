namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Request to disable the PIN and order a new one.
    /// </summary>
    public class OrderNIPRequest
    {
        public string numeroDeCuenta { get; set; }
    }
}
