// Stand-in for the bank's core-banking backend REST API, which cannot be had here. It answers the
// routes of ServiceResource over HTTP on 127.0.0.1, computing each reply from the request and
// the data loaded from backend-data.json; card operations change the card's state in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Backend
{
    public class BackendServer
    {
        private const string OK = "0000";
        private const string SESSION_EXPIRED = "99";

        private readonly JObject _data;
        private readonly HashSet<string> _tokens = new HashSet<string>();
        private readonly HttpListener _listener = new HttpListener();

        private class Refusal : Exception
        {
            public string Code { get; private set; }

            public Refusal(string code, string message) : base(message)
            {
                Code = code;
            }
        }

        public BackendServer(string dataFile)
        {
            _data = JObject.Parse(File.ReadAllText(dataFile));
        }

        public static void Main(string[] args)
        {
            string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8090/";
            new BackendServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "backend-data.json")).Start(prefix);
            Console.WriteLine("Backend stand-in listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start(string prefix)
        {
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                string path = context.Request.Url.AbsolutePath.Trim('/');
                string op = path.Substring(path.LastIndexOf('/') + 1);
                string reply = null;
                int status = 404;
                try
                {
                    if (context.Request.HttpMethod == "POST" && path == "Token/TokenService")
                    {
                        reply = IssueToken(JObject.Parse(body)).ToString(Formatting.None);
                    }
                    else if (context.Request.HttpMethod == "POST" && op.StartsWith("WsCC"))
                    {
                        reply = Answer(op.Substring(4), context.Request.Headers["token"], body);
                    }
                    status = reply == null ? 404 : 200;
                }
                catch (JsonException)
                {
                    status = 400;
                }
                Console.WriteLine(context.Request.HttpMethod + " /" + path + " " + body + " -> " + status + " " + reply);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json; charset=utf-8";
                byte[] bytes = Encoding.UTF8.GetBytes(reply ?? "");
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private JObject IssueToken(JObject credentials)
        {
            if ((string)credentials["user"] != (string)_data["credentials"]["user"] || (string)credentials["password"] != (string)_data["credentials"]["password"])
            {
                return new JObject { ["status"] = 1 };
            }
            string token = Guid.NewGuid().ToString("N");
            _tokens.Add(token);
            return new JObject { ["status"] = 0, ["token"] = token };
        }

        /// <summary>
        /// {"RespuestaWsCC&lt;op&gt;": {"Resultado", "MensajeResultado", data}}, or null for an
        /// unknown operation.
        /// </summary>
        private string Answer(string op, string token, string body)
        {
            JObject reply;
            try
            {
                if (token == null || !_tokens.Contains(token))
                {
                    throw new Refusal(SESSION_EXPIRED, "Sesión inválida o expirada.");
                }
                reply = Handle(op, String.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body));
                if (reply == null)
                {
                    return null;
                }
                reply["Resultado"] = OK;
                reply["MensajeResultado"] = "Operación exitosa.";
            }
            catch (Refusal refusal)
            {
                reply = new JObject { ["Resultado"] = refusal.Code, ["MensajeResultado"] = refusal.Message };
            }
            return new JObject { ["RespuestaWsCC" + op] = reply }.ToString(Formatting.None);
        }

        private JObject Handle(string op, JObject request)
        {
            switch (op)
            {
                case "AutenticacionFaseUno":
                    {
                        var customer = Customer((string)Account(request)["idCliente"]);
                        return new JObject { ["IdCliente"] = customer["idCliente"], ["IdProspecto"] = customer["idProspecto"] };
                    }
                case "ObtenerPreguntasAutenticacion":
                    {
                        var customer = Customer(request);
                        return new JObject { ["IdPregunta"] = customer["idPregunta"], ["Pregunta"] = customer["pregunta"] };
                    }
                case "ValidaRespuestaPreguntaSecreta":
                    {
                        var customer = Customer(request);
                        bool valid = (string)request["idPregunta"] == (string)customer["idPregunta"]
                            && String.Equals(((string)request["respuesta"])?.Trim(), (string)customer["respuesta"], StringComparison.OrdinalIgnoreCase);
                        return new JObject { ["Valida"] = valid ? "S" : "N" };
                    }
                case "ObtieneInformacionCliente":
                    {
                        var customer = Customer(request);
                        return new JObject
                        {
                            ["Nombre"] = customer["nombre"], ["ApellidoPaterno"] = customer["apellidoPaterno"], ["ApellidoMaterno"] = customer["apellidoMaterno"],
                            ["FechaNacimiento"] = customer["fechaNacimiento"], ["Calle"] = customer["calle"], ["NumeroExterior"] = customer["numeroExterior"],
                            ["NumeroInterior"] = customer["numeroInterior"], ["Colonia"] = customer["colonia"], ["Municipio"] = customer["municipio"],
                            ["Estado"] = customer["estado"], ["CodigoPostal"] = customer["codigoPostal"]
                        };
                    }
                case "InformacionCliente":
                    {
                        var customer = Customer(request);
                        return new JObject { ["Nombre"] = customer["nombre"], ["ApellidoPaterno"] = customer["apellidoPaterno"], ["ApellidoMaterno"] = customer["apellidoMaterno"], ["EstatusCliente"] = customer["estatus"] };
                    }
                case "ObtieneInformacionProductosCliente":
                    {
                        var customer = Customer(request);
                        var products = customer["productos"].Select(p => new JObject { ["IdCliente"] = customer["idCliente"], ["IdProducto"] = p["idProducto"], ["DescripcionProducto"] = p["descripcionProducto"] });
                        return new JObject { ["Productos"] = new JObject { ["ProductosCollection"] = new JArray(products) } };
                    }
                case "ConsultaSaldoCuentaEje":
                    return new JObject { ["Saldo"] = Account(request)["saldo"] };
                case "ConsultaInformacionCuentaEje":
                    {
                        var account = Account(request);
                        return new JObject { ["NumeroDeCuenta"] = account["numeroDeCuenta"], ["FechaApertura"] = account["fechaApertura"], ["Saldo"] = account["saldo"] };
                    }
                case "ConsultaTransacciones":
                    {
                        var account = Account(request);
                        DateTime from = Date(request, "fechaInicio"), to = Date(request, "fechaFin").AddDays(1);
                        var movements = account["movimientos"].Where(m => (DateTime)m["fecha"] >= from && (DateTime)m["fecha"] < to).Select(m => new JObject
                        {
                            ["Fecha"] = ((DateTime)m["fecha"]).ToString("yyyy-MM-ddTHH:mm:ss"), ["Monto"] = m["monto"], ["Descripcion"] = m["descripcion"],
                            ["TipoMovimiento"] = m["tipoMovimiento"], ["TipoCuenta"] = m["tipoCuenta"], ["EstatusMovimiento"] = m["estatusMovimiento"]
                        });
                        return new JObject { ["Transacciones"] = new JObject { ["TransaccionesCollection"] = new JArray(movements) } };
                    }
                case "ConsultaValorUDI":
                    return new JObject { ["ValorUDI"] = _data["valorUDI"] };
                case "MotivoBloqueoDesbloqueoTarjeta":
                    return new JObject { ["Motivos"] = new JObject { ["MotivosCollection"] = _data["motivosBloqueoDesbloqueo"].DeepClone() } };
                case "MotivoCancelacionTarjeta":
                    return new JObject { ["Motivos"] = new JObject { ["MotivosCollection"] = _data["motivosCancelacion"].DeepClone() } };
                case "ActivacionTarjeta":
                    Change(Card(request), "estado", "activar", "Activa", "Inactiva");
                    return new JObject();
                case "BloqueoTarjeta":
                    Motive(request, "idMotivoBloqueoDesbloqueoTarjeta", "motivosBloqueoDesbloqueo");
                    Change(Card(request), "estado", "bloquear", "Bloqueada", "Activa");
                    return new JObject();
                case "DesbloqueoTarjeta":
                    Motive(request, "idMotivoBloqueoDesbloqueoTarjeta", "motivosBloqueoDesbloqueo");
                    Change(Card(request), "estado", "desbloquear", "Activa", "Bloqueada");
                    return new JObject();
                case "CancelacionTarjeta":
                    Motive(request, "idMotivoCancelacionTarjeta", "motivosCancelacion");
                    Change(Card(request), "estado", "cancelar", "Cancelada", "Inactiva", "Activa", "Bloqueada");
                    return new JObject();
                case "ReposicionTarjeta":
                    {
                        var card = Card(request);
                        Change(card, "estado", "reponer", "Inactiva", "Cancelada");
                        Shipped(card, "Tarjeta");
                        return new JObject();
                    }
                case "DeshabilitarNIP":
                    Change(Card(request), "nip", "deshabilitar el NIP", "Deshabilitado", "Habilitado");
                    return new JObject();
                case "OrdenarNIP":
                    {
                        var card = Card(request);
                        Change(card, "nip", "ordenar un NIP", "Habilitado", "Deshabilitado");
                        Shipped(card, "NIP");
                        return new JObject();
                    }
                case "ConsultaTrackingEnvioPIN":
                    {
                        var card = Card(request);
                        return new JObject { ["EstatusEnvio"] = card["estatusEnvioNIP"], ["FechaEnvio"] = card["fechaEnvioNIP"] };
                    }
                case "ConsultaTrackingEnvioTarjeta":
                    {
                        var card = Card(request);
                        return new JObject { ["EstatusEnvio"] = card["estatusEnvioTarjeta"], ["FechaEnvio"] = card["fechaEnvioTarjeta"] };
                    }
                default:
                    return null;
            }
        }

        private JToken Account(JObject request)
        {
            return _data["accounts"].FirstOrDefault(a => (string)a["numeroDeCuenta"] == (string)request["numeroDeCuenta"])
                ?? throw new Refusal("0001", "La cuenta " + request["numeroDeCuenta"] + " no existe.");
        }

        private JToken Customer(JObject request)
        {
            return Customer((string)request["idCliente"]);
        }

        private JToken Customer(string idCliente)
        {
            return _data["customers"].FirstOrDefault(c => (string)c["idCliente"] == idCliente)
                ?? throw new Refusal("0002", "El cliente " + idCliente + " no existe.");
        }

        private JToken Card(JObject request)
        {
            return Account(request)["tarjeta"];
        }

        private DateTime Date(JObject request, string field)
        {
            DateTime date;
            if (!DateTime.TryParseExact((string)request[field], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                throw new Refusal("0004", "La fecha " + field + " no es válida.");
            }
            return date;
        }

        private void Motive(JObject request, string field, string list)
        {
            if (!_data[list].Any(m => (string)m["IdMotivo"] == (string)request[field]))
            {
                throw new Refusal("0003", "El motivo " + request[field] + " no existe.");
            }
        }

        /// <summary>
        /// Moves the card's state to the new value, refusing unless it is one of the given ones.
        /// </summary>
        private static void Change(JToken card, string key, string action, string to, params string[] from)
        {
            if (!from.Contains((string)card[key]))
            {
                throw new Refusal("0101", "No se puede " + action + ": " + key + " " + card[key] + ".");
            }
            card[key] = to;
        }

        private static void Shipped(JToken card, string what)
        {
            card["estatusEnvio" + what] = "En preparación";
            card["fechaEnvio" + what] = DateTime.Today.ToString("yyyy-MM-dd");
        }
    }
}
