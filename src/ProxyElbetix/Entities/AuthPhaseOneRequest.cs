/*
 * Holds the account number for first-phase authentication, and ValidateRequest reports it as
 * required when it is null, empty or only whitespace.
 */
using ProxyElbetix.Entities.Helpers;

namespace ProxyElbetix.Entities
{
    /// <summary>
    /// First-phase authentication request by account number.
    /// </summary>
    public class AuthPhaseOneRequest
    {
        public string numeroDeCuenta { get; set; }

        public ValidationResult ValidateRequest()
        {
            var result = new ValidationResult();
            result.Required(nameof(numeroDeCuenta), numeroDeCuenta);
            return result;
        }
    }
}
