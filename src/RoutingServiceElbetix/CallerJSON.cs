using System;
using RestSharp;
using ProxyElbetix.Entities;
using ProxyElbetix.Entities.Helpers;
using MqUtilsNET;

namespace RoutingServiceElbetix
{
    /// <summary>
    /// Helper for backend HTTP calls. Only GetResponseRESTSharp sends anything.
    /// </summary>
    public class CallerJSON
    {
        public void GetPOSTResponse(ref string sReturn, string sHeader, string sHeaderValue)
        {
        }

        public String GetResponseByWebClient()
        {
            return "";

        }

        public String GetResponseByFactory()
        {
            String responseString = String.Empty;

            return responseString;


        }
        /// <summary>
        /// Posts the service credentials to the token route and returns the raw response. Returns
        /// null if an exception is thrown before or during Execute.
        /// </summary>
        public IRestResponse GetResponseRESTSharp()
        {
            IRestResponse response = null;
            try
            {
                MqEventLog.LogError($"On GetResponseRESTSharp");        

                // A new client is created on each call, based on the configured base address.
                var restClient = new RestClient(ServiceResource.BaseURL);
                var request = new RestRequest(Method.POST);
                // Relative resource. RestSharp joins it to the client's base address.
                request.Resource = "Token/TokenService/";
                request.RequestFormat = DataFormat.Json;
                request.AddBody(new TokenCredentials
                {
                    user = "service_user",
                    password = "<PASSWORD>"

                });

                MqEventLog.LogError($"Before restClient.Execute");        

                // RestSharp usually reports HTTP and transport errors on the response object
                // rather than throwing.
                response = restClient.Execute(request);
            }
            catch (Exception err)
            {
                // These messages are only logged. The caller sees a null response.
                MqEventLog.LogError(err.Message);
                MqEventLog.LogError(err.InnerException);
            }

            return response;
        }


    }
}
