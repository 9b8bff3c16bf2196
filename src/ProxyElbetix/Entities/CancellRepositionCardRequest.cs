using ProxyElbetix.Entities.Helpers;

namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Cancel-and-reposition request. The motive is numeric text, padded to two digits by the
    /// service.
    /// </summary>
    public class CancellRepositionCardRequest
    {
        public string numeroDeCuenta { get; set; }
        public string idMotivoCancelacionTarjeta { get; set; }

        public ValidationResult ValidateRequest()
        {
            var result = new ValidationResult();
            result.Required(nameof(numeroDeCuenta), numeroDeCuenta);
            result.RequiredNumber(nameof(idMotivoCancelacionTarjeta), idMotivoCancelacionTarjeta);
            return result;
        }
    }
}
