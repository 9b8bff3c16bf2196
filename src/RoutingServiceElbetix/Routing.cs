/*
 * Exposes a WCF JSON endpoint that forwards customer, account and card operations to an external
 * REST service through a RESTServiceCaller. Most operations follow one path: log the request,
 * check the stored session with ValidateSession, POST the request to ServiceResource.BaseURL under
 * a named resource, and, when the returned Resultado is "99", mark the session expired and POST
 * once more through RetryCall. The constructor reads a SimulationMode app setting, and when it is
 * on, some operations build fixed sample responses instead of calling out. Composite operations
 * chain steps: ordering a PIN first disables the current one, and card replacement first cancels
 * the card and requests a new one only if the cancellation succeeded. Customer lookup also maps
 * the external customer id to a local account through a trusted session, creating that account
 * when needed.
 */
using System;
using System.Web.Configuration;

using MqUtilsNET;
using MqCenCore;
using ProxyElbetix.Entities;
using ProxyElbetix.Entities.Helpers;



namespace RoutingServiceElbetix
{
    using System.ServiceModel;
    using System.ServiceModel.Activation;
    using System.ServiceModel.Web;
    using System.Collections.Generic;

    /// <summary>
    /// WCF creates a new Routing for every request (PerCall), so the constructor reads the
    /// simulation setting again each time and each request gets its own RESTServiceCaller. Nothing
    /// stored in instance fields carries over between requests. ASP.NET compatibility mode is
    /// allowed here but not required.
    /// </summary>
    [ServiceContract]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    /// <summary>
    /// Provides several elbetix  services 
    /// </summary>
    public class Routing
    {

        /// <summary>
        /// Only zero versus non-zero matters in practice. Every simulated branch tests Simulation
        /// == No_Simulation, so any positive configured value routes into the sample-data branches,
        /// even one with no named member such as 5.
        /// </summary>
        private enum SimulationMode
        {
            No_Simulation = 0,
            External_REST_Services_Simulated = 1
        }
        /// <summary>
        /// Keeps its default, No_Simulation (0), unless the constructor finds a setting above zero.
        /// </summary>
        private SimulationMode Simulation;

        /// <summary>
        /// Source type passed to CustomerManager.Create when ResolveVIZORCustomerAccount has to
        /// create a local customer for an external id.
        /// </summary>
        private const int SOURCE_TYPE_SUGAR_CRM_CUSTOMERS = 32;
        /// <summary>
        /// A Resultado equal to this string makes an operation call RetryCall, which refreshes the
        /// session and repeats the POST exactly once. The second response is returned as received,
        /// whatever its code.
        /// </summary>
        private const string WS_RESULT_RETRY = "99";        
        /// <summary>
        /// Success code placed in simulated responses. ReportLostCard compares against it
        /// numerically, so there "0", "00" and "0000" all count as a match.
        /// </summary>
        private const string WS_RESULT_NO_ERR = "0";
        /// <summary>
        /// Resultado given to locally built responses when request validation fails, before any
        /// remote call is made.
        /// </summary>
        private const string WS_RESULT_GENERAL_ERR = "1";
        /// <summary>
        /// Value placed in Valida by the simulated answer check.
        /// </summary>
        private const string WS_RESULT_YES = "S";
        /// <summary>
        /// Resultado of the simulated block-card failure that BlockCard produces on odd minutes.
        /// </summary>
        private const string WS_RESULT_SIMULATED_ERR = "0121";

        /// <summary>
        /// Key looked up in the web.config appSettings section by the constructor.
        /// </summary>
        private const string SETTING_SIMULATION_MODE = "SimulationMode";

        /// <summary>
        /// Every method of this instance uses this caller for session checks and POSTs. Because
        /// instances are created per call, it lives for a single request.
        /// </summary>
        private RESTServiceCaller _callerJson = new RESTServiceCaller();

        /// <summary>
        /// Class constructor
        /// </summary>
        public Routing()
        {
            try
            {
                // The raw setting is passed through MqCenUtils.IfNullL. Only a result above zero
                // changes Simulation, so 0 or a negative value keeps the default No_Simulation.
                int simulationMode = MqCenUtils.IfNullL(WebConfigurationManager.AppSettings[SETTING_SIMULATION_MODE]);
                if (simulationMode > 0)
                {
                    MqEventLog.LogInformation("Simulation Mode: " + simulationMode, MqEventLog.EventLogLevel.Info);
                    // The number is cast directly to the enum. For example, 1 gives
                    // External_REST_Services_Simulated, and 7 gives an unnamed value that still
                    // counts as simulated, because it differs from No_Simulation.
                    this.Simulation = (SimulationMode)simulationMode;
                }
            }
            catch (Exception ex)
            {
                // A failure here is logged and rethrown, so WCF cannot create the instance and the
                // request fails before any operation runs.
                MqEventLog.LogError(ex);
                throw;
            }
            
        }


        #region Session Managing
        /// <summary>
        /// Retrieves the current session Token
        /// </summary>
        /// <returns>Json String with .Token and .Status</returns>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, UriTemplate = "GetToken")]
        public string GetToken()
        {
            // Stays empty unless the stored session validates. The caller then receives "" as a
            // plain string rather than an exception.
            string token = "";
            try
            {
                // ValidateSession(Stored) must succeed before the token is read. The token is read
                // through the SessionResources type, not from this per-call instance.
                if (_callerJson.ValidateSession(SessionStatus.Stored)) { token = SessionResources.Token; }
                MqEventLog.LogInformation(string.IsNullOrEmpty(token) ? "No session token available." : "Session token retrieved.");
            }
            catch (Exception ex)
            {
                // Every operation in this class handles errors the same way: log the exception,
                // then rethrow it with "throw;", which keeps the original stack trace, so WCF
                // reports the fault to the client.
                MqEventLog.LogError(ex);
                throw;
            }
            return token;
        }
        #endregion

        #region Post Calls

        #region ConvertUDIs
        /// <summary>
        /// Divides the given amount by the rate returned by UDIsConverter. If the rate comes back
        /// as 0, the amount is returned unchanged.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ConvertUDIs")]
        /// <summary>
        /// Coverts UDIs to Pesos
        /// </summary>
        /// <param name="valueToConvert">Value to convert</param>
        /// <returns>Pesos Value, double</returns>
        public double ConvertUDIs(string valueToConvert)
        {
            MqEventLog.LogInformation("Value to Convert: " + valueToConvert, MqEventLog.EventLogLevel.Debug);
            decimal convValue = 0;
            // Parsing happens before the try block, so a value that is not an invariant-culture
            // decimal throws without this method's error log. The parse expects a dot as the
            // decimal separator, as in "1500.75", whatever the server's culture is.
            decimal originalValue = decimal.Parse(valueToConvert, System.Globalization.CultureInfo.InvariantCulture);

            // Uses a new converter for each call, pointed at the same base URL as the other remote
            // calls in this class.
            var converter = new UDIsConverter(ServiceResource.BaseURL);
            
            try
            {
                // Worked example: valueToConvert "1000" with a rate of 8 gives 1000 / 8 = 125,
                // which is returned as 125.0.
                double convRate = converter.GetUDIsConvRate();
                // A rate of 0 is handled as the converter's failure case. The division is skipped,
                // the input is returned as is, and the event is logged at Info level rather than
                // as an error.
                if (convRate != 0)
                {
                    convValue = originalValue / Convert.ToDecimal(convRate);
                    MqEventLog.LogInformation("Convert Rate: " + convRate.ToString(), MqEventLog.EventLogLevel.Debug);
                }
                else
                {
                    convValue = originalValue;
                    MqEventLog.LogInformation("Error: Could not convert UDIs. The Web Service failed.", MqEventLog.EventLogLevel.Info);
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }
            // The decimal result is converted back to double for the JSON reply, so fractional
            // digits beyond double precision may be rounded.
            return Convert.ToDouble(convValue);
        }
        #endregion

        #region AuthPhaseOne
        /// <summary>
        /// Runs the first authentication step. The response comes from one of four paths: the
        /// remote call, its single retry, a simulated success, or a local validation error.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "AuthPhaseOne")]
        /// <summary>
        /// 1.2.1 (FISA) Service
        /// </summary>
        /// <param name="data">AuthPhaseOneRequest</param>
        /// <returns>AuthPhaseOne</returns>
        public AuthPhaseOne AuthPhaseOne(AuthPhaseOneRequest data)
        {
            AuthPhaseOne response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);
                // Validation runs before the simulation check, so an invalid request gets a
                // general error even in simulation mode.
                ValidationResult validationResult = data.ValidateRequest();
                if (validationResult.IsOk)
                {
                    if (Simulation == SimulationMode.No_Simulation)
                    {
                        // No POST is made when the stored session does not validate.
                        if (_callerJson.ValidateSession(SessionStatus.Stored))
                        {
                            response = this._callerJson.GetPostResponse<AuthPhaseOneRequest, AuthPhaseOne>(ServiceResource.BaseURL, ServiceResource.wsCCAutenticacionFaseUno, data);

                            // The result code is read from the nested
                            // RespuestaWsCCAutenticacionFaseUno object. A "99" sends the same
                            // request again through RetryCall.
                            if (response.RespuestaWsCCAutenticacionFaseUno.Resultado == WS_RESULT_RETRY)
                            {
                                response = this.RetryCall<AuthPhaseOneRequest, AuthPhaseOne>(data, ServiceResource.wsCCAutenticacionFaseUno);
                            }
                        }
                    }
                    else
                    {
                        // The simulated success uses the sample customer's external id as both
                        // IdCliente and IdProspecto, with result "0" and an empty message.
                        response = new AuthPhaseOne
                        {
                            RespuestaWsCCAutenticacionFaseUno = new RespuestaWsCCAutenticacionFaseUno
                            {
                                IdCliente = SampleCustomer.ExternalID,
                                IdProspecto = SampleCustomer.ExternalID,
                                Resultado = WS_RESULT_NO_ERR,
                                MensajeResultado = ""
                            }
                        };
                    }
                }
                else
                {
                    // The messages collected by ValidateRequest are passed back in
                    // MensajeResultado, with result "1".
                    response = new AuthPhaseOne
                    {
                        RespuestaWsCCAutenticacionFaseUno = new RespuestaWsCCAutenticacionFaseUno
                        {
                            Resultado = WS_RESULT_GENERAL_ERR,
                            MensajeResultado = validationResult.Messages
                        }
                    };
                }

                MqEventLog.LogInformation("Routing.AuthPhaseOne Response:\n" + response.ToString(), MqEventLog.EventLogLevel.Debug);

            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }
            return response;
        }
        #endregion

        #region GetAuthQuestions
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "GetAuthQuestions")]
        /// <summary>
        /// 1.2.2 Service (FISA)
        /// </summary>
        /// <param name="data">AuthQuestionsRequest</param>
        /// <returns>AuthQuestionsResponse</returns>
        public AuthQuestionsResponse GetAuthQuestions(AuthQuestionsRequest data)
        {
            AuthQuestionsResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                // Unlike AuthPhaseOne, this operation has no validation step and no simulation
                // branch. The request goes straight to the remote service whenever the session
                // validates.
                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<AuthQuestionsRequest, AuthQuestionsResponse>(ServiceResource.BaseURL, ServiceResource.wsCCObtenerPreguntasAutenticacion, data);
                    if (response.RespuestaWsCCObtenerPreguntasAutenticacion.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<AuthQuestionsRequest, AuthQuestionsResponse>(data, ServiceResource.wsCCObtenerPreguntasAutenticacion);
                    }
                }

                MqEventLog.LogInformation("Routing.GetAuthQuestions Response:\n" + response.ToString(), MqEventLog.EventLogLevel.Debug);
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }
            return response;
        }
        #endregion

        #region GetCustomerInfo
        /// <summary>
        /// Fetches a customer by external id, then links it to a local account. This is the only
        /// operation that touches the local customer store.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "GetCustomerInfo")]
        /// <summary>
        /// 1.2.2.1 (FISA) Service
        /// </summary>
        /// <param name="data">GetCustomerInfoRequest</param>
        /// <returns>CustomerInfoResponse</returns>
        public CustomerInfoResponse GetCustomerInfo(GetCustomerInfoRequest data)
        {
            CustomerInfoResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                // A null or empty idCliente skips both the remote call and account resolution. The
                // reply then holds a newly constructed inner object with no fields assigned.
                if (!string.IsNullOrEmpty(data.idCliente))
                {
                    if (Simulation == SimulationMode.No_Simulation)
                    {
                        if (_callerJson.ValidateSession(SessionStatus.Stored))
                        {
                            response = this._callerJson.GetPostResponse<GetCustomerInfoRequest, CustomerInfoResponse>(ServiceResource.BaseURL, ServiceResource.wsCCObtieneInformacionCliente, data);
                            if (response.RespuestaWsCCObtieneInformacionCliente.Resultado == WS_RESULT_RETRY)
                            {
                                response = this.RetryCall<GetCustomerInfoRequest, CustomerInfoResponse>(data, ServiceResource.wsCCObtieneInformacionCliente);
                            }
                        }
                    }
                    else
                    {
                        // The simulated customer is built field by field from SampleCustomer:
                        // names, birthdate, state, postal code, street, exterior number and
                        // municipality.
                        response = new CustomerInfoResponse();
                        RespuestaWsCCObtieneInformacionCliente respuestaWsCCObtieneInformacionCliente = new RespuestaWsCCObtieneInformacionCliente();
                        respuestaWsCCObtieneInformacionCliente.FechaNacimiento = SampleCustomer.Birthdate;
                        respuestaWsCCObtieneInformacionCliente.Estado = SampleCustomer.StateOrProvince;
                        respuestaWsCCObtieneInformacionCliente.CodigoPostal = SampleCustomer.PostalCode;
                        respuestaWsCCObtieneInformacionCliente.Calle = SampleCustomer.AddressStreet;
                        respuestaWsCCObtieneInformacionCliente.NumeroExterior = SampleCustomer.AddressNumber;
                        respuestaWsCCObtieneInformacionCliente.Municipio = SampleCustomer.City;
                        respuestaWsCCObtieneInformacionCliente.Nombre = SampleCustomer.FirstName;
                        respuestaWsCCObtieneInformacionCliente.ApellidoPaterno = SampleCustomer.LastName;
                        respuestaWsCCObtieneInformacionCliente.ApellidoMaterno = SampleCustomer.SecondLastName;

                        response.RespuestaWsCCObtieneInformacionCliente = respuestaWsCCObtieneInformacionCliente;
                    }
                    
                    // Runs for both real and simulated data, and only after the customer info
                    // exists, because a new local customer is created from this info. On success
                    // it writes the local id into customerInfo.ID.
                    ResolveVIZORCustomerAccount(data.idCliente, response.RespuestaWsCCObtieneInformacionCliente);
                }
                else
                {
                    response = new CustomerInfoResponse();
                    RespuestaWsCCObtieneInformacionCliente respuestaWsCCObtieneInformacionCliente = new RespuestaWsCCObtieneInformacionCliente();
                    response.RespuestaWsCCObtieneInformacionCliente = respuestaWsCCObtieneInformacionCliente;
                }

                // Only the inner customer object is logged, not the outer wrapper.
                MqEventLog.LogInformation("Routing.GetCustomerInfo, Response:\n" + response.RespuestaWsCCObtieneInformacionCliente.ToString(), MqEventLog.EventLogLevel.Debug);
            }
            catch (Exception e)
            {
                MqEventLog.LogError(e);
                throw;
            }
            return response;
        }

        /// <summary>
        /// Maps the external customer id to a local customer id through a CustomerManager on a
        /// trusted session, and stores the id as a string in customerInfo.ID. Exceptions are logged
        /// and not rethrown, so a failure here leaves ID untouched while GetCustomerInfo still
        /// returns the rest of the data.
        /// </summary>
        private void ResolveVIZORCustomerAccount(string externalCustomerID, RespuestaWsCCObtieneInformacionCliente customerInfo)
        {
            try
            {
                MqEventLog.LogInformation("Resolving customer:" + externalCustomerID, MqEventLog.EventLogLevel.Debug);
                MqCensusSessionCore sessionCore = new MqCensusSessionCore();
                // The user and the session file both come from the service logon info file, and
                // both are needed to open the trusted session.
                VNLogonInfoFile logonInfo = new VNLogonInfoFile(VNLogonInfoFile.GetServiceLogonInfoFile());
                // If the trusted session cannot be opened, the method returns without changing
                // customerInfo.
                if (sessionCore.OpenTrustedSession(logonInfo.User, logonInfo.CenSessionFile, "<trusted-session-password>"))
                {
                    CustomerManager customerManager = new CustomerManager(sessionCore);
                    int customerID = customerManager.GetIDFromExternalID(externalCustomerID);
                    // Only the exact value -5555 triggers creation. Any other returned value is
                    // written to ID as is.
                    if (customerID == -5555)
                    {
                        // Create receives the external id, the whole customerInfo and source type
                        // 32. Its return value replaces customerID.
                        customerID = customerManager.Create(externalCustomerID, customerInfo, SOURCE_TYPE_SUGAR_CRM_CUSTOMERS);
                    }                    
                    // Stored as text, so for example 1042 becomes "1042".
                    customerInfo.ID = customerID.ToString();
                }
            }
            catch (Exception e)
            {
                // This is the only catch in the class that does not rethrow, so account-resolution
                // errors never reach the client.
                MqEventLog.LogError(e);
            }
        }
        #endregion

        #region ValidateCustomerAnswer
        /// <summary>
        /// Checks the customer's answer to a secret question. It succeeds locally in simulation and
        /// is rejected locally when the answer is empty.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ValidateCustomerAnswer")]
        /// <summary>
        /// 1.2.2.2 (FISA) Service
        /// </summary>
        /// <param name="data">ValidateAnswerRequest</param>
        /// <returns>ValidateAnswerResponse</returns>
        public ValidateAnswerResponse ValidateCustomerAnswer(ValidateAnswerRequest data)
        {
            ValidateAnswerResponse response = null;
            try
            {
                // An empty answer is rejected without contacting the service. The reply carries
                // code "1111", a Spanish required-field message and Valida "X".
                if (!string.IsNullOrEmpty(data.respuesta))
                {
                    // The request is logged only once it has passed the empty-answer check.
                    MqEventLog.LogInformation(data.ToString(), MqEventLog.EventLogLevel.Debug);
                    if (Simulation == SimulationMode.No_Simulation)
                    {
                        if (_callerJson.ValidateSession(SessionStatus.Stored))
                        {
                            response = this._callerJson.GetPostResponse<ValidateAnswerRequest, ValidateAnswerResponse>(ServiceResource.BaseURL, ServiceResource.wsCCValidaRespuestaPreguntaSecreta, data);
                            if (response.RespuestaWsCCValidaRespuestaPreguntaSecreta.Resultado == WS_RESULT_RETRY)
                            {
                                response = this.RetryCall<ValidateAnswerRequest, ValidateAnswerResponse>(data, ServiceResource.wsCCValidaRespuestaPreguntaSecreta);
                            }
                        }
                    }
                    else
                    {
                        // In simulation, every non-empty answer is accepted with result "0" and
                        // Valida "S".
                        response = new ValidateAnswerResponse
                        {
                            RespuestaWsCCValidaRespuestaPreguntaSecreta  = new RespuestaWsCCValidaRespuestaPreguntaSecreta
                            {
                                Resultado = WS_RESULT_NO_ERR,
                                Valida = WS_RESULT_YES 
                            }
                        };
                    }
                }
                else
                {
                    response = new ValidateAnswerResponse
                    {
                        RespuestaWsCCValidaRespuestaPreguntaSecreta = new RespuestaWsCCValidaRespuestaPreguntaSecreta
                        {
                            Resultado = "1111",
                            MensajeResultado = "El campo respuesta es requerido.",
                            Valida = "X"
                        }
                    };
                }

                // The response is logged without an explicit level, unlike the Debug-level logs
                // used in most other operations.
                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception e)
            {
                MqEventLog.LogError(e);
                throw;
            }
            return response;
        }
        #endregion

        #region GetGeneralCustomerInfo
        /// <summary>
        /// Fetches general customer data and then adjusts two fields locally before returning it.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "GetGeneralCustomerInfo")]
        /// <summary>
        /// 4 (FISA) Service
        /// </summary>
        /// <param name="data">GetGeneralCustomerInfoRequest</param>
        /// <returns>GeneralInfoResponse</returns>
        public GeneralInfoResponse GetGeneralCustomerInfo(GetGeneralCustomerInfoRequest data)
        {
            GeneralInfoResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<GetGeneralCustomerInfoRequest, GeneralInfoResponse>(ServiceResource.BaseURL, ServiceResource.wsCCInformacionCliente, data);
                    if (response.RespuestaWsCCInformacionCliente.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<GetGeneralCustomerInfoRequest, GeneralInfoResponse>(data, ServiceResource.wsCCInformacionCliente);
                    }
                    // After the call or its retry, Nombre is replaced with GetFullName() and
                    // EstatusCliente is set to "Activo". This happens whatever Resultado the
                    // service returned.
                    response.RespuestaWsCCInformacionCliente.Nombre = response.RespuestaWsCCInformacionCliente.GetFullName();
                    response.RespuestaWsCCInformacionCliente.EstatusCliente = "Activo";
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception e)
            {
                MqEventLog.LogError(e);
                throw;
            }


            return response;
        }
        #endregion

        #region GetBalanceShaftAccount
        /// <summary>
        /// The public route is ConsultaSaldoCuentaEje, not the method name, so clients address it
        /// by that Spanish path.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ConsultaSaldoCuentaEje")]
        /// <summary>
        /// 1.2.3 (FISA) Service (CORE: 1190)
        /// </summary>
        /// <param name="data">BalanceShaftAccountRequest</param>
        /// <returns>AccountBalanceResponse</returns>
        public AccountBalanceResponse GetBalanceShaftAccount(BalanceShaftAccountRequest data)
        {
            AccountBalanceResponse response = null;
            try
            {
                // Logs the route name and the request without an explicit level, rather than one
                // Debug entry.
                MqEventLog.LogInformation("ConsultaSaldoCuentaEje");
                MqEventLog.LogInformation(data.ToString());

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<BalanceShaftAccountRequest, AccountBalanceResponse>(ServiceResource.BaseURL, ServiceResource.wsCCConsultaSaldoCuentaEje, data);
                    if (response.RespuestaWsCCConsultaSaldoCuentaEje.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<BalanceShaftAccountRequest, AccountBalanceResponse>(data, ServiceResource.wsCCConsultaSaldoCuentaEje);
                    }
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }
        #endregion

        #region GetInfoProducts
        /// <summary>
        /// Route ObtieneInformacionProductosCliente. This is the only product lookup, and it has a
        /// simulated branch.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ObtieneInformacionProductosCliente")]
        /// <summary>
        /// 4 (FISA) Service
        /// </summary>
        /// <param name="data">CustomerInfoProductsRequest</param>
        /// <returns>CustomerInfoProductsResponse</returns>
        public CustomerInfoProductsResponse GetInfoProducts(CustomerInfoProductsRequest data)
        {
            CustomerInfoProductsResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                if (Simulation == SimulationMode.No_Simulation)
                {
                    if (_callerJson.ValidateSession(SessionStatus.Stored))
                    {
                        response = this._callerJson.GetPostResponse<CustomerInfoProductsRequest, CustomerInfoProductsResponse>(ServiceResource.BaseURL, ServiceResource.WsCCObtieneInformacionProductosCliente, data);
                        if (response.RespuestaWsCCObtieneInformacionProductosCliente.Resultado == WS_RESULT_RETRY)
                        {
                            // On the retry path, the first response is logged before it is
                            // discarded and replaced by the retried one.
                            MqEventLog.LogInformation("Routing.GetInfoProducts Retrying:\n" + response.ToString(), MqEventLog.EventLogLevel.Debug);
                            response = this.RetryCall<CustomerInfoProductsRequest, CustomerInfoProductsResponse>(data, ServiceResource.WsCCObtieneInformacionProductosCliente);
                        }
                    }
                }
                else
                {
                    // Simulation returns two entries for the sample customer. The first comes from
                    // the ProductosCollection(true) constructor with only IdCliente set. The
                    // second also carries product id "136" and a card description.
                    response = new CustomerInfoProductsResponse();
                    RespuestaWsCCObtieneInformacionProductosCliente responseProducts = new RespuestaWsCCObtieneInformacionProductosCliente();

                    // The list is created here because the entries are added to it next; Productos
                    // starts out with an empty collection.
                    responseProducts.Productos = new Productos()
                    {
                         ProductosCollection = new List<ProductosCollection>()
                    };

                    ProductosCollection collection = new ProductosCollection(true);

                    collection.IdCliente = SampleCustomer.ExternalID;

                    responseProducts.Productos.ProductosCollection.Add(collection);

                    // The variable is reused for a second, separate instance. The first instance
                    // is already in the list and is not changed.
                    collection = new ProductosCollection(true);

                    collection.IdCliente = SampleCustomer.ExternalID;
                    collection.IdProducto = "136";
                    collection.DescripcionProducto = "Tarjeta Basica";

                    responseProducts.Productos.ProductosCollection.Add(collection);

                    response.RespuestaWsCCObtieneInformacionProductosCliente = responseProducts;
                }

                MqEventLog.LogInformation("Routing.GetInfoProducts Response:\n" + response.ToString(), MqEventLog.EventLogLevel.Debug);
            }
            catch (Exception e)
            {
                MqEventLog.LogError(e);
                throw;
            }
            return response;
        }
        #endregion

        #region GetAccountInfo
        /// <summary>
        /// Route ConsultaInformacionCuentaEje. Returns typed account info, which is post-processed
        /// only when the service reports success.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ConsultaInformacionCuentaEje")]
        /// <summary>
        /// 3.1 (FISA) 
        /// </summary>
        /// <param name="data">Account Info Request</param>
        /// <returns>Account Info Response</returns>
        public AccountInfoResponse GetAccountInfo(AccountInfoRequest data)
        {
            AccountInfoResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<AccountInfoRequest, AccountInfoResponse>(ServiceResource.BaseURL, ServiceResource.wsCCConsultaInformacionCuentaEje, data);
                    if (response.RespuestaWsCCConsultaInformacionCuentaEje.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<AccountInfoRequest, AccountInfoResponse>(data, ServiceResource.wsCCConsultaInformacionCuentaEje);
                    }
                }


                // A null response means the stored session did not validate. In that case it is
                // returned without logging.
                if (response != null)
                {
                    // Numeric comparison with 0, so "0", "00" and "0000" all trigger
                    // PrepareResponse, and a null Resultado also converts to 0. A non-numeric
                    // Resultado makes Convert.ToInt32 throw, and that exception is logged and
                    // rethrown.
                    if (Convert.ToInt32(response.RespuestaWsCCConsultaInformacionCuentaEje.Resultado) == Convert.ToInt32("0000"))
                    {
                        // PrepareResponse runs only on success, so error responses reach the
                        // client exactly as the service sent them.
                        response.RespuestaWsCCConsultaInformacionCuentaEje.PrepareResponse();
                    }

                    MqEventLog.LogInformation(response.ToString());
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }

        /// <summary>
        /// String variant of GetAccountInfo on its own route. It shares the request type and remote
        /// resource but returns text instead of a typed object.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ConsultaInformacionCuentaEjeString")]
        /// <summary>
        /// 3.1 (FISA) 
        /// </summary>
        /// <param name="data">Account Info Request</param>
        /// <returns>Account Info Response(string)</returns>
        public string GetAccountInfoString(AccountInfoRequest data)
        {
            // Starts as string.Empty, which is what the caller receives when the session does not
            // validate.
            string response = string.Empty;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    // GetPostResponse with one type argument returns the response as a string.
                    // There is no "99" retry and no PrepareResponse on this path.
                    response = this._callerJson.GetPostResponse<AccountInfoRequest>(ServiceResource.BaseURL, ServiceResource.wsCCConsultaInformacionCuentaEje, data);
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }
        #endregion

        #region GetTransactions
        /// <summary>
        /// Route ConsultaTransacciones. The request is validated and prepared before posting, and
        /// the transaction list is normalised afterwards.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ConsultaTransacciones")]
        /// <summary>
        /// 3.2 (FISA) 
        /// </summary>
        /// <param name="data">Transactions Request</param>
        /// <returns>Transactions Response</returns>
        public TransactionsResponse GetTransactions(TransacctionsRequest data)
        {
            TransactionsResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                // PrepareRequest changes data in place, so it must run after validation and before
                // the POST. A retry sends the same, already prepared object.
                if (data.ValidateRequest().IsOk)
                {
                    data.PrepareRequest();
                    if (_callerJson.ValidateSession(SessionStatus.Stored))
                    {
                        response = this._callerJson.GetPostResponse<TransacctionsRequest, TransactionsResponse>(ServiceResource.BaseURL, ServiceResource.wsCCConsultaTransacciones, data);
                        if (response.RespuestaWsCCConsultaTransacciones.Resultado == WS_RESULT_RETRY)
                        {
                            response = this.RetryCall<TransacctionsRequest, TransactionsResponse>(data, ServiceResource.wsCCConsultaTransacciones);
                        }
                        // A missing Transacciones is replaced by an object whose collection is
                        // null. This gives the PrepareResponse call below an object to run on.
                        if (response.RespuestaWsCCConsultaTransacciones.Transacciones == null)
                            response.RespuestaWsCCConsultaTransacciones.Transacciones = new Transacciones { TransaccionesCollection = null };

                    }
                    // A null response means the session did not validate. It is returned as null
                    // without logging.
                    if (response != null)
                    {
                        // Same numeric success test as GetAccountInfo: any Resultado that converts
                        // to 0 causes the transactions to be post-processed.
                        if (Convert.ToInt32(response.RespuestaWsCCConsultaTransacciones.Resultado) == Convert.ToInt32("0000"))
                        {
                            response.RespuestaWsCCConsultaTransacciones.Transacciones.PrepareResponse();
                        }

                        MqEventLog.LogInformation(response.ToString());
                    }
                }
                else
                {
                    // ValidateRequest is called a second time here just to get its messages. The
                    // error reply carries an empty, non-null transaction list.
                    response = new TransactionsResponse
                    {
                        RespuestaWsCCConsultaTransacciones = new RespuestaWsCCConsultaTransacciones
                        {
                            Resultado = WS_RESULT_GENERAL_ERR,
                            MensajeResultado = data.ValidateRequest().Messages,
                            Transacciones = new Transacciones
                            {
                                TransaccionesCollection = new List<TransaccionesCollection>()
                            }
                        }
                    };
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }
        #endregion

        #region ActivateCard
        /// <summary>
        /// Route ActivacionTarjeta. A straight pass-through with the usual session check and single
        /// retry.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ActivacionTarjeta")]
        /// <summary>
        /// 1.4.1 (FISA) 
        /// </summary>
        /// <param name="data">Activation Card Request</param>
        /// <returns>Activation Card Response</returns>
        public ActivationCardResponse ActivateCard(ActivationCardRequest data)
        {
            ActivationCardResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<ActivationCardRequest, ActivationCardResponse>(ServiceResource.BaseURL, ServiceResource.wsCCActivacionTarjeta, data);
                    if (response.RespuestaWsCCActivacionTarjeta.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<ActivationCardRequest, ActivationCardResponse>(data, ServiceResource.wsCCActivacionTarjeta);
                    }
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }
        #endregion

        #region GetReasonsBlockUnblockCard
        /// <summary>
        /// Route MotivoBloqueoDesbloqueoTarjeta. Returns the list of block/unblock reasons from the
        /// remote service.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "MotivoBloqueoDesbloqueoTarjeta")]
        /// <summary>
        /// 1.5.1 (FISA) 
        /// </summary>
        /// <param name="data">Reasons Block/UnBlock Card Request</param>
        /// <returns>Reasons Block/UnBlock Card Response</returns>
        public ReasonBlockUnBlockResponse GetReasonsBlockUnblockCard(ReasonBlockUnBlockRequest data)
        {
            ReasonBlockUnBlockResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<ReasonBlockUnBlockRequest, ReasonBlockUnBlockResponse>(ServiceResource.BaseURL, ServiceResource.wsCCMotivoBloqueoDesbloqueoTarjeta, data);
                    if (response.RespuestaWsCCMotivoBloqueoDesbloqueoTarjeta.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<ReasonBlockUnBlockRequest, ReasonBlockUnBlockResponse>(data, ServiceResource.wsCCMotivoBloqueoDesbloqueoTarjeta);
                    }
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }
        #endregion

        #region BlockCard
        /// <summary>
        /// Route BloqueoTarjeta. Normalises the reason id before posting, and supports simulation.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "BloqueoTarjeta")]
        /// <summary>
        /// 1.6.1 (FISA) 
        /// </summary>
        /// <param name="data">Block Card Request</param>
        /// <returns>Block Card Response</returns>
        public BlockCardResponse BlockCard(BlockCardRequest data)
        {
            BlockCardResponse response = null;
            try
            {
                // A missing reason id is rejected locally with code "1" and a Spanish prompt to
                // pick a reason from the list. The request itself is not logged in that case.
                if (!string.IsNullOrEmpty(data.idMotivoBloqueoDesbloqueoTarjeta))
                {
                    // A single-character reason id is left-padded with a zero, so "3" becomes
                    // "03". Ids of two or more characters pass through unchanged.
                    if (data.idMotivoBloqueoDesbloqueoTarjeta.Length == 1)
                    {
                        data.idMotivoBloqueoDesbloqueoTarjeta = data.idMotivoBloqueoDesbloqueoTarjeta.PadLeft(2, '0');
                    }

                    MqEventLog.LogInformation("Routing.BloqueoTarjeta: " + data.ToString());

                    if (Simulation == SimulationMode.No_Simulation)
                    {
                        if (_callerJson.ValidateSession(SessionStatus.Stored))
                        {
                            response = this._callerJson.GetPostResponse<BlockCardRequest, BlockCardResponse>(ServiceResource.BaseURL, ServiceResource.wsCCBloqueoTarjeta, data);
                            if (response.RespuestaWsCCBloqueoTarjeta.Resultado == WS_RESULT_RETRY)
                            {
                                response = this.RetryCall<BlockCardRequest, BlockCardResponse>(data, ServiceResource.wsCCBloqueoTarjeta);
                            }
                        }
                    }
                    else
                    {
                        // Simulation alternates by wall-clock minute. At 10:37 the minute 37 is
                        // odd, so the reply is error "0121" with an already-blocked message. At
                        // 10:38 it is success "0".
                        bool simulateError = DateTime.Now.Minute % 2 == 1;
                        response = new BlockCardResponse();
                        response.RespuestaWsCCBloqueoTarjeta = new RespuestaWsCCBloqueoTarjeta();
                        if (simulateError)
                        {                            
                            response.RespuestaWsCCBloqueoTarjeta.Resultado = WS_RESULT_SIMULATED_ERR;
                            response.RespuestaWsCCBloqueoTarjeta.MensajeResultado = "Card is already blocked.";
                        }
                        else
                        {
                            response.RespuestaWsCCBloqueoTarjeta.Resultado = WS_RESULT_NO_ERR;
                            response.RespuestaWsCCBloqueoTarjeta.MensajeResultado = "Card is now blocked.";
                        }
                    }                   
                }
                else
                {
                    response = new BlockCardResponse
                    {
                        RespuestaWsCCBloqueoTarjeta = new RespuestaWsCCBloqueoTarjeta
                        {
                            Resultado = WS_RESULT_GENERAL_ERR,
                            MensajeResultado = "Por favor, seleccione un Motivo de la lista."
                        }
                    };
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }
        #endregion

        #region UnblockCard
        /// <summary>
        /// Route DesBloqueoTarjeta. Uses the same reason check and padding as BlockCard.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "DesBloqueoTarjeta")]
        /// <summary>
        /// 1.7.1 (FISA)
        /// </summary>
        /// <param name="data">UnBlock Card Request</param>
        /// <returns>UnBlock Card Response</returns>
        public UnBlockCardResponse UnblockCard(UnBlockCardRequest data)
        {
            UnBlockCardResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);
                // Unlike BlockCard, there is no simulation branch: a request with a reason goes to
                // the remote service whenever the session validates.
                if (!string.IsNullOrEmpty(data.idMotivoBloqueoDesbloqueoTarjeta))
                {
                    if (data.idMotivoBloqueoDesbloqueoTarjeta.Length == 1)
                    {
                        data.idMotivoBloqueoDesbloqueoTarjeta = data.idMotivoBloqueoDesbloqueoTarjeta.PadLeft(2, '0');
                    }
                    if (_callerJson.ValidateSession(SessionStatus.Stored))
                    {
                        response = this._callerJson.GetPostResponse<UnBlockCardRequest, UnBlockCardResponse>(ServiceResource.BaseURL, ServiceResource.wsCCDesbloqueoTarjeta, data);
                        if (response.RespuestaWsCCDesbloqueoTarjeta.Resultado == WS_RESULT_RETRY)
                        {
                            response = this.RetryCall<UnBlockCardRequest, UnBlockCardResponse>(data, ServiceResource.wsCCDesbloqueoTarjeta);
                        }
                    }
                }
                else
                {
                    response = new UnBlockCardResponse
                    {
                        RespuestaWsCCDesbloqueoTarjeta = new RespuestaWsCCDesbloqueoTarjeta
                        {
                            Resultado = WS_RESULT_GENERAL_ERR,
                            MensajeResultado = "Por favor, seleccione un Motivo de la lista."
                        }
                    };
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }
            return response;
        }
        #endregion

        #region GetPINShipment
        /// <summary>
        /// Route ConsultaEnvioNIP. Queries PIN shipment tracking.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ConsultaEnvioNIP")]
        /// <summary>
        /// 1.8.2 PIN Shipment Query (FISA)
        /// </summary>
        /// <param name="data">CheckPINShipmentRequest</param>
        /// <returns>CheckPINShipmentResponse</returns>
        public CheckPINShipmentResponse GetPINShipment(CheckPINShipmentRequest data)
        {
            CheckPINShipmentResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<CheckPINShipmentRequest, CheckPINShipmentResponse>(ServiceResource.BaseURL, ServiceResource.wsCCConsultaTrackingEnvioPIN, data);
                    if (response.RespuestaWsCCConsultaTrackingEnvioPIN.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<CheckPINShipmentRequest, CheckPINShipmentResponse>(data, ServiceResource.wsCCConsultaTrackingEnvioPIN);
                    }
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }
        #endregion

        #region GetCardShipment
        /// <summary>
        /// Route ConsultaEnvioTarjeta. Reuses CheckPINShipmentRequest as the request type, but
        /// posts to the card-tracking resource and reads a CheckCardShipmentResponse.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ConsultaEnvioTarjeta")]
        /// <summary>
        /// 1.9.2 Card Shipment Query (FISA)
        /// </summary>
        /// <param name="data">CheckPINShipmentRequest</param>
        /// <returns>CheckCardShipmentResponse</returns>
        public CheckCardShipmentResponse GetCardShipment(CheckPINShipmentRequest data)
        {
            CheckCardShipmentResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<CheckPINShipmentRequest, CheckCardShipmentResponse>(ServiceResource.BaseURL, ServiceResource.wsCCConsultaTrackingEnvioTarjeta, data);
                    if (response.RespuestaWsCCConsultaTrackingEnvioTarjeta.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<CheckPINShipmentRequest, CheckCardShipmentResponse>(data, ServiceResource.wsCCConsultaTrackingEnvioTarjeta);
                    }
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }
        #endregion

        #region GetReasonsCancellationCard
        /// <summary>
        /// Route MotivoCancelacionTarjeta. Returns the cancellation reasons from the remote
        /// service.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "MotivoCancelacionTarjeta")]
        /// <summary>
        /// 1.10.1 (FISA)
        /// </summary>
        /// <param name="data">ReasonCancellationRequest</param>
        /// <returns>ReasonCancellationResponse</returns>
        public ReasonCancellationResponse GetReasonsCancellationCard(ReasonCancellationRequest data)
        {
            ReasonCancellationResponse response = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<ReasonCancellationRequest, ReasonCancellationResponse>(ServiceResource.BaseURL, ServiceResource.wsCCMotivoCancelacionTarjeta, data);
                    if (response.RespuestaWsCCMotivoCancelacionTarjeta.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<ReasonCancellationRequest, ReasonCancellationResponse>(data, ServiceResource.wsCCMotivoCancelacionTarjeta);
                    }
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }
        #endregion

        #region OrderNIP
        /// <summary>
        /// Route OrdenarNIP. A two-step operation: the current PIN is disabled first, and a new one
        /// is ordered only if that step succeeds.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "OrdenarNIP")]
        /// <summary>
        /// 1.15.1 (FISA)
        /// </summary>
        /// <param name="data">OrderNIpRequest</param>
        /// <returns>OrderNIPResponse</returns>
        public OrderNIPResponse OrderNIP(OrderNIPRequest data)
        {
            OrderNIPResponse response = null;
            DisableNIPResponse disableNIPResponse = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);

                //Disable PIN
                disableNIPResponse = this.DisableNIP(data);

                // DisableNIP has just run with the same request object. The order is posted only
                // when the disable step returned exactly the string "0000". This is a plain string
                // match, so "0" does not pass here, unlike the numeric comparisons elsewhere.
                if (disableNIPResponse.RespuestaWsCCDeshabilitarNIP.Resultado == "0000")
                {
                    if (_callerJson.ValidateSession(SessionStatus.Stored))
                    {
                        response = this._callerJson.GetPostResponse<OrderNIPRequest, OrderNIPResponse>(ServiceResource.BaseURL, ServiceResource.wsCCOrdenarNIP, data);
                        if (response.RespuestaWsCCOrdenarNIP.Resultado == WS_RESULT_RETRY)
                        {
                            response = this.RetryCall<OrderNIPRequest, OrderNIPResponse>(data, ServiceResource.wsCCOrdenarNIP);
                        }
                    }
                }
                else
                {
                    // Otherwise the disable step's code and message are copied into an order
                    // response, so the client sees why no new PIN was ordered.
                    response = new OrderNIPResponse()
                    {
                        RespuestaWsCCOrdenarNIP = new RespuestaWsCCOrdenarNIP
                        {
                            Resultado = disableNIPResponse.RespuestaWsCCDeshabilitarNIP.Resultado,
                            MensajeResultado = disableNIPResponse.RespuestaWsCCDeshabilitarNIP.MensajeResultado
                        }
                    };
                }


                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }


            return response;
        }
        #endregion

        #region ReportLostCard
        /// <summary>
        /// Route ReporteRoboExtravio. Validates the request, cancels the card with a fixed reason,
        /// then requests a replacement card.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ReporteRoboExtravio")]
        /// <summary>
        /// 1.16.1 (FISA)
        /// </summary>
        /// <param name="data">ReportLostCardRequest</param>
        /// <returns>RepositionCardResponse</returns>
        public RepositionCardResponse ReportLostCard(ReportLostCardRequest data)
        {
            RepositionCardResponse response = null;
            CancellationCardResponse cancellationResponse = null;
            ValidationResult validationResult = null;
            try
            {
                MqEventLog.LogInformation("Data: " + data.ToString(), MqEventLog.EventLogLevel.Debug);
                validationResult = data.ValidateRequest();

                if (validationResult.IsOk)
                {
                    // After validation, the cancellation reason is set to "01" whatever the client
                    // sent, and the changed request is logged.
                    data.idMotivoCancelacionTarjeta = "01";

                    MqEventLog.LogInformation(data.ToString());

                    //Cancel Card
                    cancellationResponse = this.CancelCard(new CancellationCardRequest(data));
                    // The CancellationCardRequest constructor builds the cancellation from this
                    // request, and CancelCard posts it. The result is compared numerically with
                    // WS_RESULT_NO_ERR, so "0" and "0000" both mean the card was cancelled.
                    if (Convert.ToInt32(cancellationResponse.RespuestaWsCCCancelacionTarjeta.Resultado) == Convert.ToInt32(WS_RESULT_NO_ERR))
                    {
                        MqEventLog.LogInformation("Routing.ReportLostCard, Card Cancelled OK.", MqEventLog.EventLogLevel.Debug);

                        // The session is checked again before replacement. The private
                        // RepositioningCard then checks it once more and sends only the account
                        // number.
                        if (_callerJson.ValidateSession(SessionStatus.Stored))
                        {
                            response = RepositioningCard(new RepositioningCardRequest { numeroDeCuenta = data.numeroDeCuenta });
                        }
                    }
                    else
                    {
                        // A failed cancellation ends the flow. Its code and message are returned
                        // inside a replacement response, and no replacement is requested.
                        response = new RepositionCardResponse
                        {
                            RespuestaWsCCReposicionTarjeta = new RespuestaWsCCReposicionTarjeta
                            {
                                Resultado = cancellationResponse.RespuestaWsCCCancelacionTarjeta.Resultado,
                                MensajeResultado = cancellationResponse.RespuestaWsCCCancelacionTarjeta.MensajeResultado
                            }
                        };
                    }
                }
                else
                {
                    response = new RepositionCardResponse
                    {
                        RespuestaWsCCReposicionTarjeta = new RespuestaWsCCReposicionTarjeta
                        {
                            Resultado = WS_RESULT_GENERAL_ERR,
                            MensajeResultado = validationResult.Messages
                        }
                    };
                }


                // Response can be null here when the session check before replacement fails, so it
                // is logged only when present.
                if (response != null)
                {
                    MqEventLog.LogInformation(response.ToString());
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }


            return response;
        }
        #endregion

        #region Card & PIN Cancellation and Replacement

        #region CancelAndRepositionCard
        /// <summary>
        /// Route ReposicionTarjeta. Cancels the card with the client's reason, adjusted as below,
        /// then requests a replacement. The route name differs from the method name.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "ReposicionTarjeta")]
        /// <summary>
        /// 1.17.1 (FISA)
        /// </summary>
        /// <param name="data">CancellRepositionCardRequest</param>
        /// <returns>RepositionCardResponse</returns>
        public RepositionCardResponse RepositioningCard(CancellRepositionCardRequest data)
        {
            RepositionCardResponse response = null;
            CancellationCardResponse cancellationResponse = null;
            ValidationResult validationResult = null;
            try
            {
                // Validation runs before the request is logged, but its result is only consulted
                // after logging.
                validationResult = data.ValidateRequest();

                MqEventLog.LogInformation("CancelAndRepositionCard");
                MqEventLog.LogInformation(data.ToString());

                if (validationResult.IsOk)
                {
                    // The reason id is padded to at least two characters, so "7" becomes "07" and
                    // stays that way. A value that converts to 38 is then rewritten to "01": both
                    // "38" and "038" end up as "01", because PadLeft never trims and the
                    // comparison is numeric.
                    data.idMotivoCancelacionTarjeta = data.idMotivoCancelacionTarjeta.PadLeft(2, '0');
                    if (Convert.ToInt32(data.idMotivoCancelacionTarjeta) == Convert.ToInt32("38"))
                    {
                        data.idMotivoCancelacionTarjeta = "01";
                    }

                    MqEventLog.LogInformation("After ValidateRequest" + data.ToString());

                    //Cancel Card
                    cancellationResponse = this.CancelCard(new CancellationCardRequest(data));
                    // Only a cancellation code that converts to 0 leads to replacement. The
                    // private overload is chosen because the argument is a
                    // RepositioningCardRequest. Unlike ReportLostCard, there is no extra session
                    // check before it.
                    if (Convert.ToInt32(cancellationResponse.RespuestaWsCCCancelacionTarjeta.Resultado) == Convert.ToInt32("0000"))
                    {
                        //Reposition Card
                        response = RepositioningCard(new RepositioningCardRequest { numeroDeCuenta = data.numeroDeCuenta });

                    }
                    else
                    {
                        // On a failed cancellation, its code and message are passed back in a
                        // replacement response.
                        response = new RepositionCardResponse()
                        {
                            RespuestaWsCCReposicionTarjeta = new RespuestaWsCCReposicionTarjeta
                            {
                                Resultado = cancellationResponse.RespuestaWsCCCancelacionTarjeta.Resultado,
                                MensajeResultado = cancellationResponse.RespuestaWsCCCancelacionTarjeta.MensajeResultado
                            }
                        };
                    }
                }
                else
                {
                    // On validation failure the reply uses code "1" with the validation messages,
                    // which are also written to the log.
                    response = new RepositionCardResponse()
                    {
                        RespuestaWsCCReposicionTarjeta = new RespuestaWsCCReposicionTarjeta
                        {
                            Resultado = WS_RESULT_GENERAL_ERR,
                            MensajeResultado = validationResult.Messages
                        }
                    };

                    MqEventLog.LogInformation(validationResult.Messages);
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }


            return response;
        }
        #endregion

        #region OnlyRepositioningCard
        /// <summary>
        /// Route SoloReposicionTarjeta. Requests a replacement only, with no cancellation step.
        /// </summary>
        [OperationContract]
        [WebInvoke(ResponseFormat = WebMessageFormat.Json, RequestFormat = WebMessageFormat.Json, UriTemplate = "SoloReposicionTarjeta")]
        /// <summary>
        /// 1.18.1 (FISA)
        /// </summary>
        /// <param name="data">ReportLostCardRequest</param>
        /// <returns>RepositionCardResponse</returns>
        public RepositionCardResponse OnlyRepositioningCard(ReportLostCardRequest data)
        {
            RepositionCardResponse response = null;
            try
            {
                MqEventLog.LogInformation("SoloReposicionTarjeta");
                MqEventLog.LogInformation(data.ToString());

                // Posts the whole ReportLostCardRequest straight to the replacement resource, with
                // no validation and no cancellation beforehand.
                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<ReportLostCardRequest, RepositionCardResponse>(ServiceResource.BaseURL, ServiceResource.wsCCReposicionTarjeta, data);
                    if (response.RespuestaWsCCReposicionTarjeta.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<ReportLostCardRequest, RepositionCardResponse>(data, ServiceResource.wsCCReposicionTarjeta);
                    }
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }
            return response;
        }
        #endregion
        #endregion
        #endregion


        #region PrivateMethods
        /// <summary>
        /// Single retry used after a "99" result. ValidateSession(Expired) is called and its result
        /// ignored, then the same request object is posted once more to the same resource. The
        /// caller receives this second response without further checks, so a second "99" reaches
        /// the client.
        /// </summary>
        private R RetryCall<T, R>(T data, string serviceResource)
        {
            _callerJson.ValidateSession(SessionStatus.Expired);
            return _callerJson.GetPostResponse<T, R>(ServiceResource.BaseURL, serviceResource, data);

        }

        /// <summary>
        /// First step of OrderNIP. It posts the OrderNIPRequest itself to the disable resource, so
        /// one request body serves both steps.
        /// </summary>
        private DisableNIPResponse DisableNIP(OrderNIPRequest data)
        {
            // Starts as a new empty response rather than null. That empty object is what OrderNIP
            // receives when the session does not validate.
            DisableNIPResponse response = new DisableNIPResponse();
            try
            {
                MqEventLog.LogInformation("DisableNIP");
                MqEventLog.LogInformation(data.ToString());

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    response = this._callerJson.GetPostResponse<OrderNIPRequest, DisableNIPResponse>(ServiceResource.BaseURL, ServiceResource.wsCCDeshabilitarNIP, data);
                    if (response.RespuestaWsCCDeshabilitarNIP.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<OrderNIPRequest, DisableNIPResponse>(data, ServiceResource.wsCCDeshabilitarNIP);
                    }
                }

                MqEventLog.LogInformation(response.ToString());
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }

        /// <summary>
        /// Private step shared by ReportLostCard and RepositioningCard. It validates the
        /// cancellation request again and, if the request is invalid, returns a general error
        /// without posting. Otherwise it posts with the usual single retry. The response stays null
        /// when the session does not validate.
        /// </summary>
        private CancellationCardResponse CancelCard(CancellationCardRequest data)
        {
            ValidationResult validationResult = null;
            CancellationCardResponse response = null;

            try
            {
                // This validation is separate from the caller's own ValidateRequest, so a request
                // can pass the caller's check and still be rejected here.
                validationResult = data.ValidateRequest();

                MqEventLog.LogInformation("CancelacionTarjeta");
                MqEventLog.LogInformation(data.ToString());

                if (validationResult.IsOk)
                {
                    if (_callerJson.ValidateSession(SessionStatus.Stored))
                    {
                        response = this._callerJson.GetPostResponse<CancellationCardRequest, CancellationCardResponse>(ServiceResource.BaseURL, ServiceResource.wsCCCancelacionTarjeta, data);
                        if (response.RespuestaWsCCCancelacionTarjeta.Resultado == WS_RESULT_RETRY)
                        {
                            response = this.RetryCall<CancellationCardRequest, CancellationCardResponse>(data, ServiceResource.wsCCCancelacionTarjeta);
                        }
                    }
                }
                else
                {
                    response = new CancellationCardResponse()
                    {
                        RespuestaWsCCCancelacionTarjeta = new RespuestaWsCCCancelacionTarjeta
                        {
                            Resultado = WS_RESULT_GENERAL_ERR,
                            MensajeResultado = validationResult.Messages
                        }
                    };
                }


                // Logged only when a response exists, because a failed session check leaves it
                // null.
                if (response != null)
                {
                    MqEventLog.LogInformation("CancelacionTarjeta: " + response.ToString());
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }


            return response;
        }
        #endregion

        /// <summary>
        /// Posts a replacement request that carries only numeroDeCuenta. Both cancel-then-replace
        /// flows call it after a successful cancellation. Overload resolution on
        /// RepositioningCardRequest picks this method over the public one.
        /// </summary>
        private RepositionCardResponse RepositioningCard(RepositioningCardRequest data)
        {
            RepositionCardResponse response = null;
            try
            {
                MqEventLog.LogInformation("ReposicionTarjeta");
                MqEventLog.LogInformation(data.ToString());

                if (_callerJson.ValidateSession(SessionStatus.Stored))
                {
                    // Posts to the same wsCCReposicionTarjeta resource as OnlyRepositioningCard,
                    // but with the reduced request type.
                    response = this._callerJson.GetPostResponse<RepositioningCardRequest, RepositionCardResponse>(ServiceResource.BaseURL, ServiceResource.wsCCReposicionTarjeta, data);
                    if (response.RespuestaWsCCReposicionTarjeta.Resultado == WS_RESULT_RETRY)
                    {
                        response = this.RetryCall<RepositioningCardRequest, RepositionCardResponse>(data, ServiceResource.wsCCReposicionTarjeta);
                    }
                }

                // Null when the session did not validate. It is then returned without logging, and
                // the calling flow returns that null to the client.
                if (response != null)
                {
                    MqEventLog.LogInformation("ReposicionTarjeta: " + response.ToString());
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
                throw;
            }

            return response;
        }

    }
}
