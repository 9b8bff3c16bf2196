/*
 * Fetches the UDI-to-peso rate from the backend using the session token held by the REST caller.
 * When the backend answers the retry code, it asks once more with a fresh token. Any other failure
 * is logged and gives 0.
 */
using System;
using MqUtilsNET;
using Newtonsoft.Json.Linq;
using ProxyElbetix.Entities.Helpers;

namespace RoutingServiceElbetix
{
    /// <summary>
    /// Asks the backend, with the session token, how many pesos one UDI is worth.
    /// </summary>
    public class UDIsConverter
    {
        private const string WS_RESULT_RETRY = "99";
        private const string WS_RESULT_OK = "0000";

        private readonly string _baseURL;
        private readonly RESTServiceCaller _callerJson = new RESTServiceCaller();

        public UDIsConverter(string baseURL)
        {
            _baseURL = baseURL;
        }

        /// <summary>
        /// The conversion rate, or 0 when the backend call fails or answers an error.
        /// </summary>
        public double GetUDIsConvRate()
        {
            try
            {
                JToken reply = AskRate(SessionStatus.Stored);
                // Code 99 means the token was refused, so the second call passes Expired and
                // ValidateSession fetches a new token first. Only one retry is made.
                if ((string)reply["Resultado"] == WS_RESULT_RETRY)
                {
                    reply = AskRate(SessionStatus.Expired);
                }
                if ((string)reply["Resultado"] == WS_RESULT_OK)
                {
                    // A missing or non-numeric ValorUDI throws on this cast, and the catch below
                    // turns that into 0 as well.
                    return (double)reply["ValorUDI"];
                }
                MqEventLog.LogInformation("UDIsConverter: " + reply["MensajeResultado"]);
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
            return 0;
        }

        private JToken AskRate(SessionStatus status)
        {
            _callerJson.ValidateSession(status);
            // The rate query carries no fields, so an empty object is sent as the body.
            string reply = _callerJson.GetPostResponse(_baseURL, ServiceResource.wsCCConsultaValorUDI, new object());
            return JObject.Parse(reply)["RespuestaWsCCConsultaValorUDI"];
        }
    }
}
