/*
 * Checks the card operations: activation, block and unblock, motive lists, shipment tracking, PIN
 * orders and card replacement. Most tests compare the Resultado and MensajeResultado pair through
 * AssertResult. Several tests call the same operation twice on one account, because the first call
 * changes the card's state and the second is then refused with "0101" and a message naming that
 * state. One test posts raw HTTP to the simulation address to check the HTTP status code.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RoutingServiceElbetix.Tests
{
    /// <summary>
    /// Each test works on its own account of backend-data.json, whose card state the jobs change.
    /// </summary>
    public class CardJobsTests
    {
        public CardJobsTests()
        {
            TestServices.Start();
        }

        /// <summary>
        /// Returns only the reply's root element, so assertions can index its fields directly.
        /// </summary>
        private static JToken Post(string operation, string json, string root)
        {
            return TestServices.Post(operation, json)[root];
        }

        /// <summary>
        /// Code and message are checked together. In these tests "0000" is success, "0101" is a
        /// refusal because of the card's state, and "1" is a validation failure.
        /// </summary>
        private static void AssertResult(string resultado, string mensaje, JToken reply)
        {
            Assert.Equal(resultado, (string)reply["Resultado"]);
            Assert.Equal(mensaje, (string)reply["MensajeResultado"]);
        }

        [Fact]
        public void ActivacionTarjeta_ActivatesTheCard_ThenRefusesTheActiveOne()
        {
            string account = "{'numeroDeCuenta':'4000123412341234'}";

            // The card's state persists between calls, so the order matters: the first call
            // activates it, and the second finds it Activa and is refused.
            AssertResult("0000", "Operación exitosa.", Post("ActivacionTarjeta", account, "RespuestaWsCCActivacionTarjeta"));
            AssertResult("0101", "No se puede activar: estado Activa.", Post("ActivacionTarjeta", account, "RespuestaWsCCActivacionTarjeta"));
        }

        [Fact]
        public void MotivoBloqueoDesbloqueoTarjeta_ListsTheBlockMotives()
        {
            var motives = Post("MotivoBloqueoDesbloqueoTarjeta", "{}", "RespuestaWsCCMotivoBloqueoDesbloqueoTarjeta")["Motivos"]["MotivosCollection"];

            // Motive IDs are two-digit strings with a leading zero.
            Assert.Equal(new[] { "01", "02", "03" }, motives.Select(m => (string)m["IdMotivo"]));
            Assert.Equal("Sospecha de fraude", (string)motives[1]["DescripcionMotivo"]);
        }

        [Fact]
        public void MotivoCancelacionTarjeta_ListsTheCancellationMotives()
        {
            var motives = Post("MotivoCancelacionTarjeta", "{}", "RespuestaWsCCMotivoCancelacionTarjeta")["Motivos"]["MotivosCollection"];

            Assert.Equal("Robo o extravío", (string)motives[0]["DescripcionMotivo"]);
        }

        [Fact]
        public void BloqueoTarjeta_PadsTheMotive_ThenRefusesTheBlockedCard()
        {
            // The motive is sent as '2', while the listed IDs are two-digit, such as '02'. The
            // first call succeeds with this one-digit form.
            string block = "{'numeroDeCuenta':'4000555566667777','idMotivoBloqueoDesbloqueoTarjeta':'2'}";

            AssertResult("0000", "Operación exitosa.", Post("BloqueoTarjeta", block, "RespuestaWsCCBloqueoTarjeta"));
            // The card is now Bloqueada, so a second block is refused.
            AssertResult("0101", "No se puede bloquear: estado Bloqueada.", Post("BloqueoTarjeta", block, "RespuestaWsCCBloqueoTarjeta"));
        }

        [Fact]
        public void DesBloqueoTarjeta_UnblocksTheBlockedCard_ThenRefusesTheActiveOne()
        {
            // This call's reply is ignored: if the card is already blocked, the refusal does not
            // matter, and either way the card is Bloqueada before the unblock.
            Post("BloqueoTarjeta", "{'numeroDeCuenta':'4000555566667777','idMotivoBloqueoDesbloqueoTarjeta':'02'}", "RespuestaWsCCBloqueoTarjeta");
            string unblock = "{'numeroDeCuenta':'4000555566667777','idMotivoBloqueoDesbloqueoTarjeta':'1'}";

            // The reply root spells "Desbloqueo" with a lowercase b, unlike the operation name.
            AssertResult("0000", "Operación exitosa.", Post("DesBloqueoTarjeta", unblock, "RespuestaWsCCDesbloqueoTarjeta"));
            AssertResult("0101", "No se puede desbloquear: estado Activa.", Post("DesBloqueoTarjeta", unblock, "RespuestaWsCCDesbloqueoTarjeta"));
        }

        [Fact]
        public void BlockAndUnblock_WithoutMotive_AskForOne()
        {
            // The motive field is present but empty, which is a different case from a missing
            // field.
            string noMotive = "{'numeroDeCuenta':'4000555566667777','idMotivoBloqueoDesbloqueoTarjeta':''}";

            // Both operations answer the same validation code "1" and the same prompt.
            AssertResult("1", "Por favor, seleccione un Motivo de la lista.", Post("BloqueoTarjeta", noMotive, "RespuestaWsCCBloqueoTarjeta"));
            AssertResult("1", "Por favor, seleccione un Motivo de la lista.", Post("DesBloqueoTarjeta", noMotive, "RespuestaWsCCDesbloqueoTarjeta"));
        }

        [Fact]
        public void BloqueoTarjeta_InSimulationMode_AnswersWithoutTheBackend()
        {
            var reply = TestServices.Post("BloqueoTarjeta", "{'numeroDeCuenta':'1','idMotivoBloqueoDesbloqueoTarjeta':'1'}", TestServices.SimulationAddress)["RespuestaWsCCBloqueoTarjeta"];

            // The simulation may answer either of two code-and-message pairs, so the test joins
            // code and message with a space and checks that the result is one of the two. These
            // codes differ from the backend's "0000" and "0101".
            Assert.Contains((string)reply["Resultado"] + " " + reply["MensajeResultado"], new[] { "0121 Card is already blocked.", "0 Card is now blocked." });
        }

        [Fact]
        public void ConsultaEnvioNIP_GivesThePINShipment()
        {
            // The reply root for ConsultaEnvioNIP is named after PIN tracking, not after the
            // operation.
            var reply = Post("ConsultaEnvioNIP", "{'numeroDeCuenta':'4000123412341234'}", "RespuestaWsCCConsultaTrackingEnvioPIN");

            Assert.Equal("Entregado", (string)reply["EstatusEnvio"]);
            // Shipment dates come back as yyyy-MM-dd, unlike the day-first dates of the account
            // operations.
            Assert.Equal("2024-01-10", (string)reply["FechaEnvio"]);
        }

        [Fact]
        public void ConsultaEnvioTarjeta_GivesTheCardShipment()
        {
            var reply = Post("ConsultaEnvioTarjeta", "{'numeroDeCuenta':'4000123412341234'}", "RespuestaWsCCConsultaTrackingEnvioTarjeta");

            Assert.Equal("Entregada", (string)reply["EstatusEnvio"]);
            Assert.Equal("2024-01-08", (string)reply["FechaEnvio"]);
        }

        [Fact]
        public void OrdenarNIP_DisablesThePINThenOrdersANewOne()
        {
            // OrdenarNIP disables the PIN and then orders a new one. The shipment query below
            // shows the new order.
            AssertResult("0000", "Operación exitosa.", Post("OrdenarNIP", "{'numeroDeCuenta':'4000555566667777'}", "RespuestaWsCCOrdenarNIP"));

            var shipment = Post("ConsultaEnvioNIP", "{'numeroDeCuenta':'4000555566667777'}", "RespuestaWsCCConsultaTrackingEnvioPIN");
            Assert.Equal("En preparación", (string)shipment["EstatusEnvio"]);
            // The expected shipment date is today's date, taken from DateTime.Today when the test
            // runs.
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), (string)shipment["FechaEnvio"]);
        }

        [Fact]
        public void OrdenarNIP_WhenDisablingIsRefused_ReturnsThatRefusal()
        {
            // This account's PIN is already Deshabilitado, so the disable step's "0101" refusal
            // comes back as OrdenarNIP's reply.
            AssertResult("0101", "No se puede deshabilitar el NIP: nip Deshabilitado.", Post("OrdenarNIP", "{'numeroDeCuenta':'4000111122223333'}", "RespuestaWsCCOrdenarNIP"));
        }

        [Fact]
        public void ReporteRoboExtravio_CancelsThenRepositionsTheCard()
        {
            // ReporteRoboExtravio, ReposicionTarjeta and SoloReposicionTarjeta all answer under
            // the same RespuestaWsCCReposicionTarjeta root.
            AssertResult("0000", "Operación exitosa.", Post("ReporteRoboExtravio", "{'numeroDeCuenta':'4000888899990000'}", "RespuestaWsCCReposicionTarjeta"));

            // A new card shipment in preparation shows that the replacement step ran after the
            // cancellation.
            Assert.Equal("En preparación", (string)Post("ConsultaEnvioTarjeta", "{'numeroDeCuenta':'4000888899990000'}", "RespuestaWsCCConsultaTrackingEnvioTarjeta")["EstatusEnvio"]);
        }

        [Fact]
        public void ReporteRoboExtravio_MissingAccountIsRefusedByValidation_RefusedCancellationComesBack()
        {
            // An empty account stops at validation with "1". Account 999 passes validation, and
            // the backend's "0001" refusal is returned as the job's reply.
            AssertResult("1", "El campo numeroDeCuenta es requerido.", Post("ReporteRoboExtravio", "{'numeroDeCuenta':''}", "RespuestaWsCCReposicionTarjeta"));
            AssertResult("0001", "La cuenta 999 no existe.", Post("ReporteRoboExtravio", "{'numeroDeCuenta':'999'}", "RespuestaWsCCReposicionTarjeta"));
        }

        [Fact]
        public void ReposicionTarjeta_TakesMotive38As01()
        {
            // Motive '38' is accepted and handled as motive '01'.
            AssertResult("0000", "Operación exitosa.", Post("ReposicionTarjeta", "{'numeroDeCuenta':'4000888899990000','idMotivoCancelacionTarjeta':'38'}", "RespuestaWsCCReposicionTarjeta"));
        }

        [Fact]
        public void ReposicionTarjeta_PadsTheMotive_AndValidatesIt()
        {
            // The one-digit motive '9' appears as '09' in the backend's message, so it was padded
            // before being sent. The non-numeric 'x' is refused by validation with "1".
            AssertResult("0003", "El motivo 09 no existe.", Post("ReposicionTarjeta", "{'numeroDeCuenta':'4000888899990000','idMotivoCancelacionTarjeta':'9'}", "RespuestaWsCCReposicionTarjeta"));
            AssertResult("1", "El campo idMotivoCancelacionTarjeta debe ser numérico.", Post("ReposicionTarjeta", "{'numeroDeCuenta':'4000888899990000','idMotivoCancelacionTarjeta':'x'}", "RespuestaWsCCReposicionTarjeta"));
        }

        [Fact]
        public void ReposicionTarjeta_WithoutABackendSession_AnswersAFault()
        {
            using (var client = new HttpClient())
            {
                // The body uses double quotes because it is posted straight through HttpClient
                // instead of through TestServices.Post.
                var body = new StringContent("{\"numeroDeCuenta\":\"4000888899990000\",\"idMotivoCancelacionTarjeta\":\"3\"}", Encoding.UTF8, "application/json");

                // On the simulation address this operation has no backend session, and the service
                // answers with HTTP 500 instead of a reply body.
                Assert.Equal(HttpStatusCode.InternalServerError, client.PostAsync(TestServices.SimulationAddress + "Routing.svc/ReposicionTarjeta", body).Result.StatusCode);
            }
        }

        [Fact]
        public void SoloReposicionTarjeta_RepositionsTheCancelledCard_ThenRefusesTheNewOne()
        {
            string account = "{'numeroDeCuenta':'4000111122223333'}";

            // The cancelled card is replaced, and the new card is Inactiva, so a second
            // replacement is refused.
            AssertResult("0000", "Operación exitosa.", Post("SoloReposicionTarjeta", account, "RespuestaWsCCReposicionTarjeta"));
            AssertResult("0101", "No se puede reponer: estado Inactiva.", Post("SoloReposicionTarjeta", account, "RespuestaWsCCReposicionTarjeta"));
        }
    }
}
