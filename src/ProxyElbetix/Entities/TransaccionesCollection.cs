/*
 * A single transaction entry with every field a string; Transacciones overwrites Monto and Fecha
 * in place with display text.
 */
namespace ProxyElbetix.Entities
{
    public class TransaccionesCollection
    {
        public string EstatusMovimiento { get; set; }
        public string Fecha { get; set; }
        public string TipoCuenta { get; set; }
        public string Monto { get; set; }
        public string Descripcion { get; set; }
        public string TipoMovimiento { get; set; }

        public TransaccionesCollection()
        {
        }
    }
}
