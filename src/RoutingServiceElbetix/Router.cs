/*
 * WCF service exposing four GET operations, each of which fetches an access token through a
 * different CallerJSON call and returns it as a string. PerCall instance mode gives every request
 * a new Router and therefore a new CallerJSON. Each operation logs only whether a token came back,
 * not its value. On an exception it logs the message and rethrows it to the WCF pipeline.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using MqUtilsNET;

namespace RoutingServiceElbetix
{
    [ServiceContract]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public class Router
    {
        /// <summary>
        /// Because of PerCall mode this instance lives for one request only, so no state is shared
        /// between calls through it.
        /// </summary>
        CallerJSON _callerJson = new CallerJSON();

        [OperationContract]
        [WebGet(UriTemplate = "GetToken")]
        public string GetToken()
        {
            string strAccessToken = "";
            try
            {
                // The token is written back through the ref argument; both remaining arguments are
                // passed as empty strings.
                _callerJson.GetPOSTResponse(ref strAccessToken, string.Empty, string.Empty);
                MqEventLog.LogInformation(String.IsNullOrEmpty(strAccessToken) ? "No access token received." : "Access token received.");
            }
            catch (Exception ex)
            {
                MqEventLog.LogInformation(ex.Message);
                // A bare throw keeps the original stack trace while the message is already logged.
                throw;
            }
            return strAccessToken;
        }

        [OperationContract]
        [WebGet(UriTemplate = "GetTokenByFactory")]
        public string GetTokenByFactory()
        {
            string strAccessToken = "";
            try
            {
                strAccessToken = _callerJson.GetResponseByFactory();

                MqEventLog.LogInformation(String.IsNullOrEmpty(strAccessToken) ? "No access token received." : "Access token received.");

            }
            catch (Exception ex)
            {
                MqEventLog.LogInformation(ex.Message);
                throw;
            }
            return strAccessToken;

        }

        [OperationContract]
        [WebGet(UriTemplate = "GetTokenByWebClient")]
        public string GetTokenByWebClient()
        {
            string strAccessToken = "";

            try
            {
                strAccessToken = _callerJson.GetResponseByWebClient();
                MqEventLog.LogInformation(String.IsNullOrEmpty(strAccessToken) ? "No access token received." : "Access token received.");

            }
            catch (Exception ex)
            {
                MqEventLog.LogInformation(ex.Message);
                throw;
            }
            return strAccessToken;

        }


        /// <summary>
        /// Only this operation sets a JSON response format; the other three use the WebGet default,
        /// which is XML.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "GetTokenByRestSharp")]
        public string GetTokenByRestSharp()
        {
            string strAccessToken = "";

            try
            {
                // Only the Content of the response is returned; if the call returns null, reading
                // Content throws, and the catch logs and rethrows that exception.
                strAccessToken = _callerJson.GetResponseRESTSharp().Content;
                MqEventLog.LogInformation(String.IsNullOrEmpty(strAccessToken) ? "No access token received." : "Access token received.");
            }
            catch (Exception ex)
            {
                MqEventLog.LogInformation(ex.Message);
                throw;
            }
            return strAccessToken;

        }

    }
}
