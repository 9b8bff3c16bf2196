using System.Net.Http;
using ProxyElbetix.Entities.Helpers;
using Xunit;

namespace RoutingServiceElbetix.Tests
{
    public class SessionTests
    {
        public SessionTests()
        {
            TestServices.Start();
        }

        [Fact]
        public void GetToken_ReturnsTheTokenTheBackendIssued()
        {
            SessionResources.Token = null;

            string token = new Routing().GetToken();

            Assert.False(string.IsNullOrEmpty(token));
            Assert.Equal(token, SessionResources.Token);
            Assert.Equal("0000", new Routing().GetBalanceShaftAccount(new ProxyElbetix.Entities.BalanceShaftAccountRequest { numeroDeCuenta = "4000123412341234" }).RespuestaWsCCConsultaSaldoCuentaEje.Resultado);
        }

        [Fact]
        public void GetToken_OverHttp_AnswersTheHeldTokenAsJson()
        {
            string token = new Routing().GetToken();

            using (var client = new HttpClient())
            {
                Assert.Equal("\"" + token + "\"", client.GetStringAsync(TestServices.BaseAddress + "Routing.svc/GetToken").Result);
            }
        }
    }
}
