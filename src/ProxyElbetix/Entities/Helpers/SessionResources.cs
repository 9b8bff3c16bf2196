/*
 * Holds a process-wide settable Token, and builds a new TokenCredentials on every read of
 * Credentials, so edits to a returned object are not kept.
 */
using System;

namespace ProxyElbetix.Entities.Helpers
{
    public static class SessionResources
    {
        public static String Token { get; set; }

        public static TokenCredentials Credentials
        {
            get
            {
                return new TokenCredentials
                {
                    user = "service_user",
                    password = "<PASSWORD>"
                };
            }
        }

    }
}
