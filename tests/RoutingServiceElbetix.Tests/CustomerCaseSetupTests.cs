/*
 * Runs CustomerCaseSetup on the customer-cases project and checks its effects: field choices and
 * captions, roles, view layout, queries and mail templates, plus the statements that the DataStore
 * records. The first test runs Setup twice and checks that nothing is added twice. The second runs
 * Setup and then CleanUp, and checks that only the three original queries remain, both in the
 * project and in view 31.
 */
using System.Linq;
using MqCenCore;
using VNDBUtils.VNDataStore;
using Xunit;

namespace RoutingServiceElbetix.Tests
{
    /// <summary>
    /// CustomerCaseSetup on the help-desk stand-in's customer-case project, checked through the
    /// state that the stand-in keeps.
    /// </summary>
    public class CustomerCaseSetupTests
    {
        /// <summary>
        /// A new session is opened for each test instance, but the project may already have been
        /// set up by an earlier test, which is why tab 45 is cleared first.
        /// </summary>
        private readonly VNProject _project = new MqCensusSessionCore().Projects.Get(VNProject.ProjTemplate.CustomerCases);

        [Fact]
        public void Setup_ConfiguresTheProject_AndASecondRunAddsNoQueryTwice()
        {
            var setup = new CustomerCaseSetup(_project);
            var view5 = _project.WebViews.Find(v => v.ID == 5).FieldsMgr;
            // As on a first run, whichever test ran Setup before: no duplicate in the bottom tab yet.
            view5.Fields.RemoveAll(f => f.Tab == 45);

            setup.Setup();
            // The four source IDs are the read-only copies placed in tab 45. After the first
            // Setup, each has ReadOnly set to "yes".
            var readOnlyDuplicates = view5.Fields.Where(f => new[] { 890, 888, 829, 882 }.Contains(f.Field.SourceID));
            Assert.Equal(new[] { "yes", "yes", "yes", "yes" }, readOnlyDuplicates.Select(f => f.Attributes[FieldAttribute.AttributeTypeEnum.ReadOnly]));
            // Second run: if it added anything twice, the counts and lists checked below would
            // show it, for example 890 appearing twice in the bottom tab.
            setup.Setup();

            Assert.Contains("Ejecutivo de Relación o Promotor", _project.Fields.GetField(CustomerCase.DtsFields.Medio_de_Recepcion).ChoiceValues.Select(c => c.Name));
            // Sixteen choices after two runs shows the list was not doubled.
            Assert.Equal(16, _project.Fields.GetField(CustomerCase.DtsFields.Solicitud).ChoiceValues.Count);
            // The DataStore records each UPDATE with its parameter values in brackets. @p0 and @p1
            // come from the two AddUpdateSet calls and @p2 from AddEqualCondition, numbered in
            // call order.
            Assert.Contains("UPDATE tblDtsFields SET tCaption = @p0, tLabelCaption = @p1 WHERE nID = @p2 [Producto, Producto, 816]", _project.DataStore(DataStoreType.Data).Executed);
            Assert.Contains(_project.Fields.GetField(CustomerCase.DtsFields.Product).ChoiceValues, c => c.ID == -5554 && c.Name == "NortiaNet");
            Assert.Equal(new[] { "Promoción Nortia", "Nortia GDL", "Seguridad Nortia", "Back Office Nortia" }, new[] { 18, 10010, 10014, 10015 }.Select(id => RolesMgr.Names[id]));
            // The definitions are keyed by field ID, and the expected order is 31, 22, 20.
            Assert.Equal(new[] { 31, 22, 20 }, _project.FieldsManager.Definitions[CustomerCase.DtsFields.Cause_CallCenterBottom.ID]);

            Assert.Null(view5.GetField(CustomerCase.DtsFields.Description_NonMonetaryClaim));
            Assert.Null(view5.GetField(CustomerCase.DtsFields.Description_NonMonetaryClarification));
            Assert.Equal(24, view5.GetField(CustomerCase.DtsFields.Attachments).Tab);
            var bottomTab = view5.Fields.Where(f => f.Tab == 45).OrderBy(f => f.Order).Select(f => f.Field.SourceID);
            // Sorted by Order, fields 11000 and 29 come first, followed by the four read-only
            // copies.
            Assert.Equal(new[] { 11000, 29, 890, 888, 829, 882 }, bottomTab);
            Assert.Equal("1", view5.GetField(CustomerCase.DtsFields.Cause_CallCenterBottom).Attributes[FieldAttribute.AttributeTypeEnum.RequiredState]);
            Assert.NotNull(_project.WebViews.Find(v => v.ID == 31).FieldsMgr.GetField(CustomerCase.DtsFields.Is_Identity_Theft));

            Assert.Equal(9, _project.Queries.Count);
            // The first row prints without And/Or. The "<> 3" row carries the Or IS NULL row as
            // Inner, which prints inside parentheses: "(nSource <> 3 Or nSource IS NULL)".
            Assert.Equal("nStatus = 1 And (nSource <> 3 Or nSource IS NULL)", _project.Queries.Get("Abiertos- P. Morales").ConditionExpressions.Print());
            Assert.Equal("nStatus = 1 And nSource = 3", _project.Queries.Get("Abiertos- P. Físicas").ConditionExpressions.Print());
            // The original "Abiertos" query keeps only its own condition, so the derived queries
            // did not change it.
            Assert.Equal("nStatus = 1", _project.Queries.Get("Abiertos").ConditionExpressions.Print());

            Assert.Equal("Nortia registró su caso. Quejas: quejas@nortia.example. Visite www.nortia.example", _project.MailTemplates[0].Body);
            Assert.Equal("Nortia resolvió su caso. Postventa: postventa@nortia.example", _project.MailTemplates[1].Body);
            Assert.All(_project.MailTemplates, t => Assert.Equal("https://www.vendor.example/customer/nortia/logo.png", t.Logo));
        }

        [Fact]
        public void CleanUp_RemovesTheDerivedQueries_AndKeepsTheOriginals()
        {
            var setup = new CustomerCaseSetup(_project);
            setup.Setup();

            setup.CleanUp();

            var originals = new[] { "Abiertos", "Cerrados", "En espera" };
            // After CleanUp, only the three originals are left, in this order.
            Assert.Equal(originals, _project.Queries.Select(q => q.Name));
            Assert.Equal(originals, _project.WebViews.Find(v => v.ID == 31).Queries.Select(q => q.Name));
        }
    }
}
