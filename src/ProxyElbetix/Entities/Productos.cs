/*
 * Groups the product entries of one customer-products reply.
 */
using System.Collections.Generic;

namespace ProxyElbetix.Entities
{
    public class Productos
    {
        public List<ProductosCollection> ProductosCollection { get; set; }
    }
}
