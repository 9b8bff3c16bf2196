/*
 * Checks the customer operations against backend data for customers 1001 and 1002: authentication
 * by account, secret questions and answers, customer and product information. GetCustomerInfo is
 * also checked through the UserAccounts project's records, to show that it creates the help-desk
 * account once and reuses it. On the simulation address, the answers come from SampleCustomer
 * whatever IDs are sent. The last test sets SessionResources.Token to a refused value and expects
 * it to be replaced.
 */
using System;
using System.Linq;
using MqCenCore;
using Newtonsoft.Json.Linq;
using ProxyElbetix.Entities.Helpers;
using Xunit;

namespace RoutingServiceElbetix.Tests
{
    public class CustomerJobsTests
    {
        public CustomerJobsTests()
        {
            TestServices.Start();
        }

        [Fact]
        public void AuthPhaseOne_GivesTheAccountsCustomer()
        {
            // The reply links the account to customer 1001 and to prospect P-1001.
            var reply = TestServices.Post("AuthPhaseOne", "{'numeroDeCuenta':'4000123412341234'}")["RespuestaWsCCAutenticacionFaseUno"];

            Assert.Equal("0000", (string)reply["Resultado"]);
            Assert.Equal("1001", (string)reply["IdCliente"]);
            Assert.Equal("P-1001", (string)reply["IdProspecto"]);
        }

        [Fact]
        public void AuthPhaseOne_MissingAccountIsRefusedByValidation_UnknownOneByTheBackend()
        {
            var missing = TestServices.Post("AuthPhaseOne", "{}")["RespuestaWsCCAutenticacionFaseUno"];
            var unknown = TestServices.Post("AuthPhaseOne", "{'numeroDeCuenta':'999'}")["RespuestaWsCCAutenticacionFaseUno"];

            // A missing field fails validation with "1", while an unknown account passes
            // validation and gets the backend's "0001".
            Assert.Equal("1", (string)missing["Resultado"]);
            Assert.Equal("El campo numeroDeCuenta es requerido.", (string)missing["MensajeResultado"]);
            Assert.Equal("0001", (string)unknown["Resultado"]);
            Assert.Equal("La cuenta 999 no existe.", (string)unknown["MensajeResultado"]);
        }

        [Fact]
        public void GetAuthQuestions_GivesTheCustomersSecretQuestion()
        {
            var reply = TestServices.Post("GetAuthQuestions", "{'idCliente':'1002'}")["RespuestaWsCCObtenerPreguntasAutenticacion"];

            Assert.Equal("1", (string)reply["IdPregunta"]);
            Assert.Equal("¿En qué ciudad nació su madre?", (string)reply["Pregunta"]);
        }

        [Fact]
        public void ValidateCustomerAnswer_RightWrongAndEmptyAnswers()
        {
            // Each call uses the same customer and question, and only the answer changes.
            Func<string, JToken> answer = respuesta => TestServices.Post("ValidateCustomerAnswer", "{'idCliente':'1001','idPregunta':'3','respuesta':'" + respuesta + "'}")["RespuestaWsCCValidaRespuestaPreguntaSecreta"];

            // "S" marks the accepted answer and "N" any other answer.
            Assert.Equal("S", (string)answer("firulais")["Valida"]);
            Assert.Equal("N", (string)answer("Pelusa")["Valida"]);
            var empty = answer("");
            // An empty answer is refused with "1111", not the "1" used by validation in the other
            // operations.
            Assert.Equal("1111", (string)empty["Resultado"]);
            Assert.Equal("El campo respuesta es requerido.", (string)empty["MensajeResultado"]);
        }

        [Fact]
        public void GetCustomerInfo_CreatesTheHelpDeskAccountOnce_ThenFindsIt()
        {
            var first = TestServices.Post("GetCustomerInfo", "{'idCliente':'1002'}")["RespuestaWsCCObtieneInformacionCliente"];
            var second = TestServices.Post("GetCustomerInfo", "{'idCliente':'1002'}")["RespuestaWsCCObtieneInformacionCliente"];

            Assert.Equal("Luis", (string)first["Nombre"]);
            Assert.Equal("Guadalajara", (string)first["Municipio"]);
            // The second call returns the same ID, so it found the account created by the first
            // call.
            Assert.Equal((string)first["ID"], (string)second["ID"]);
            // A new session reads the UserAccounts records. Assert.Single then proves that the two
            // calls left exactly one account with ExternalID 1002.
            var accounts = new MqCensusSessionCore().Projects.Get(VNProject.ProjTemplate.UserAccounts).Records.Where(r => (string)r.Get("ExternalID") == "1002").ToList();
            var account = Assert.Single(accounts);
            Assert.Equal((string)first["ID"], account.ID.ToString());
            // The expected values keep empty parts as they are: a trailing space in the name, and
            // "Int." followed by nothing in the address.
            Assert.Equal("Luis Mora ", account.Get("Full_Name"));
            Assert.Equal("Av. Vallarta 3233, Int. , Col. Vallarta Poniente", account.Get("Address_1"));
            Assert.Equal(new DateTime(1979, 11, 30), account.Get("FechaNacimiento"));
            // Security_Type is stored as the enum's int value.
            Assert.Equal((int)UserAccount.SecurityType.SupportCustomer, account.Get("Security_Type"));
            Assert.Equal(32, account.Get("Authentication"));
        }

        [Fact]
        public void GetCustomerInfo_EmptyId_GivesTheEmptyReply()
        {
            var reply = TestServices.Post("GetCustomerInfo", "{'idCliente':''}")["RespuestaWsCCObtieneInformacionCliente"];

            // With an empty ID, every value in the reply is a JSON null.
            Assert.True(reply.Values().All(value => value.Type == JTokenType.Null));
        }

        [Fact]
        public void GetGeneralCustomerInfo_GivesTheFullNameAndActiveStatus()
        {
            var reply = TestServices.Post("GetGeneralCustomerInfo", "{'idCliente':'1001'}")["RespuestaWsCCInformacionCliente"];

            // The name is the first name joined with both surnames.
            Assert.Equal("Ana Ruiz Soto", (string)reply["Nombre"]);
            Assert.Equal("Activo", (string)reply["EstatusCliente"]);
        }

        [Fact]
        public void ObtieneInformacionProductosCliente_ListsTheCustomersProducts()
        {
            var reply = TestServices.Post("ObtieneInformacionProductosCliente", "{'idCliente':'1001'}")["RespuestaWsCCObtieneInformacionProductosCliente"];

            // The customer has two products, 136 and 210, in this order.
            Assert.Equal(new[] { "136", "210" }, reply["Productos"]["ProductosCollection"].Select(p => (string)p["IdProducto"]));
        }

        [Fact]
        public void SimulationMode_AnswersFromTheSampleCustomer()
        {
            string address = TestServices.SimulationAddress;

            // Account 999 is unknown to the backend, yet the simulation address answers with
            // SampleCustomer's ID.
            Assert.Equal(SampleCustomer.ExternalID, (string)TestServices.Post("AuthPhaseOne", "{'numeroDeCuenta':'999'}", address)["RespuestaWsCCAutenticacionFaseUno"]["IdCliente"]);
            var first = TestServices.Post("GetCustomerInfo", "{'idCliente':'999'}", address)["RespuestaWsCCObtieneInformacionCliente"];
            var second = TestServices.Post("GetCustomerInfo", "{'idCliente':'999'}", address)["RespuestaWsCCObtieneInformacionCliente"];
            Assert.Equal(SampleCustomer.FirstName, (string)first["Nombre"]);
            Assert.NotEqual("-5555", (string)first["ID"]);
            // As with the backend, repeated GetCustomerInfo calls on the simulation address return
            // the same account ID.
            Assert.Equal((string)first["ID"], (string)second["ID"]);
            // The answer is validated as "S" even without idCliente or idPregunta.
            Assert.Equal("S", (string)TestServices.Post("ValidateCustomerAnswer", "{'respuesta':'x'}", address)["RespuestaWsCCValidaRespuestaPreguntaSecreta"]["Valida"]);
            Assert.Equal("Tarjeta Basica", (string)TestServices.Post("ObtieneInformacionProductosCliente", "{}", address)["RespuestaWsCCObtieneInformacionProductosCliente"]["Productos"]["ProductosCollection"][1]["DescripcionProducto"]);
        }

        [Fact]
        public void RefusedToken_IsRenewedAndTheCallSucceeds()
        {
            // SessionResources.Token is shared state, and here it is set to a value the backend
            // refuses.
            SessionResources.Token = "expired";

            var reply = TestServices.Post("GetAuthQuestions", "{'idCliente':'1001'}")["RespuestaWsCCObtenerPreguntasAutenticacion"];

            Assert.Equal("0000", (string)reply["Resultado"]);
            // A changed token shows the job renewed it and retried the call, which then succeeded.
            // The new token stays set for later tests.
            Assert.NotEqual("expired", SessionResources.Token);
        }
    }
}
