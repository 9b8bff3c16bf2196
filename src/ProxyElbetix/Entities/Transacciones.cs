/*
 * Turns the transaction entries of a backend reply into display text by rewriting Monto and Fecha
 * in place.
 */
using System;
using System.Collections.Generic;

namespace ProxyElbetix.Entities
{
    public class Transacciones
    {
        public List<TransaccionesCollection> TransaccionesCollection { get; set; }

        /// <summary>
        /// Monto is parsed, then reformatted as current-culture currency with two decimals; for
        /// example, 1234.5 becomes $1,234.50 under en-US. Fecha becomes day/month/year with 24-hour
        /// time. Call this once only: a null list throws, and parsing the currency text a second
        /// time fails.
        /// </summary>
        public void PrepareResponse()
        {
            foreach (var item in TransaccionesCollection)
            {
                item.Monto = Convert.ToDecimal(item.Monto).ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
                item.Fecha = Convert.ToDateTime(item.Fecha).ToString("dd/MM/yyyy HH:mm:ss");
            }
        }

        /// <summary>
        /// Replaces the list with one sample entry, then formats it the same way.
        /// </summary>
        public void PrepareResponseMockUp()
        {
            this.TransaccionesCollection = new List<TransaccionesCollection>();
            this.TransaccionesCollection.Add(new TransaccionesCollection { Descripcion = "test", EstatusMovimiento = "Cobro", Fecha = default(DateTime).ToShortDateString(), Monto = "100000025000", TipoCuenta = "XX", TipoMovimiento = "XX" });

            foreach (var item in TransaccionesCollection)
            {
                item.Monto = Convert.ToDecimal(item.Monto).ToString("C2", System.Globalization.CultureInfo.CurrentCulture);
                item.Fecha = Convert.ToDateTime(item.Fecha).ToString("dd/MM/yyyy HH:mm:ss");
            }
        }
    }
}
