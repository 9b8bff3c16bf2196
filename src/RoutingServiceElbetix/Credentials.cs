using System;
using System.Runtime.Serialization;

namespace RoutingServiceElbetix
{
    /// <summary>
    /// WCF data contract. The lowercase member names are the serialized names.
    /// </summary>
    [DataContract]
    public class Credentials
    {
        [DataMember]
        public String user { get; set; }
        [DataMember]
        public String password { get; set; }
    }
}
