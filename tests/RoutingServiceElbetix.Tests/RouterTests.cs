/*
 * Calls each token route of Router.svc with a GET request, unwraps the reply and checks the
 * status. It then puts the token into SessionResources.Token and makes a direct balance request
 * with RESTServiceCaller. A "0000" result proves that the backend accepts the token each route
 * returned.
 */
using System.Net.Http;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using ProxyElbetix.Entities;
using ProxyElbetix.Entities.Helpers;
using Xunit;

namespace RoutingServiceElbetix.Tests
{
    public class RouterTests
    {
        public RouterTests()
        {
            TestServices.Start();
        }

        /// <summary>
        /// Each route answers the backend's token reply, as XML or JSON text as its attribute says,
        /// with a token that the backend then accepts.
        /// </summary>
        [Theory]
        [InlineData("GetToken")]
        [InlineData("GetTokenByFactory")]
        [InlineData("GetTokenByWebClient")]
        [InlineData("GetTokenByRestSharp")]
        public void Route_ReturnsATokenTheBackendIssued(string route)
        {
            string text;
            using (var client = new HttpClient())
            {
                text = client.GetStringAsync(TestServices.BaseAddress + "Router.svc/" + route).Result;
            }
            // An XML reply wraps the JSON text in an element, so its Value is parsed. A JSON reply
            // is a string holding that JSON, so it is parsed twice.
            var reply = JObject.Parse(text.StartsWith("<") ? XElement.Parse(text).Value : (string)JToken.Parse(text));

            Assert.Equal(0, (int)reply["status"]);
            // The token is stored in the shared SessionResources so that the next call uses it.
            SessionResources.Token = (string)reply["token"];
            string balance = new RESTServiceCaller().GetPostResponse(ServiceResource.BaseURL, ServiceResource.wsCCConsultaSaldoCuentaEje, new BalanceShaftAccountRequest { numeroDeCuenta = "4000123412341234" });
            Assert.Contains("\"Resultado\":\"0000\"", balance);
        }
    }
}
