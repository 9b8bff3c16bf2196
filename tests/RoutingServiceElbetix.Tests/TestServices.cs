using System;
using System.IO;
using System.Net.Http;
using System.Text;
using Backend;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RoutingServiceElbetix.Tests
{
    /// <summary>
    /// Starts, once per test run, the backend stand-in on 127.0.0.1:18090 (as App.config names it),
    /// the self-host's Routing and Router on 127.0.0.1:18080 and, in an application domain of its
    /// own that reads Simulation.config, a second self-host in simulation mode on 127.0.0.1:18081, whose backend address has no
    /// backend behind it.
    /// </summary>
    public static class TestServices
    {
        public const string BaseAddress = "http://127.0.0.1:18080/";
        public const string SimulationAddress = "http://127.0.0.1:18081/";

        static TestServices()
        {
            new BackendServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backend-data.json")).Start("http://127.0.0.1:18090/");
            SelfHost.Program.Open(BaseAddress);
            var setup = new AppDomainSetup
            {
                ApplicationBase = AppDomain.CurrentDomain.BaseDirectory,
                ConfigurationFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Simulation.config")
            };
            AppDomain.CreateDomain("Simulation", null, setup).DoCallBack(SimulationHost.Open);
        }

        /// <summary>
        /// Apart from TestServices, whose static constructor must not run in the simulation domain.
        /// </summary>
        private static class SimulationHost
        {
            public static void Open()
            {
                SelfHost.Program.Open(SimulationAddress);
            }
        }

        public static void Start()
        {
        }

        /// <summary>
        /// Posts the JSON body, written with ' for ", to the Routing operation and returns the
        /// reply's root object.
        /// </summary>
        public static JToken Post(string operation, string json, string baseAddress = BaseAddress)
        {
            using (var client = new HttpClient())
            {
                var reply = client.PostAsync(baseAddress + "Routing.svc/" + operation, new StringContent(json.Replace('\'', '"'), Encoding.UTF8, "application/json")).Result;
                return JToken.Parse(reply.Content.ReadAsStringAsync().Result);
            }
        }
    }
}
