/*
 * Groups the block, unblock or cancellation motives of one reply.
 */
using System.Collections.Generic;

namespace ProxyElbetix.Entities
{
    public class Motivos
    {
        public List<MotivosCollection> MotivosCollection { get; set; }
    }
}
