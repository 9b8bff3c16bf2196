/*
 * Copies the account and motive from a lost-card report or a cancel-and-reposition request into
 * the request sent to the backend, which checks both.
 */
using ProxyElbetix.Entities.Helpers;

namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Card cancellation sent to the backend, built from a lost-card report or a
    /// cancel-and-reposition request.
    /// </summary>
    public class CancellationCardRequest
    {
        public string numeroDeCuenta { get; set; }
        public string idMotivoCancelacionTarjeta { get; set; }

        public CancellationCardRequest(ReportLostCardRequest data)
        {
            numeroDeCuenta = data.numeroDeCuenta;
            // ReportLostCardRequest never checks its motive, so an unset one arrives here as null
            // and fails the RequiredNumber check below.
            idMotivoCancelacionTarjeta = data.idMotivoCancelacionTarjeta;
        }

        public CancellationCardRequest(CancellRepositionCardRequest data)
        {
            numeroDeCuenta = data.numeroDeCuenta;
            idMotivoCancelacionTarjeta = data.idMotivoCancelacionTarjeta;
        }

        public ValidationResult ValidateRequest()
        {
            var result = new ValidationResult();
            result.Required(nameof(numeroDeCuenta), numeroDeCuenta);
            // Only plain digits pass: "07" does, but "-7" or " 7" does not.
            result.RequiredNumber(nameof(idMotivoCancelacionTarjeta), idMotivoCancelacionTarjeta);
            return result;
        }
    }
}
