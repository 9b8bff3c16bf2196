/*
 * Customer record as plain text fields: name parts, birth date, street address and postal code,
 * with the result code and its message; nothing here parses or formats them.
 */
namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Customer data. ID carries the customer's help-desk account ID, set by the service.
    /// </summary>
    public class RespuestaWsCCObtieneInformacionCliente
    {
        public string MensajeResultado { get; set; }
        public string ID { get; set; }
        public string Nombre { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        /// <summary>
        /// FechaNacimiento is passed on as given, and no date format is enforced here.
        /// </summary>
        public string FechaNacimiento { get; set; }
        public string Calle { get; set; }
        public string NumeroExterior { get; set; }
        public string NumeroInterior { get; set; }
        public string Colonia { get; set; }
        public string Municipio { get; set; }
        public string Estado { get; set; }
        /// <summary>
        /// CodigoPostal is text, so leading zeros survive.
        /// </summary>
        public string CodigoPostal { get; set; }
        public string Resultado { get; set; }
    }
}
