using System;
using System.IO;
using System.Net.Http;
using System.Text;
using Backend;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoutingServiceElbetix.Tests
{
    /// <summary>
    /// Starts, once per test run, the backend stand-in on 127.0.0.1:18090 (as App.config names it)
    /// and the self-host's Routing and Router on 127.0.0.1:18080.
    /// </summary>
    public static class TestServices
    {
        public const string BaseAddress = "http://127.0.0.1:18080/";

        static TestServices()
        {
            new BackendServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backend-data.json")).Start("http://127.0.0.1:18090/");
            SelfHost.Program.Open(BaseAddress);
        }

        public static void Start()
        {
        }

        /// <summary>
        /// Posts the JSON body to the service and returns the reply's text.
        /// </summary>
        public static string Post(string route, string json)
        {
            using (var client = new HttpClient())
            {
                var reply = client.PostAsync(BaseAddress + route, new StringContent(json, Encoding.UTF8, "application/json")).Result;
                return reply.Content.ReadAsStringAsync().Result;
            }
        }
    }
}
