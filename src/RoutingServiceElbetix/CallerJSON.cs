/*
 * Requests a backend token through four HTTP stacks: HttpClient, WebClient, WebRequest and
 * RestSharp. The first three take the URL from TokenURL and the body from CredentialsJson. The
 * RestSharp variant builds both itself. They differ in how results and errors come back.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using RestSharp;
using ProxyElbetix.Entities;
using ProxyElbetix.Entities.Helpers;
using MqUtilsNET;

namespace RoutingServiceElbetix
{
    /// <summary>
    /// Helper for backend HTTP calls. Each method posts the service credentials to the token
    /// route by other means and returns the backend's reply.
    /// </summary>
    public class CallerJSON
    {
        /// <summary>
        /// Base URL plus the token path; for example, base X gives X/Token/TokenService/.
        /// </summary>
        private static string TokenURL
        {
            get { return ServiceResource.BaseURL + ServiceResource.getToken; }
        }

        /// <summary>
        /// Serialized fresh on each access into a JSON object with user and password members.
        /// </summary>
        private static string CredentialsJson
        {
            get { return JsonConvert.SerializeObject(SessionResources.Credentials); }
        }

        /// <summary>
        /// Writes the reply body into sReturn and adds the optional header only when sHeader is
        /// non-empty. Blocking on Result makes transport failures surface as AggregateException,
        /// while an HTTP error status still returns its body.
        /// </summary>
        public void GetPOSTResponse(ref string sReturn, string sHeader, string sHeaderValue)
        {
            using (var client = new HttpClient())
            {
                if (!String.IsNullOrEmpty(sHeader))
                {
                    client.DefaultRequestHeaders.Add(sHeader, sHeaderValue);
                }
                var content = new StringContent(CredentialsJson, Encoding.UTF8, "application/json");
                sReturn = client.PostAsync(TokenURL, content).Result.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// UploadString throws WebException on an error status instead of returning the body.
        /// </summary>
        public String GetResponseByWebClient()
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(TokenURL, CredentialsJson);
            }

        }

        /// <summary>
        /// The using block must write and close the request stream before GetResponse sends the
        /// request; an error status throws WebException.
        /// </summary>
        public String GetResponseByFactory()
        {
            String responseString = String.Empty;
            WebRequest request = WebRequest.Create(TokenURL);
            request.Method = "POST";
            request.ContentType = "application/json";
            using (var writer = new StreamWriter(request.GetRequestStream()))
            {
                writer.Write(CredentialsJson);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                responseString = reader.ReadToEnd();
            }

            return responseString;


        }
        /// <summary>
        /// Any exception is logged and swallowed, so callers get null on failure and must check
        /// both the response and its status.
        /// </summary>
        public IRestResponse GetResponseRESTSharp()
        {
            IRestResponse response = null;
            try
            {
                MqEventLog.LogError("On GetResponseRESTSharp");        

                var restClient = new RestClient(ServiceResource.BaseURL);
                var request = new RestRequest(Method.POST);
                request.Resource = "Token/TokenService/";
                request.RequestFormat = DataFormat.Json;
                request.AddBody(new TokenCredentials
                {
                    user = "service_user",
                    password = "<PASSWORD>"

                });

                MqEventLog.LogError("Before restClient.Execute");        

                response = restClient.Execute(request);
            }
            catch (Exception err)
            {
                MqEventLog.LogError(err.Message);
                MqEventLog.LogError(err.InnerException);
            }

            return response;
        }


    }
}
