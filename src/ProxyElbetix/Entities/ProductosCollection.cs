namespace ProxyElbetix.Entities
{
    /// <summary>
    /// One product of a customer.
    /// </summary>
    public class ProductosCollection
    {
        public string IdCliente { get; set; }
        public string IdProducto { get; set; }
        public string DescripcionProducto { get; set; }

        public ProductosCollection()
        {
        }

        /// <summary>
        /// With true, every text field starts as an empty string instead of null.
        /// </summary>
        public ProductosCollection(bool empty)
        {
            if (empty)
            {
                IdCliente = string.Empty;
                IdProducto = string.Empty;
                DescripcionProducto = string.Empty;
            }
        }
    }
}
