namespace ProxyElbetix.Entities
{
    /// <summary>
    /// PIN or card shipment tracking request.
    /// </summary>
    public class CheckPINShipmentRequest
    {
        public string numeroDeCuenta { get; set; }
    }
}
