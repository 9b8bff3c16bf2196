// Stand-in for the help-desk product's VNDBUtils client library (field declarations, SQL
// statements, query conditions and the data store), which no package registry serves. Only the
// members that Back end calls. There is no database: the data store keeps and logs each
// statement with its parameter values.
using System.Collections.Generic;
using System.Linq;
using MqCenCore;
using MqUtilsNET;

namespace VNDBUtils
{
    /// <summary>
    /// A field known by its ID, its internal name and its display labels.
    /// </summary>
    public class DeclaredDtsField
    {
        public int ID { get; private set; }
        public string Name { get; private set; }
        public string[] Labels { get; private set; }

        public DeclaredDtsField(int id, string name, params string[] labels)
        {
            ID = id;
            Name = name;
            Labels = labels;
        }
    }

    public enum TableRelationshipType
    {
        AnySource
    }

    /// <summary>
    /// Builds an UPDATE whose values travel as parameters @p0, @p1, ...
    /// </summary>
    public class SQLStatementBuilder
    {
        private string _table;
        private readonly List<string> _sets = new List<string>();
        private readonly List<string> _conditions = new List<string>();

        public List<object> Parameters { get; } = new List<object>();

        public void Start_Update(string table)
        {
            _table = table;
        }

        public void AddUpdateSet(string column, object value)
        {
            _sets.Add(column + " = " + AddParameter(value));
        }

        public void AddEqualCondition(string column, object value)
        {
            _conditions.Add(column + " = " + AddParameter(value));
        }

        private string AddParameter(object value)
        {
            Parameters.Add(value);
            return "@p" + (Parameters.Count - 1);
        }

        public override string ToString()
        {
            return "UPDATE " + _table + " SET " + string.Join(", ", _sets) + " WHERE " + string.Join(" AND ", _conditions);
        }
    }

    /// <summary>
    /// One row of a query's conditions. AndOr joins it to the row before it; Inner rows are
    /// printed inside parentheses with it.
    /// </summary>
    public class ConditionExpression
    {
        public string AndOr { get; set; }
        public string FieldName { get; set; }
        public string Operator { get; set; }
        public object Value { get; set; }
        public ConditionExpressionCollection Inner { get; set; }

        public string Print()
        {
            string text = FieldName + " " + Operator + (Value == null ? "" : " " + Value);
            return Inner == null ? text : "(" + text + " " + Inner.Print(true) + ")";
        }
    }

    public class ConditionExpressionCollection : List<ConditionExpression>
    {
        public void AndEquals(Field field, object value, bool isChoice)
        {
            Add(new ConditionExpression { AndOr = "And", FieldName = field.Name, Operator = "=", Value = value });
        }

        public void AndNotEquals(Field field, object value, bool isChoice)
        {
            Add(new ConditionExpression { AndOr = "And", FieldName = field.Name, Operator = "<>", Value = value });
        }

        public void OrIsNull(Field field)
        {
            Add(new ConditionExpression { AndOr = "Or", FieldName = field.Name, Operator = "IS NULL" });
        }

        public void InsertToBeInsideParenthesesWithParent_LastRow(ConditionExpressionCollection inner)
        {
            this.Last().Inner = inner;
        }

        /// <summary>
        /// Appends copies of the other rows; the first of them joins this collection with andOr.
        /// </summary>
        public void Append(ConditionExpressionCollection other, string andOr)
        {
            var rows = other.Clone();
            if (rows.Count > 0)
            {
                rows[0].AndOr = andOr;
            }
            AddRange(rows);
        }

        public ConditionExpressionCollection Clone()
        {
            var copy = new ConditionExpressionCollection();
            copy.AddRange(this.Select(c => new ConditionExpression { AndOr = c.AndOr, FieldName = c.FieldName, Operator = c.Operator, Value = c.Value, Inner = c.Inner?.Clone() }));
            return copy;
        }

        public string Print()
        {
            return Print(false);
        }

        internal string Print(bool joinFirst)
        {
            return string.Join(" ", this.Select((c, i) => (i > 0 || joinFirst ? c.AndOr + " " : "") + c.Print()));
        }
    }
}

namespace VNDBUtils.VNDataStore
{
    public enum DataStoreType
    {
        Data
    }

    public class DataStore
    {
        /// <summary>
        /// Each statement run, with its parameter values.
        /// </summary>
        public List<string> Executed { get; } = new List<string>();

        public int ExecuteNonQuery(SQLStatementBuilder statement)
        {
            string text = statement + " [" + string.Join(", ", statement.Parameters) + "]";
            Executed.Add(text);
            MqEventLog.LogInformation("DataStore: " + text);
            return 1;
        }
    }
}
