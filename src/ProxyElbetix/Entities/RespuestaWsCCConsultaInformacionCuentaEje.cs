using System;

namespace ProxyElbetix.Entities
{
    /// <summary>
    /// Current-account information.
    /// </summary>
    public class RespuestaWsCCConsultaInformacionCuentaEje
    {
        public string MensajeResultado { get; set; }
        public string NumeroDeCuenta { get; set; }
        public string FechaApertura { get; set; }
        public string Saldo { get; set; }
        public string Resultado { get; set; }

        /// <summary>
        /// Rewrites Saldo and FechaApertura in place, as Transacciones.PrepareResponse does for
        /// Monto and Fecha, so call it once per response.
        /// </summary>
        public void PrepareResponse()
        {
            Saldo = Convert.ToDecimal(Saldo).ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
            FechaApertura = Convert.ToDateTime(FechaApertura).ToString("dd/MM/yyyy HH:mm:ss");
        }
    }
}
