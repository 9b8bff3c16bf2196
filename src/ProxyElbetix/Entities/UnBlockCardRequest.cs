namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Card unblock request with its motive.
    /// </summary>
    public class UnBlockCardRequest
    {
        public string numeroDeCuenta { get; set; }
        public string idMotivoBloqueoDesbloqueoTarjeta { get; set; }
    }
}
