using ProxyElbetix.Entities.Helpers;

namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Lost or stolen card report. The motive is set by the service, so only the account is
    /// required.
    /// </summary>
    public class ReportLostCardRequest
    {
        public string numeroDeCuenta { get; set; }
        public string idMotivoCancelacionTarjeta { get; set; }

        public ValidationResult ValidateRequest()
        {
            var result = new ValidationResult();
            result.Required(nameof(numeroDeCuenta), numeroDeCuenta);
            return result;
        }
    }
}
