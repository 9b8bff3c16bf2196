// The host's part, which IIS plays in production: it serves Routing at <base>Routing.svc and
// Router at <base>Router.svc, reading its appSettings from App.config.
using System;
using System.ServiceModel;
using System.ServiceModel.Web;
using System.Threading;
using RoutingServiceElbetix;

namespace SelfHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Open(args.Length > 0 ? args[0] : "http://127.0.0.1:8080/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static WebServiceHost[] Open(string baseAddress)
        {
            var hosts = new[]
            {
                new WebServiceHost(typeof(Routing), new Uri(baseAddress + "Routing.svc")),
                new WebServiceHost(typeof(Router), new Uri(baseAddress + "Router.svc"))
            };
            foreach (var host in hosts)
            {
                // Exact keeps the listener on the address given, not on every interface.
                host.AddServiceEndpoint(host.Description.ServiceType, new WebHttpBinding { HostNameComparisonMode = HostNameComparisonMode.Exact }, "");
                host.Open();
                Console.WriteLine("Listening on " + host.BaseAddresses[0]);
            }
            return hosts;
        }
    }
}
