// Stand-in for the help-desk product's MqCenCore client library (sessions, projects, fields,
// views, queries, roles and user accounts), which no package registry serves. Only the members
// that Back end calls, held in memory for the whole process and logged at each write. The
// customer-case project holds views 5 and 31 (31 with three queries), roles 18, 10010, 10014 and
// 10015 and two mail templates; fields are made from their declarations on demand.
using System;
using System.Collections.Generic;
using System.Linq;
using MqRulesNET;
using MqUtilsNET;
using VNDBUtils;
using VNDBUtils.VNDataStore;

namespace MqCenCore
{
    public class MqCensusSessionCore
    {
        public ProjectCollection Projects { get; private set; }

        public MqCensusSessionCore()
        {
            Projects = new ProjectCollection(this);
        }

        /// <summary>
        /// There is no sign-in to pass: the session opens.
        /// </summary>
        public bool OpenTrustedSession(string user, string sessionFile, string password)
        {
            MqEventLog.LogInformation("Session opened for " + user);
            return true;
        }
    }

    public class ProjectCollection
    {
        private static readonly Dictionary<VNProject.ProjTemplate, VNProject> _projects = new Dictionary<VNProject.ProjTemplate, VNProject>();
        private readonly MqCensusSessionCore _session;

        internal ProjectCollection(MqCensusSessionCore session)
        {
            _session = session;
        }

        public VNProject Get(VNProject.ProjTemplate template)
        {
            lock (_projects)
            {
                VNProject project;
                if (!_projects.TryGetValue(template, out project))
                {
                    project = new VNProject(template);
                    _projects.Add(template, project);
                }
                project.Session = _session;
                return project;
            }
        }
    }

    public class VNLogonInfoFile
    {
        public string User { get; private set; }
        public string CenSessionFile { get; private set; }

        public VNLogonInfoFile(string path)
        {
            User = "service";
            CenSessionFile = path;
        }

        public static string GetServiceLogonInfoFile()
        {
            return "service.logon";
        }
    }

    public class VNProject
    {
        public enum ProjTemplate
        {
            UserAccounts,
            CustomerCases
        }

        private readonly Dictionary<DataStoreType, DataStore> _dataStores = new Dictionary<DataStoreType, DataStore>();

        public MqCensusSessionCore Session { get; internal set; }
        public FieldCollection Fields { get; } = new FieldCollection();
        public DtsFieldsMgr FieldsManager { get; }
        public List<WebView> WebViews { get; } = new List<WebView>();
        public VNQueryCollection Queries { get; }
        public List<MailTemplate> MailTemplates { get; } = new List<MailTemplate>();
        public List<DtsRecord> Records { get; } = new List<DtsRecord>();

        internal VNProject(ProjTemplate template)
        {
            FieldsManager = new DtsFieldsMgr(Fields);
            Queries = new VNQueryCollection(WebViews);
            if (template == ProjTemplate.CustomerCases)
            {
                var description = Fields.GetField(new DeclaredDtsField(29, "mDetailedDescription", "Description"));
                var view5 = new WebView(5, "Call Center", Fields);
                view5.FieldsMgr.Fields.Add(new WebViewField(description, 1));
                view5.FieldsMgr.Fields.Add(new WebViewField(Fields.GetField(new DeclaredDtsField(32, "tAttachments")), 1));
                view5.FieldsMgr.Fields.Add(new WebViewField(Fields.GetField(new DeclaredDtsField(10954, "mDetailedDescription")), 42));
                view5.FieldsMgr.Fields.Add(new WebViewField(Fields.GetField(new DeclaredDtsField(10949, "mDetailedDescription")), 43));
                var view31 = new WebView(31, "Customer Support", Fields);
                view31.FieldsMgr.Fields.Add(new WebViewField(description, 1));
                WebViews.Add(view5);
                WebViews.Add(view31);

                var status = Fields.GetFirstField("nStatus", TableRelationshipType.AnySource);
                var names = new[] { "Abiertos", "Cerrados", "En espera" };
                for (int i = 0; i < names.Length; i++)
                {
                    var qry = new VNQuery { ID = Queries.GetNextID(), Name = names[i], Caption = names[i] };
                    qry.ConditionExpressions.AndEquals(status, i + 1, true);
                    qry.AddToDB(this);
                    view31.Add(qry);
                }

                MailTemplates.Add(new MailTemplate { Name = "Caso creado", Body = "Alrorix Banco registró su caso. Quejas: quejas@alrorix.com.mx. Visite www.alrorix.com.mx", Logo = "" });
                MailTemplates.Add(new MailTemplate { Name = "Caso resuelto", Body = "Alrorix Banco resolvió su caso. Postventa: postventa@alrorix.com.mx", Logo = "" });
            }
        }

        public DataStore DataStore(DataStoreType type)
        {
            if (!_dataStores.ContainsKey(type))
            {
                _dataStores.Add(type, new DataStore());
            }
            return _dataStores[type];
        }
    }

    public class Field
    {
        public int ID { get; internal set; }
        public string Name { get; internal set; }
        /// <summary>
        /// For a duplicate, the ID of the field it copies and the tab it was made for.
        /// </summary>
        public int SourceID { get; internal set; }
        public int Tab { get; internal set; }
        public ChoiceValueCollection ChoiceValues { get; }

        internal Field(int id, string name)
        {
            ID = id;
            Name = name;
            SourceID = id;
            ChoiceValues = new ChoiceValueCollection(this);
        }
    }

    public class FieldCollection : List<Field>
    {
        /// <summary>
        /// The declared field, made on first use.
        /// </summary>
        public Field GetField(DeclaredDtsField declared)
        {
            return Find(f => f.ID == declared.ID) ?? Make(declared.ID, declared.Name);
        }

        public Field GetFirstField(string name, TableRelationshipType relationship)
        {
            return Find(f => f.Name == name) ?? Make(NextID(), name);
        }

        internal Field Make(int id, string name)
        {
            var field = new Field(id, name);
            Add(field);
            return field;
        }

        internal int NextID()
        {
            return Count == 0 ? 1 : Math.Max(this.Max(f => f.ID), 100000) + 1;
        }
    }

    public class ChoiceValue
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }

    public class ChoiceValueCollection : List<ChoiceValue>
    {
        private readonly Field _field;

        internal ChoiceValueCollection(Field field)
        {
            _field = field;
        }

        /// <summary>
        /// Names the field holds already are left as they are.
        /// </summary>
        public void AddChoicesToDB(string[] names)
        {
            foreach (var name in names)
            {
                AddChoiceToDB(new ChoiceValue { ID = Count == 0 ? 1 : this.Max(c => c.ID) + 1, Name = name });
            }
        }

        public void AddChoiceToDB(ChoiceValue choice)
        {
            if (!Exists(c => c.Name == choice.Name))
            {
                Add(choice);
                MqEventLog.LogInformation("Field " + _field.Name + ": choice " + choice.ID + " [" + choice.Name + "] added");
            }
        }
    }

    public class RolesMgr
    {
        public static Dictionary<int, string> Names { get; } = new Dictionary<int, string>
        {
            { 18, "Promoción" }, { 10010, "GDL" }, { 10014, "Seguridad" }, { 10015, "Back Office" }
        };

        public RolesMgr(MqCensusSessionCore session)
        {
        }

        public void Rename(int id, string name)
        {
            if (!Names.ContainsKey(id))
            {
                throw new ArgumentException("No role " + id);
            }
            MqEventLog.LogInformation("Role " + id + " renamed from [" + Names[id] + "] to [" + name + "]");
            Names[id] = name;
        }
    }

    public class DtsFieldDef
    {
        public DeclaredDtsField Declaration { get; private set; }

        public DtsFieldDef(DeclaredDtsField declaration)
        {
            Declaration = declaration;
        }
    }

    public class DtsFieldsMgr
    {
        private readonly FieldCollection _fields;

        public bool UseNativeCode { get; set; }
        /// <summary>
        /// Field ID to the IDs that its definition was made for.
        /// </summary>
        public Dictionary<int, int[]> Definitions { get; } = new Dictionary<int, int[]>();

        internal DtsFieldsMgr(FieldCollection fields)
        {
            _fields = fields;
        }

        public void AddOrUpdate(DtsFieldDef definition, int[] ids)
        {
            _fields.GetField(definition.Declaration);
            Definitions[definition.Declaration.ID] = ids;
            MqEventLog.LogInformation("Field definition " + definition.Declaration.ID + " [" + string.Join(" / ", definition.Declaration.Labels) + "] for " + string.Join(", ", ids));
        }
    }

    public class FieldAttribute
    {
        public enum AttributeTypeEnum
        {
            RequiredState,
            Width,
            ReadOnly,
            PagetplValue
        }

        public enum RequiredStateChoices
        {
            ValueRequired = 1
        }
    }

    public class FieldAttributeCollection : Dictionary<FieldAttribute.AttributeTypeEnum, string>
    {
        public void SetValue(FieldAttribute.AttributeTypeEnum type, string value)
        {
            this[type] = value;
            MqEventLog.LogInformation("Attribute " + type + " = " + value);
        }
    }

    public class WebViewField
    {
        public Field Field { get; private set; }
        public int Tab { get; internal set; }
        public int Order { get; internal set; }
        public FieldAttributeCollection Attributes { get; } = new FieldAttributeCollection();

        internal WebViewField(Field field, int tab)
        {
            Field = field;
            Tab = tab;
        }
    }

    public class WebViewFieldsMgr
    {
        private readonly WebView _view;
        private readonly FieldCollection _projectFields;

        public List<WebViewField> Fields { get; } = new List<WebViewField>();

        internal WebViewFieldsMgr(WebView view, FieldCollection projectFields)
        {
            _view = view;
            _projectFields = projectFields;
        }

        public WebViewField GetField(DeclaredDtsField declared)
        {
            return Fields.Find(f => f.Field.ID == declared.ID);
        }

        public WebViewField GetField(Field field)
        {
            return Fields.Find(f => f.Field.ID == field.ID);
        }

        public void RemoveFromDB(DeclaredDtsField declared)
        {
            Fields.RemoveAll(f => f.Field.ID == declared.ID);
            Log("field " + declared.ID + " removed");
        }

        /// <summary>
        /// The view's duplicate of the field in that tab, else a new project field that copies it
        /// and is not in the view yet.
        /// </summary>
        public Field AddDuplicateInTab(DeclaredDtsField declared, int tab)
        {
            var existing = Fields.Find(f => f.Field.SourceID == declared.ID && f.Field.ID != declared.ID && f.Tab == tab);
            if (existing != null)
            {
                return existing.Field;
            }
            var duplicate = _projectFields.Make(_projectFields.NextID(), declared.Name);
            duplicate.SourceID = declared.ID;
            duplicate.Tab = tab;
            return duplicate;
        }

        public void AddAndSave(Field field)
        {
            if (GetField(field) == null)
            {
                Fields.Add(new WebViewField(field, field.Tab));
                Log("field " + field.ID + " [" + field.Name + "] added to tab " + field.Tab);
            }
        }

        public void AddAndSave(DeclaredDtsField declared)
        {
            AddAndSave(_projectFields.GetField(declared));
        }

        /// <summary>
        /// Puts the fields in the tab in the given order, adding those of the project that the
        /// view lacks.
        /// </summary>
        public void SetOrder(int[] fieldIDs, int tab, bool save)
        {
            for (int i = 0; i < fieldIDs.Length; i++)
            {
                var viewField = Fields.Find(f => f.Field.ID == fieldIDs[i]);
                if (viewField == null)
                {
                    viewField = new WebViewField(_projectFields.Find(f => f.ID == fieldIDs[i]), tab);
                    Fields.Add(viewField);
                }
                viewField.Tab = tab;
                viewField.Order = i;
            }
            Log("tab " + tab + " ordered: " + string.Join(", ", fieldIDs));
        }

        private void Log(string text)
        {
            MqEventLog.LogInformation("View " + _view.ID + ": " + text);
        }
    }

    public class WebView
    {
        public int ID { get; private set; }
        public string Name { get; private set; }
        public WebViewFieldsMgr FieldsMgr { get; private set; }

        public List<VNQuery> Queries { get; } = new List<VNQuery>();

        internal WebView(int id, string name, FieldCollection projectFields)
        {
            ID = id;
            Name = name;
            FieldsMgr = new WebViewFieldsMgr(this, projectFields);
        }

        public void Add(VNQuery query)
        {
            Queries.Add(query);
            MqEventLog.LogInformation("View " + ID + ": query [" + query.Name + "] added");
        }

        internal void Remove(VNQuery query)
        {
            Queries.Remove(query);
        }
    }

    public class VNQuery
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public ConditionExpressionCollection ConditionExpressions { get; set; } = new ConditionExpressionCollection();

        public void AddToDB(VNProject project)
        {
            project.Queries.Add(this);
            MqEventLog.LogInformation("Query " + ID + " [" + Name + "] saved: " + ConditionExpressions.Print());
        }
    }

    public class VNQueryCollection : List<VNQuery>
    {
        private readonly List<WebView> _views;

        internal VNQueryCollection(List<WebView> views)
        {
            _views = views;
        }

        public void UpdateTable()
        {
            MqEventLog.LogInformation("Queries: " + Count + " loaded");
        }

        public VNQuery Get(string name)
        {
            return Find(q => q.Name == name);
        }

        public int GetNextID()
        {
            return Count == 0 ? 1 : this.Max(q => q.ID) + 1;
        }

        /// <summary>
        /// Deletes the queries whose name matches; a leading % matches any beginning.
        /// </summary>
        public void Delete(string namePattern)
        {
            Predicate<VNQuery> matches = q => namePattern.StartsWith("%") ? q.Name.EndsWith(namePattern.Substring(1)) : q.Name == namePattern;
            foreach (var query in FindAll(matches))
            {
                Remove(query);
                _views.ForEach(v => v.Remove(query));
                MqEventLog.LogInformation("Query " + query.ID + " [" + query.Name + "] deleted");
            }
        }
    }

    public class UserAccount
    {
        public enum SecurityType
        {
            SupportCustomer = 2,
            PortalCustomer = 3
        }

        public class DtsFields
        {
            public static DeclaredDtsField Full_Name = new DeclaredDtsField(2, "Full_Name");
            public static DeclaredDtsField Email_1 = new DeclaredDtsField(3, "Email_1");
            public static DeclaredDtsField First_Name = new DeclaredDtsField(4, "First_Name");
            public static DeclaredDtsField Last_Name = new DeclaredDtsField(5, "Last_Name");
            public static DeclaredDtsField ExternalID = new DeclaredDtsField(6, "ExternalID");
            public static DeclaredDtsField Authentication = new DeclaredDtsField(7, "Authentication");
            public static DeclaredDtsField Security_Type = new DeclaredDtsField(8, "Security_Type");
        }

        public int ID { get; internal set; }
    }

    public class UserAccountCollection
    {
        private readonly VNProject _project;

        public UserAccountCollection(MqCensusSessionCore session)
        {
            _project = session.Projects.Get(VNProject.ProjTemplate.UserAccounts);
        }

        /// <summary>
        /// The first account of that security type whose field holds the value, or null.
        /// </summary>
        public object FindFirstOfType(string fieldName, object value, UserAccount.SecurityType type)
        {
            lock (_project.Records)
            {
                var record = _project.Records.Find(r => Equals(r.Get(fieldName), value) && Equals(r.Get(UserAccount.DtsFields.Security_Type.Name), (int)type));
                return record == null ? null : new UserAccount { ID = record.ID };
            }
        }
    }

    public class FieldValueCollection : Dictionary<string, object>
    {
        public FieldValueCollection(VNProject project)
        {
        }

        public void Add(DeclaredDtsField field, object value)
        {
            this[field.Name] = value;
        }

        public void Add(Field field, object value)
        {
            this[field.Name] = value;
        }
    }

    public class DtsRecord
    {
        public int ID { get; private set; }
        public FieldValueCollection Values { get; private set; }

        public DtsRecord(MqCensusSessionCore session, VNProject project, int id)
        {
            ID = id;
        }

        public object Get(string fieldName)
        {
            object value;
            return Values != null && Values.TryGetValue(fieldName, out value) ? value : null;
        }

        /// <summary>
        /// Stores the values as a new record and returns its ID, the next after the last.
        /// </summary>
        public static int CreateNew(VNProject project, FieldValueCollection values)
        {
            lock (project.Records)
            {
                var record = new DtsRecord(project.Session, project, project.Records.Count + 1) { Values = values };
                project.Records.Add(record);
                MqEventLog.LogInformation("Record " + record.ID + " created: " + string.Join(", ", values.Select(v => v.Key + "=" + v.Value)));
                return record.ID;
            }
        }
    }
}
