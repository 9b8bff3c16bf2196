/*
 * Central list of backend endpoint paths. BaseURL comes from the WSBackendBaseURL app setting, and
 * each other property returns a fixed relative path that callers append to it. The paths start
 * with a slash, so the configured base must not end with one: a base of X gives
 * X/Token/TokenService/ for the token route. The routes are grouped by backend service:
 * authentication, general customer information, debit card, productive account, current account
 * and indicators. Nothing here checks that BaseURL was configured before it is concatenated.
 */
using System.Web.Configuration;

namespace ProxyElbetix.Entities.Helpers
{
    public static class ServiceResource
    {
        /// <summary>
        /// Key looked up in the appSettings section of the web configuration.
        /// </summary>
        const string SETTING_WS_BACKEND_BASE_URL = "WSBackendBaseURL";
        /// <summary>
        /// Cache for BaseURL; it stays null until a read finds a value.
        /// </summary>
        private static string _baseURL;

        public static string BaseURL
        {
            get
            {
                // Configuration is read only while the cache is null. A missing setting yields
                // null and is looked up again on every access. A found value is kept for the
                // lifetime of the static class, so it is read once.
                if(_baseURL == null)
                {
                    _baseURL = WebConfigurationManager.AppSettings[SETTING_WS_BACKEND_BASE_URL];
                }
                return _baseURL;
            }            
        }

        /// <summary>
        /// Token route; unlike the others it ends with a trailing slash, and CallerJSON posts
        /// credentials to it.
        /// </summary>
        public static string getToken
        {
            get
            {
                return "/Token/TokenService/";
            }
        }
        /// <summary>
        /// First authentication step; it shares the Autentificacion service segment with the client
        /// lookup and secret-question routes.
        /// </summary>
        public static string wsCCAutenticacionFaseUno
        {
            get
            {
                return "/Autentificacion/AutentificacionService/WsCCAutenticacionFaseUno";

            }
        }
        public static string wsCCObtieneInformacionCliente
        {
            get
            {
                return "/Autentificacion/AutentificacionService/WsCCObtieneInformacionCliente";

            }
        }
        public static string wsCCInformacionCliente
        {
            get
            {
                return "/InformacionGeneralCliente/InformacionGeneralClienteService/WsCCInformacionCliente";

            }
        }
        /// <summary>
        /// The debit card routes from here on share the TarjetaDebitoMeed service segment.
        /// </summary>
        public static string wsCCActivacionTarjeta
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCActivacionTarjeta";

            }
        }
        public static string wsCCMotivoCancelacionTarjeta
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCMotivoCancelacionTarjeta";

            }
        }
        public static string wsCCCancelacionTarjeta
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCCancelacionTarjeta";

            }
        }
        public static string wsCCReposicionTarjeta
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCReposicionTarjeta";

            }
        }
        public static string wsCCConsultaTrackingEnvioTarjeta
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCConsultaTrackingEnvioTarjeta";

            }
        }
        public static string wsCCConsultaTrackingEnvioPIN
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCConsultaTrackingEnvioPIN";

            }
        }
        public static string wsCCMotivoBloqueoDesbloqueoTarjeta
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCMotivoBloqueoDesbloqueoTarjeta";

            }
        }
        public static string wsCCBloqueoTarjeta
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCBloqueoTarjeta";

            }
        }
        public static string wsCCDesbloqueoTarjeta
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCDesbloqueoTarjeta";

            }
        }
        public static string wsCCOrdenarNIP
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCOrdenarNIP";

            }
        }
        public static string wsCCDeshabilitarNIP
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCDeshabilitarNIP";

            }
        }
        /// <summary>
        /// Balance query on the productive account service, whereas the main-account balance below
        /// uses the current account service.
        /// </summary>
        public static string wsCCConsultaSaldoCuentaProductiva
        {
            get
            {
                return "/CuentaProductivaMeed/CuentaProductivaMeedService/WsCCConsultaSaldoCuentaProductiva";

            }
        }
        public static string wsCCConsultaSaldoCuentaEje
        {
            get
            {
                return "/CuentaCorrienteMeed/CuentaCorrienteMeedService/WsCCConsultaSaldoCuentaEje";

            }
        }
        /// <summary>
        /// Transaction history is served by the debit card service, not by an account service.
        /// </summary>
        public static string wsCCConsultaTransacciones
        {
            get
            {
                return "/TarjetaDebitoMeed/TarjetaDebitoMeedService/WsCCConsultaTransacciones";

            }
        }
        public static string wsCCObtenerPreguntasAutenticacion
        {
            get
            {
                return "/Autentificacion/AutentificacionService/WsCCObtenerPreguntasAutenticacion";

            }
        }
        public static string wsCCValidaRespuestaPreguntaSecreta
        {
            get
            {
                return "/Autentificacion/AutentificacionService/WsCCValidaRespuestaPreguntaSecreta";

            }
        }

        /// <summary>
        /// Capitalised unlike its neighbours, so callers must use this exact name.
        /// </summary>
        public static string WsCCObtieneInformacionProductosCliente
        {
            get
            {
                return "/InformacionGeneralCliente/InformacionGeneralClienteService/WsCCObtieneInformacionProductosCliente";

            }
        }

        public static string wsCCConsultaInformacionCuentaEje
        {
            get
            {
                return "/CuentaCorrienteMeed/CuentaCorrienteMeedService/WsCCConsultaInformacionCuentaEje";

            }
        }

        /// <summary>
        /// UDI to pesos conversion rate. Its reply's root object is RespuestaWsCCConsultaValorUDI,
        /// with the rate in ValorUDI.
        /// </summary>
        public static string wsCCConsultaValorUDI
        {
            get
            {
                return "/Indicadores/IndicadoresService/WsCCConsultaValorUDI";

            }
        }
        
    }
}
