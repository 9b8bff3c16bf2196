/*
 * Checks that Routing hands out the token the backend issued and holds it in
 * SessionResources.Token. It also checks that the token shows up in captured console output only
 * on the backend's "POST " log lines, and that the token is served over HTTP as a JSON string.
 */
using System;
using System.IO;
using System.Net.Http;
using ProxyElbetix.Entities.Helpers;
using Xunit;

namespace RoutingServiceElbetix.Tests
{
    public class SessionTests
    {
        /// <summary>
        /// Touching TestServices runs its static constructor, which starts the backend and both
        /// self-hosts once per test run.
        /// </summary>
        public SessionTests()
        {
            TestServices.Start();
        }

        [Fact]
        public void GetToken_ReturnsTheTokenTheBackendIssued()
        {
            // With the held token cleared, the final equality check shows that GetToken stored
            // what it returned.
            SessionResources.Token = null;
            var log = new StringWriter();
            var standardOutput = Console.Out;
            // Console output is captured so the token can be searched for; finally restores it
            // even if GetToken throws.
            Console.SetOut(log);

            string token;
            try { token = new Routing().GetToken(); }
            finally { Console.SetOut(standardOutput); }

            Assert.False(string.IsNullOrEmpty(token));
            // The backend stand-in, in this process too, logs its own replies on lines that begin with the method.
            Assert.DoesNotContain(log.ToString().Split('\n'), line => !line.StartsWith("POST ") && line.Contains(token));
            Assert.Equal(token, SessionResources.Token);
            Assert.Equal("0000", new Routing().GetBalanceShaftAccount(new ProxyElbetix.Entities.BalanceShaftAccountRequest { numeroDeCuenta = "4000123412341234" }).RespuestaWsCCConsultaSaldoCuentaEje.Resultado);
        }

        [Fact]
        public void GetToken_OverHttp_AnswersTheHeldTokenAsJson()
        {
            string token = new Routing().GetToken();

            using (var client = new HttpClient())
            {
                // The endpoint returns the token serialized as a JSON string, hence the
                // surrounding quotes.
                Assert.Equal("\"" + token + "\"", client.GetStringAsync(TestServices.BaseAddress + "Routing.svc/GetToken").Result);
            }
        }
    }
}
