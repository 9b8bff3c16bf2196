namespace ProxyElbetix.Entities
{
    /// <summary>
    /// First-phase authentication reply: the account's customer and prospect.
    /// </summary>
    public class RespuestaWsCCAutenticacionFaseUno
    {
        public string MensajeResultado { get; set; }
        public string IdCliente { get; set; }
        public string IdProspecto { get; set; }
        public string Resultado { get; set; }
    }
}
