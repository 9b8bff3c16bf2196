namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Card block request with its motive.
    /// </summary>
    public class BlockCardRequest
    {
        public string numeroDeCuenta { get; set; }
        public string idMotivoBloqueoDesbloqueoTarjeta { get; set; }
    }
}
