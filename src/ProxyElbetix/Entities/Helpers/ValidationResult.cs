using System;
using System.Collections.Generic;
using System.Globalization;

namespace ProxyElbetix.Entities.Helpers
{
    /// <summary>
    /// Outcome of a request's ValidateRequest: one Spanish message per missing or malformed field.
    /// </summary>
    public class ValidationResult
    {
        private readonly List<string> _messages = new List<string>();

        public bool IsOk
        {
            get { return _messages.Count == 0; }
        }

        /// <summary>
        /// Every message, separated by a space.
        /// </summary>
        public string Messages
        {
            get { return String.Join(" ", _messages); }
        }

        public void Required(string field, string value)
        {
            if (String.IsNullOrWhiteSpace(value))
            {
                _messages.Add("El campo " + field + " es requerido.");
            }
        }

        /// <summary>
        /// A missing date is only reported as required; a present one must be dd/MM/yyyy.
        /// </summary>
        public void RequiredDate(string field, string value)
        {
            DateTime date;
            Required(field, value);
            if (!String.IsNullOrWhiteSpace(value) && !DateTime.TryParseExact(value, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                _messages.Add("El campo " + field + " debe tener el formato dd/MM/aaaa.");
            }
        }

        public void RequiredNumber(string field, string value)
        {
            int number;
            Required(field, value);
            if (!String.IsNullOrWhiteSpace(value) && !Int32.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                _messages.Add("El campo " + field + " debe ser numérico.");
            }
        }
    }
}
