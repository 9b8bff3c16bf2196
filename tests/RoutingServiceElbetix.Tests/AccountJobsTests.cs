/*
 * Checks the account operations end to end. Each test posts a body to an operation name through
 * TestServices.Post and reads fields under the reply's root element. The body is either a JSON
 * object or a single JSON string, written with single quotes. Replies for account 4000123412341234
 * are compared with those for unknown account 123. ConvertUDIs is also run on
 * TestServices.SimulationAddress, which gives a different answer.
 */
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RoutingServiceElbetix.Tests
{
    public class AccountJobsTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so TestServices.Start is called before every
        /// test, not once per class.
        /// </summary>
        public AccountJobsTests()
        {
            TestServices.Start();
        }

        [Fact]
        public void ConvertUDIs_DividesByTheBackendsRate()
        {
            // The expected value is 1000.50 / 8.125, about 123.138461538, compared to 9 decimal
            // places so that rounding in the division does not fail the test.
            Assert.Equal(1000.50 / 8.125, (double)TestServices.Post("ConvertUDIs", "'1000.50'"), 9);
        }

        [Fact]
        public void ConvertUDIs_WithoutARate_ReturnsTheValueUnchanged()
        {
            // On the simulation address the number comes back exactly as sent, so plain equality
            // is used.
            Assert.Equal(1000.50, (double)TestServices.Post("ConvertUDIs", "'1000.50'", TestServices.SimulationAddress));
        }

        [Fact]
        public void ConsultaSaldoCuentaEje_GivesTheBalance_UnknownAccountTheBackendsError()
        {
            var known = TestServices.Post("ConsultaSaldoCuentaEje", "{'numeroDeCuenta':'4000123412341234'}")["RespuestaWsCCConsultaSaldoCuentaEje"];
            var unknown = TestServices.Post("ConsultaSaldoCuentaEje", "{'numeroDeCuenta':'123'}")["RespuestaWsCCConsultaSaldoCuentaEje"];

            // This operation returns the balance as the raw number text, unlike
            // ConsultaInformacionCuentaEje, which formats it as currency.
            Assert.Equal("15234.75", (string)known["Saldo"]);
            Assert.Equal("0001", (string)unknown["Resultado"]);
            // A refusal carries code "0001" and a message that names the requested account.
            Assert.Equal("La cuenta 123 no existe.", (string)unknown["MensajeResultado"]);
        }

        [Fact]
        public void ConsultaInformacionCuentaEje_FormatsBalanceAndOpeningDate_OnlyOnSuccess()
        {
            var known = TestServices.Post("ConsultaInformacionCuentaEje", "{'numeroDeCuenta':'4000123412341234'}")["RespuestaWsCCConsultaInformacionCuentaEje"];
            var unknown = TestServices.Post("ConsultaInformacionCuentaEje", "{'numeroDeCuenta':'123'}")["RespuestaWsCCConsultaInformacionCuentaEje"];

            // The expected text is built with the current culture's currency format, so the test
            // holds on any runner culture; for example, en-US gives "$15,234.75".
            Assert.Equal(15234.75m.ToString("C2", CultureInfo.CurrentCulture), (string)known["Saldo"]);
            // The raw date 2015-03-05T14:07:09 (see the next test) comes back as day/month/year
            // with the time.
            Assert.Equal("05/03/2015 14:07:09", (string)known["FechaApertura"]);
            Assert.Equal("0001", (string)unknown["Resultado"]);
            // When the result is not a success, Saldo is a JSON null, because formatting is
            // skipped.
            Assert.Equal(JTokenType.Null, unknown["Saldo"].Type);
        }

        [Fact]
        public void ConsultaInformacionCuentaEjeString_ReturnsTheBackendsReplyAsItCame()
        {
            // The reply is a JSON string that holds the serialized backend reply, so it is cast to
            // text instead of being read as an object.
            var text = (string)TestServices.Post("ConsultaInformacionCuentaEjeString", "{'numeroDeCuenta':'4000123412341234'}");

            Assert.StartsWith("{\"RespuestaWsCCConsultaInformacionCuentaEje\":", text);
            // The unformatted ISO date and plain number show that the other operation's formatting
            // is applied after the backend answers.
            Assert.Contains("\"FechaApertura\":\"2015-03-05T14:07:09\",\"Saldo\":15234.75", text);
        }

        [Fact]
        public void ConsultaTransacciones_GivesTheFormattedMovementsBetweenTheDates()
        {
            // The dates are sent as dd/MM/yyyy and cover March 2024.
            var reply = TestServices.Post("ConsultaTransacciones", "{'numeroDeCuenta':'4000123412341234','fechaInicio':'01/03/2024','fechaFin':'31/03/2024'}")["RespuestaWsCCConsultaTransacciones"];

            var movements = reply["Transacciones"]["TransaccionesCollection"];
            // Only the two movements inside the range are returned, in this order, with dates
            // formatted day first.
            Assert.Equal(new[] { "01/03/2024 10:15:00", "15/03/2024 09:00:00" }, movements.Select(m => (string)m["Fecha"]));
            Assert.Equal(250.5m.ToString("C2", CultureInfo.CurrentCulture), (string)movements[0]["Monto"]);
        }

        [Fact]
        public void ConsultaTransacciones_MissingAndMalformedFields_AreNamedWithAnEmptyList()
        {
            // The body leaves out numeroDeCuenta and fechaFin and sends fechaInicio as yyyy-MM-dd.
            var reply = TestServices.Post("ConsultaTransacciones", "{'fechaInicio':'2024-03-01'}")["RespuestaWsCCConsultaTransacciones"];

            Assert.Equal("1", (string)reply["Resultado"]);
            // All three problems are reported in field order and joined by spaces, so validation
            // does not stop at the first one.
            Assert.Equal("El campo numeroDeCuenta es requerido. El campo fechaInicio debe tener el formato dd/MM/aaaa. El campo fechaFin es requerido.", (string)reply["MensajeResultado"]);
            // On a validation failure the movement list is present but empty, not null.
            Assert.Empty(reply["Transacciones"]["TransaccionesCollection"]);
        }
    }
}
