/*
 * Data contract whose lowercase user and password members serialize under exactly those names.
 */
using System;
using System.Runtime.Serialization;

namespace ProxyElbetix.Entities.Helpers
{
    [DataContract]
    public class TokenCredentials
    {
        [DataMember]
        public String user { get; set; }
        [DataMember]
        public String password { get; set; }
    }
}
