using System;
using System.Globalization;
using ProxyElbetix.Entities.Helpers;

namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Transaction query for an account between two dates. The call centre sends the dates as
    /// dd/MM/yyyy; the backend expects yyyy-MM-dd.
    /// </summary>
    public class TransacctionsRequest
    {
        public string numeroDeCuenta { get; set; }
        public string fechaInicio { get; set; }
        public string fechaFin { get; set; }

        public ValidationResult ValidateRequest()
        {
            var result = new ValidationResult();
            result.Required(nameof(numeroDeCuenta), numeroDeCuenta);
            result.RequiredDate(nameof(fechaInicio), fechaInicio);
            result.RequiredDate(nameof(fechaFin), fechaFin);
            return result;
        }

        /// <summary>
        /// Rewrites both dates in place for the backend, so call it once, after ValidateRequest.
        /// </summary>
        public void PrepareRequest()
        {
            fechaInicio = ToBackendDate(fechaInicio);
            fechaFin = ToBackendDate(fechaFin);
        }

        private static string ToBackendDate(string date)
        {
            return DateTime.ParseExact(date, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd");
        }
    }
}
