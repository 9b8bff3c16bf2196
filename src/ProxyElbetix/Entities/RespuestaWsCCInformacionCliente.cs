using System.Linq;

namespace ProxyElbetix.Entities
{
    /// <summary>
    /// General customer profile.
    /// </summary>
    public class RespuestaWsCCInformacionCliente
    {
        public string MensajeResultado { get; set; }
        public string Nombre { get; set; }
        public string ApellidoPaterno { get; set; }
        public string ApellidoMaterno { get; set; }
        public string EstatusCliente { get; set; }
        public string Resultado { get; set; }

        /// <summary>
        /// The name parts that are present, separated by one space.
        /// </summary>
        public string GetFullName()
        {
            return string.Join(" ", new[] { Nombre, ApellidoPaterno, ApellidoMaterno }.Where(part => !string.IsNullOrWhiteSpace(part)));
        }
    }
}
