/*
 * Configures a case-tracking project for one organization. It adds choice values to case fields,
 * renames roles, reshapes two web views, derives customer-type-filtered copies of one view's
 * queries, and rewrites the mail templates with the organization's name, addresses and logo. Setup
 * is the public entry point and runs these steps in a fixed order against the VNProject held in
 * _project. Field steps run before view steps, so Cause_CallCenterBottom is defined before the
 * Call Center view sets its attributes and order. CleanUp deletes the derived queries and is not
 * called by Setup.
 */
using MqCenCore;
using MqUtilsNET;
using System;
using System.Collections.Generic;
using System.Linq;
using VNDBUtils;
using VNDBUtils.VNDataStore;
using static VNDBUtils.SQLStatementBuilder;

namespace RoutingServiceElbetix
{
    public class CustomerCaseSetup
    {
        /// <summary>
        /// Replacement organization name that SetEmailLogosAndOrgName writes into the mail
        /// templates.
        /// </summary>
        private const string ORG_NAME = "Nortia";
        private VNProject _project;
        /// <summary>
        /// Caption suffixes that mark derived queries. They are appended to new query names, used
        /// to skip already-derived queries, and matched by CleanUp when deleting.
        /// </summary>
        const string QRY_SUFFIX_INDIV = "- P. Físicas";
        const string QRY_SUFFIX_ORGS = "- P. Morales";

        public CustomerCaseSetup(VNProject project)
        {
            this._project = project;
        }

        /// <summary>
        /// Runs every configuration step in order. Any exception that a step does not catch itself
        /// lands in the catch below, and every step after it is skipped.
        /// </summary>
        public void Setup()
        {
            try
            {
                MqEventLog.LogInformation("CustomerCaseSetup.Setup ");
                this._project.FieldsManager.UseNativeCode = true;

                Setup_Fields();
                Setup_Choices();
                Setup_Queries();
                Setup_WebViews();
                SetupBusinessRules();

                // Runs last, after all project structure changes are done.
                SetEmailLogosAndOrgName();

            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
        }

        /// <summary>
        /// Fetches the fields manager once and hands it to each field step. This method has its own
        /// catch, so a failure here is logged and Setup still goes on to choices, queries and
        /// views.
        /// </summary>
        private void Setup_Fields()
        {
            try
            {
                MqEventLog.LogInformation("CustomerCaseSetup.SetupFields Running");

                DtsFieldsMgr fldMgr = this._project.FieldsManager;

                Setup_Field_Medio_de_Recepcion(fldMgr);
                Setup_Field_Product(fldMgr);
                Setup_Field_Solicitud(fldMgr); 

                Setup_Fields_Tab_CallCenterBottom(fldMgr);

                MqEventLog.LogInformation("CustomerCaseSetup.SetupFields Finished");
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
        }

        private void Setup_Choices()
        {
            Setup_Choice_Workteam();
        }

        /// <summary>
        /// Adds four reception-medium choices to the field in one call.
        /// </summary>
        private void Setup_Field_Medio_de_Recepcion(DtsFieldsMgr fldMgr)
        {
            Field f = this._project.Fields.GetField(CustomerCase.DtsFields.Medio_de_Recepcion);
            var choices =new string[] {
                  "Oficina Corporativa"
                , "Reserva de cuenta"
                , "Mensajería"
                , "Ejecutivo de Relación o Promotor"
            };
            f.ChoiceValues.AddChoicesToDB(choices);
        }

        /// <summary>
        /// Renames four roles, selected by fixed numeric role ID, through a RolesMgr bound to the
        /// project's session.
        /// </summary>
        private void Setup_Choice_Workteam()
        {
            var rolesMgr = new RolesMgr(this._project.Session);
            rolesMgr.Rename(10015, "Back Office Nortia");
            rolesMgr.Rename(10010, "Nortia GDL");
            rolesMgr.Rename(18, "Promoción Nortia");
            rolesMgr.Rename(10014, "Seguridad Nortia");
        }

        /// <summary>
        /// Changes both the caption and the label caption of the Product field with a direct UPDATE
        /// on tblDtsFields, keyed by the field's ID. It then adds one choice value.
        /// </summary>
        private void Setup_Field_Product(DtsFieldsMgr fldMgr)
        {
            //Renombrar "Product" a "Producto"
            Field fld = this._project.Fields.GetField(CustomerCase.DtsFields.Product);
            var b = new VNDBUtils.SQLStatementBuilder();
            b.Start_Update("tblDtsFields");
            b.AddUpdateSet("tCaption", "Producto");
            b.AddUpdateSet("tLabelCaption", "Producto");
            b.AddEqualCondition("nID", CustomerCase.DtsFields.Product.ID);
            // The update runs against the Data data store, not through the Field object fetched
            // above.
            this._project.DataStore(VNDBUtils.VNDataStore.DataStoreType.Data).ExecuteNonQuery(b);

            var choice = new ChoiceValue();
            // The choice gets a fixed ID instead of one taken from the project.
            choice.ID = -5554;
            choice.Name = "NortiaNet";
            fld.ChoiceValues.AddChoiceToDB(choice);
           

        }

        /// <summary>
        /// Adds sixteen request-type choices to the Solicitud field.
        /// </summary>
        private void Setup_Field_Solicitud(DtsFieldsMgr fldMgr)
        {
            string[] choices = new [] {
                  "Proyección de cuenta"
                , "Reserva de cuenta"
                , "Rastreo de operación"
                , "Emisión de cheque"
                , "Soporte (Banca NortiaNet)"
                , "Solicitud token(Banca NortiaNet)"
                , "Restablecimiento de contraseña (Banca NortiaNet)"
                , "Carta instrucción"
                , "Welcome"
                , "Stop Payment"
                , "Entrega de documentos"
                , "Exensión de Comisiones"
                , "Contratos"
                , "Reverso de Comisiones"
                , "Cambio de producto"
                , "Bloqueo/desbloqueo de cuenta"
            };
            var fldSolicitud = this._project.Fields.GetField(CustomerCase.DtsFields.Solicitud);
            fldSolicitud.ChoiceValues.AddChoicesToDB(choices);
        }

        /// <summary>
        /// Tab IDs as stored for the web views. The values skip numbers, so each member must keep
        /// its explicit value; its position in the list does not matter. Members are cast to int
        /// when passed to SetOrder and AddDuplicateInTab.
        /// </summary>
        private enum Tabs
        {
              Ticket = 0
            , General = 1
            , Detalle = 3
            , Reclamación_CNBV = 4
            , Resolución = 5
            , Contacto = 9
            , SLA = 10
            , Sistema = 11
            , Casos_Relacionados = 12
            , Encuesta = 13
            , Tareas = 14
            , Tasks_Popup = 15
            , Related_Changes = 16
            , Nuevo_Ticket = 19
            , Activity = 20
            , Contact = 21
            , Inventory = 22
            , Child_Issues = 23
            , Bitácora = 24
            , Información_general_del_cliente = 25
            , Reposicion_de_Tarjeta = 27
            , Información_de_Envío = 28
            , Información_de_Envío_Recepción_de_NIP = 29
            , Bloqueo_de_Tarjeta = 30
            , Desbloqueo_de_Tarjeta = 31
            , Ordenar_nuevo_NIP = 32
            , Activación_De_Tarjeta = 33
            , Reporte_Robo_Extravio_de_tarjeta = 34
            , Consulta_Saldos_Cuenta_Corriente = 35
            , Informacion_general_de_la_cuenta_Corriente = 36
            , Busqueda_de_transacciones_cuenta_Corriente = 37
            , Aclaracion_Monetaria_Prosa = 38
            , Reclamacion_Monetaria_Prosa = 39
            , Aclaracion_Monetaria_Elbetix = 40
            , Reclamacion_Monetaria_Elbetix = 41
            , Reclamacion_NO_Monetaria_Elbetix = 42
            , Aclaracion_NO_Monetaria_Elbetix = 43
            , Asuntos_Generales = 44
            , CallCenter_Bottom = 45
        }

        /// <summary>
        /// Each view step has its own catch, so a failure in the Call Center view still lets the
        /// customer support view be set.
        /// </summary>
        private void Setup_WebViews()
        {
            Setup_WebView_CallCenter();
            Setup_WebView_CustomerSupport();
        }

        /// <summary>
        /// Reshapes the view with ID 5. It removes two description fields, moves Attachments to the
        /// Bitácora tab, then builds the CallCenter_Bottom tab from Cause_CallCenterBottom followed
        /// by duplicates of Description, ActivityLog, External_Comments_Log, Date_Of_Restitution
        /// and Resolution. viewFieldOrder collects their IDs in that order and is applied once at
        /// the end. A duplicate that comes back null drops out of the order. For example, if only
        /// the Description duplicate fails, the tab is ordered with five IDs instead of six.
        /// </summary>
        private void Setup_WebView_CallCenter()
        {
            MqEventLog.LogInformation("Starting");
            try
            {
                WebView view = this._project.WebViews.Find(v => v.ID == 5);
                if (view != null)
                {

                    // Removing fields
                    view.FieldsMgr.RemoveFromDB(CustomerCase.DtsFields.Description_NonMonetaryClarification);
                    view.FieldsMgr.RemoveFromDB(CustomerCase.DtsFields.Description_NonMonetaryClaim);
                    view.FieldsMgr.SetOrder(new[] { CustomerCase.DtsFields.Attachments.ID }, (int)Tabs.Bitácora, true);

                    WebViewField createField = null;
                    List<int> viewFieldOrder = new List<int>();
                    // This ID always goes first in the order, even when the field is not found in
                    // the view just below.
                    viewFieldOrder.Add(CustomerCase.DtsFields.Cause_CallCenterBottom.ID);
                    createField = view.FieldsMgr.GetField(CustomerCase.DtsFields.Cause_CallCenterBottom);
                    if (createField != null)
                    {
                        // The cause field is made required and given the memo width.
                        createField.Attributes.SetValue(FieldAttribute.AttributeTypeEnum.RequiredState, ((int)FieldAttribute.RequiredStateChoices.ValueRequired).ToString());
                        createField.Attributes.SetValue(FieldAttribute.AttributeTypeEnum.Width, "MemoFieldWidth");
                    }

                    // The Description duplicate gets no attributes; it only takes its place in the
                    // order.
                    Field dupField = view.FieldsMgr.AddDuplicateInTab(CustomerCase.DtsFields.Description, (int)Tabs.CallCenter_Bottom);
                    if (dupField != null)
                    {
                        viewFieldOrder.Add(dupField.ID);
                    }

                    Field f = view.FieldsMgr.AddDuplicateInTab(CustomerCase.DtsFields.ActivityLog, (int)Tabs.CallCenter_Bottom);
                    if (f != null)
                    {
                        createField = view.FieldsMgr.GetField(f);
                        // When the duplicate is not yet in the view it is added, then read back, so
                        // the read-only attributes are applied on the first run too.
                        if (createField == null)
                        {
                            view.FieldsMgr.AddAndSave(f);
                            createField = view.FieldsMgr.GetField(f);
                        }

                        if (createField != null)
                        {
                            // Read-only flag plus the read-only memo template. The same pair is
                            // applied to External_Comments_Log and Resolution.
                            createField.Attributes.SetValue(FieldAttribute.AttributeTypeEnum.ReadOnly, "yes");
                            createField.Attributes.SetValue(FieldAttribute.AttributeTypeEnum.PagetplValue, "MemoRO.htmpl");
                        }
                        // The ID is added even when createField is still null, so the field keeps
                        // its slot in the order.
                        viewFieldOrder.Add(f.ID);
                    }
                    else
                    {
                        MqEventLog.LogWarning("Could not set up field ActivityLog in bottom tab.");
                    }

                    Field f2 = view.FieldsMgr.AddDuplicateInTab(CustomerCase.DtsFields.External_Comments_Log, (int)Tabs.CallCenter_Bottom);
                    if (f2 != null)
                    {
                        createField = view.FieldsMgr.GetField(f2);
                        if (createField == null)
                        {
                            view.FieldsMgr.AddAndSave(f2);
                            createField = view.FieldsMgr.GetField(f2);
                        }
                        if (createField != null)
                        {
                            createField.Attributes.SetValue(FieldAttribute.AttributeTypeEnum.ReadOnly, "yes");
                            createField.Attributes.SetValue(FieldAttribute.AttributeTypeEnum.PagetplValue, "MemoRO.htmpl");
                        }
                        viewFieldOrder.Add(f2.ID);
                    }
                    else
                    {
                        MqEventLog.LogWarning("Could not set up field External_Comments_Log in bottom tab.");
                    }

                    // Date_Of_Restitution
                    Field f3 = view.FieldsMgr.AddDuplicateInTab(CustomerCase.DtsFields.Date_Of_Restitution, (int)Tabs.CallCenter_Bottom);
                    if (f3 != null)
                    {
                        createField = view.FieldsMgr.GetField(f3);
                        if (createField == null)
                        {
                            view.FieldsMgr.AddAndSave(f3);
                            createField = view.FieldsMgr.GetField(f3);
                        }
                        if (createField != null)
                        {
                            // Date_Of_Restitution gets only the read-only flag, without the memo
                            // template used by its neighbours.
                            createField.Attributes.SetValue(FieldAttribute.AttributeTypeEnum.ReadOnly, "yes");
                        }
                        viewFieldOrder.Add(f3.ID);
                    }
                    else
                    {
                        MqEventLog.LogWarning("Could not set up field Date_Of_Restitution in bottom tab.");
                    }

                    // Resolution
                    Field f4 = view.FieldsMgr.AddDuplicateInTab(CustomerCase.DtsFields.Resolution, (int)Tabs.CallCenter_Bottom);
                    if (f4 != null)
                    {
                        createField = view.FieldsMgr.GetField(f4);
                        if (createField == null)
                        {
                            view.FieldsMgr.AddAndSave(f4);
                            createField = view.FieldsMgr.GetField(f4);
                        }
                        if (createField != null)
                        {
                            createField.Attributes.SetValue(FieldAttribute.AttributeTypeEnum.ReadOnly, "yes");
                            createField.Attributes.SetValue(FieldAttribute.AttributeTypeEnum.PagetplValue, "MemoRO.htmpl");
                        }
                        viewFieldOrder.Add(f4.ID);
                    }
                    else
                    {
                        MqEventLog.LogWarning("Could not set up field Resolution in bottom tab.");
                    }

                    // A single SetOrder call fixes the whole bottom tab in the order collected
                    // above.
                    view.FieldsMgr.SetOrder(viewFieldOrder.ToArray(), (int)Tabs.CallCenter_Bottom, true);
                }
                else
                {
                    MqEventLog.LogWarning("Could not load view Call Center");
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }
            // Logged outside the try, so it also appears after a caught exception.
            MqEventLog.LogInformation("Finished");
        }

        /// <summary>
        /// Adds the Is_Identity_Theft field to the view with ID 31. If that view is missing,
        /// nothing is added and no warning is logged.
        /// </summary>
        private void Setup_WebView_CustomerSupport()
        {
            MqEventLog.LogInformation("Starting");
            try
            {
                WebView view = this._project.WebViews.Find(v => v.ID == 31);
                if (view != null)
                {
                    view.FieldsMgr.AddAndSave(CustomerCase.DtsFields.Is_Identity_Theft);
                }
            }
            catch (Exception ex)
            {
                MqEventLog.LogError(ex);
            }

            MqEventLog.LogInformation("Finished");
        }

        private void SetupBusinessRules()
        {
        }

        /// <summary>
        /// Defines or updates the Cause_CallCenterBottom field through the fields manager, passing
        /// three fixed numeric IDs.
        /// </summary>
        private void Setup_Fields_Tab_CallCenterBottom(DtsFieldsMgr fldMgr)
        {
            DtsFieldDef newFldDef = new DtsFieldDef(CustomerCase.DtsFields.Cause_CallCenterBottom);
            fldMgr.AddOrUpdate(newFldDef, new[] { 31, 22, 20 });
        }

        /// <summary>
        /// Organizations run before individuals. Both passes read view 31's query list and skip
        /// captions ending in either suffix, so the individuals pass does not derive copies from
        /// the queries the organizations pass just created.
        /// </summary>
        private void Setup_Queries()
        {
            this._project.Queries.UpdateTable();
            Setup_Queries_Organizations();
            Setup_Queries_Individuals();
        }

        private void Setup_Queries_Organizations()
        {
            // Organization filter: Source is not PortalCustomer, or Source is null.
            var webView = _project.WebViews.Find(v => (v.ID == 31));

            var cexpCol = new ConditionExpressionCollection();
            cexpCol.AndNotEquals(
                    this._project.Fields.GetField(CustomerCase.DtsFields.Source), (int)MqCenCore.UserAccount.SecurityType.PortalCustomer, true);
            // The last row's connector is switched to Or, and the IsNull check is nested in
            // parentheses with that row. Cases with no Source therefore count as organizations.
            cexpCol.Last().AndOr = "Or";
            var cexpCol2 = new ConditionExpressionCollection();
            cexpCol2.OrIsNull(this._project.Fields.GetField(CustomerCase.DtsFields.Source));
            cexpCol.InsertToBeInsideParenthesesWithParent_LastRow(cexpCol2);

            Setup_Queries_FilterQueriesInView(
                QRY_SUFFIX_ORGS
                , cexpCol        
                , webView
                , new string[] { QRY_SUFFIX_INDIV, QRY_SUFFIX_ORGS }
                );
        }

        private void Setup_Queries_Individuals()
        {
            var webView = _project.WebViews.Find(v => (v.ID == 31));

            var cexpCol = new ConditionExpressionCollection();
            // Individual filter: Source equals PortalCustomer.
            cexpCol.AndEquals(
                    this._project.Fields.GetField(CustomerCase.DtsFields.Source), (int)UserAccount.SecurityType.PortalCustomer, true);

            Setup_Queries_FilterQueriesInView(
                QRY_SUFFIX_INDIV
                , cexpCol
                , webView
                , new string[] { QRY_SUFFIX_INDIV, QRY_SUFFIX_ORGS }
                );
      }

        /// <summary>
        /// For each query in the view whose caption does not end in an excluded suffix, creates a
        /// query named caption plus suffix. The new query starts from the source query's conditions
        /// and has additionalFilter ANDed on. Example: a query captioned "Open" with
        /// QRY_SUFFIX_ORGS becomes "Open- P. Morales", since the suffix is appended with no space.
        /// A null view does nothing.
        /// </summary>
        private void Setup_Queries_FilterQueriesInView(string suffixCaption, ConditionExpressionCollection additionalFilter, WebView view, string[] excludeQueriesWithSuffix)
        {
            // s collects a log trace across the loop. It is written once at the end, and only when
            // the view is not null.
            var s =
                (@"Creating derived queries in view " + view?.Name + " with suffix " + suffixCaption + " and filter:"
                    + additionalFilter?.Print());

            if (view != null)
            {

                // ToList iterates a separate list, so queries added to the view during the loop do
                // not change what is iterated.
                foreach (VNQuery qryCopyFrom in view.Queries.ToList())
                {
                    if (qryCopyFrom != null)
                    {
                        // Culture-aware, case-insensitive suffix test. A null or empty result
                        // means the source query is not itself a derived query.
                        string caption = excludeQueriesWithSuffix.FirstOrDefault(n => qryCopyFrom.Caption.EndsWith(n, StringComparison.CurrentCultureIgnoreCase));
                        s += "\nChecking if a new query should be created derived from: " + qryCopyFrom.Caption;
                        if (string.IsNullOrEmpty(caption))
                        {
                            s += "\nCreating a query derived from: [" + qryCopyFrom.Caption + "]. Checking if it doesn't exist already...";
                            var nameForQuery = qryCopyFrom.Caption + suffixCaption;
                            // A query with this name already existing is left alone, so repeated
                            // runs do not create a second copy.
                            if (this._project.Queries.Get(nameForQuery) == null)
                            {
                                s += "\nCreating a new query named: [" + nameForQuery + "].";
                                var qryNew = new VNQuery();
                                qryNew.ID = this._project.Queries.GetNextID();
                                qryNew.Name = nameForQuery;
                                qryNew.Caption = nameForQuery;
                                qryNew.ConditionExpressions = qryCopyFrom.ConditionExpressions.Clone();

                                // Only when a filter is given is the new query saved and attached
                                // to the view. With a null filter the object is built and then
                                // discarded.
                                if (additionalFilter != null)
                                {
                                    // The result is the source conditions AND the filter. For
                                    // organizations that is: source conditions AND (Source not
                                    // PortalCustomer OR Source null).
                                    qryNew.ConditionExpressions.Append(additionalFilter, "And");
                                    s += " with conditions: [" + qryNew.ConditionExpressions.Print() + "].";
                                    qryNew.AddToDB(this._project);
                                    view.Add(qryNew);
                                }

                            }
                            else
                            {
                                s += "\nThe query exists already [" + nameForQuery + "].";
                            }
                        }
                    }
                }
                MqEventLog.LogInformation(s, MqEventLog.EventLogLevel.Info);
            }
        }

        private void Setup_Field_UserLinkedFields(DtsFieldsMgr fldMgr)
        {

        }

        /// <summary>
        /// Deletes queries matching "%" followed by each suffix, the same suffixes Setup_Queries
        /// appends.
        /// </summary>
        public void CleanUp()
        {
            _project.Queries.Delete("%- P. Físicas");
            _project.Queries.Delete("%- P. Morales");
        }

        /// <summary>
        /// Initializes and loads the project's mail templates. Only when Load reports success does
        /// it replace the old organization name, two mail addresses and the web address with the
        /// new ones, then set the logo.
        /// </summary>
        public void SetEmailLogosAndOrgName()
        {
            string textToReplace;
            string textToUse;
            textToReplace = "Alrorix Banco";
            textToUse = ORG_NAME;
            MqEventLog.LogInformation("Updating name to " + textToUse);

            var logoNew = "https://www.vendor.example/customer/nortia/logo.png";

            // Initialize binds the collection to the session and project; it has to come before
            // Load.
            var templates = new MqRulesNET.MqMailTemplateCollection();
           
            templates.Initialize(_project.Session, _project);
           
            if (templates.Load())
            {
                templates.ReplaceText(textToReplace, textToUse);

                textToReplace = "quejas@alrorix.com.mx";
                textToUse = "quejas@nortia.example";
                templates.ReplaceText(textToReplace, textToUse);

                textToReplace = "postventa@alrorix.com.mx";
                textToUse = "postventa@nortia.example";
                templates.ReplaceText(textToReplace, textToUse);

                textToReplace = "www.alrorix.com.mx";
                textToUse = "www.nortia.example";
                templates.ReplaceText(textToReplace, textToUse);

                templates.SetLogo(logoNew);
            }
        }

    }
}
