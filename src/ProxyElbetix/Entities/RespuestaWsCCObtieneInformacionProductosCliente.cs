/*
 * Holds the customer's products nested as Productos.ProductosCollection, with the result code and
 * its message.
 */
namespace ProxyElbetix.Entities
{
    /// <summary>
    /// The customer's products.
    /// </summary>
    public class RespuestaWsCCObtieneInformacionProductosCliente
    {
        public string MensajeResultado { get; set; }
        public Productos Productos { get; set; }
        public string Resultado { get; set; }
    }
}
