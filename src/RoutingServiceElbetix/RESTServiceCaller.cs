/*
 * Posts JSON bodies to a REST endpoint through RestSharp and keeps a session token in the shared
 * SessionResources. The generic two-type overload wraps the string overload and deserializes its
 * reply into R. The string overload builds the request, adds the stored token as a "token" header
 * when asked, and returns the body only on HTTP 200. ValidateSession decides whether a new token
 * is needed; if so, SetSessionToken posts the stored credentials without a token header and stores
 * the returned token. Failures are logged and turned into default values rather than thrown.
 */
using System;
using MqUtilsNET;
using Newtonsoft.Json;
using ProxyElbetix.Entities;
using ProxyElbetix.Entities.Helpers;
using RestSharp;
using System.Net;

namespace RoutingServiceElbetix
{
    public class RESTServiceCaller
    {
        public R GetPostResponse<T, R>(string BaseUrl, string resource, T bodyPost, bool sendToken = true)
        {
            // Returned unchanged when the post yields no text or deserialization throws, so
            // callers get default(R), which is null for reference types.
            R response = default(R);
            try
            {
                MqEventLog.LogInformation(String.Format("{0}.GetPostResponse<T,R> Posting to:\n{1}", nameof(RESTServiceCaller), BaseUrl + resource));

                string res = GetPostResponse(BaseUrl, resource, bodyPost, sendToken);

                // Empty text means a non-200 status or an exception inside the string overload, so
                // nothing is deserialized.
                if (!String.IsNullOrEmpty(res))
                {
                    response = JsonConvert.DeserializeObject<R>(res);
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex.Message);
                MqEventLog.LogError(ex.InnerException);
            }
            return response;
        }

        public string GetPostResponse<T>(string BaseUrl, string resource, T bodyPost, bool sendToken = true)
        {
            IRestResponse Response = null;
            // Stays empty unless the status is exactly 200, so any other status, even another 2xx
            // code such as 201, gives the caller an empty string.
            string output = string.Empty;
            try
            {
                MqEventLog.LogInformation(String.Format("{0}.GetPostResponse Posting to:\n{1}", nameof(RESTServiceCaller), BaseUrl + resource));

                var client = new RestClient(BaseUrl);
                var request = new RestRequest(Method.POST);
                // Token requests pass false here, because no token exists yet to send.
                if (sendToken == true)
                {
                    request.AddHeader("token", SessionResources.Token);
                }

                request.Resource = resource;
                request.RequestFormat = DataFormat.Json;
                request.AddBody(bodyPost);
                // A null bodyPost makes ToString() throw here; the catch below logs it and the
                // empty output is returned.
                MqEventLog.LogInformation(String.Format("{0}.GetPostResponse body:\n{1}", nameof(RESTServiceCaller), bodyPost.ToString()));

                Response = client.Execute(request);
                if (Response.StatusCode == HttpStatusCode.OK)
                {
                    output = Response.Content;
                    // When sendToken is false the reply is a token response, so its content is
                    // kept out of the log.
                    MqEventLog.LogInformation(String.Format("{0}.GetPostResponse Response OK:\n{1}", nameof(RESTServiceCaller), sendToken ? output : "(token reply not logged)"));
                }
                else
                {
                    MqEventLog.LogInformation(String.Format("{0}.GetPostResponse Response Not OK:\n{1}\nStatus: {2}\nError: {3}", nameof(RESTServiceCaller), Response.Content, Response.StatusCode.ToString(), Response.ErrorMessage));
                }

            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }

            return output;
        }

        public bool ValidateSession(SessionStatus status)
        {
            // Passed by ref to SetSessionToken, but its value is not read afterwards in this
            // method.
            ResponseToken responseToken = null;
            bool toReturn = false;
            try
            {
                MqEventLog.LogInformation(String.Format("{0}.ValidateSession Starting Status:\n{1}", nameof(RESTServiceCaller), status.ToString()));
                // An Expired status always fetches a new token, even if one is stored; any other
                // status reuses a stored non-null token without contacting the server.
                if (status == SessionStatus.Expired)
                {
                    toReturn = SetSessionToken(ref responseToken);
                }
                else if (SessionResources.Token != null)
                {
                    toReturn = true;
                }
                else
                {
                    toReturn = SetSessionToken(ref responseToken);
                }

            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex.Message);
                MqEventLog.LogError(ex.InnerException);
                toReturn = false;
            }
            MqEventLog.LogInformation(String.Format("{0}.ValidateSession Returning :\n{1}", nameof(RESTServiceCaller), toReturn.ToString()));
            return toReturn;
        }

        private bool SetSessionToken(ref ResponseToken response)
        {
            MqEventLog.LogInformation(String.Format("{0}.SetSessionToken Starting.", nameof(RESTServiceCaller)));
            response = GetPostResponse<TokenCredentials, ResponseToken>(ServiceResource.BaseURL, ServiceResource.getToken, SessionResources.Credentials, false);
            if (response != null)
            {
                MqEventLog.LogInformation(String.Format("{0}.SetSessionToken Response:\n{1}", nameof(RESTServiceCaller), response.ToString()));
                // Only status 0 counts as success; any other status leaves the stored token
                // unchanged and returns false.
                if (response.status == 0)
                {
                    SessionResources.Token = response.token;
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                MqEventLog.LogInformation(String.Format("{0}.SetSessionToken Response is null", nameof(RESTServiceCaller)));
                return false;
            }
        }
    }
}
