using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace VelriRen.MyobLiveIntegration.CW
{
    /// <summary>A table whose rows are of the typed row class TRow.</summary>
    public class TypedTable<TRow> : DataTable where TRow : DataRow
    {
        private readonly Func<DataRowBuilder, TRow> _newRow;

        public TypedTable(string name, Func<DataRowBuilder, TRow> newRow, params string[] columns) : base(name)
        {
            _newRow = newRow;
            foreach (var column in columns)
            {
                // "Name:type" where the type is b(ool), d(ecimal) or t (date); plain names are strings.
                var parts = column.Split(':');
                // Any suffix other than b or d, not only t, makes a DateTime column.
                var type = parts.Length == 1 ? typeof(string)
                    : parts[1] == "b" ? typeof(bool) : parts[1] == "d" ? typeof(decimal) : typeof(DateTime);
                Columns.Add(parts[0], type);
            }
            // IsValid needs its default because its getter casts to bool and would throw on
            // DBNull. Rows loaded without these attributes start valid, not excluded and without a
            // message.
            if (Columns.Contains("IsValid")) Columns["IsValid"].DefaultValue = true;
            if (Columns.Contains("Exclude")) Columns["Exclude"].DefaultValue = false;
            if (Columns.Contains("ErrorMessage")) Columns["ErrorMessage"].DefaultValue = string.Empty;
            if (Columns.Contains("ExportStatus")) Columns["ExportStatus"].DefaultValue = string.Empty;
            if (Columns.Contains("btnExportStatus")) Columns["btnExportStatus"].DefaultValue = string.Empty;
        }

        /// <summary>
        /// Together with NewRowFromBuilder, this makes every row of the table a TRow, which callers
        /// cast to ValidatedRow.
        /// </summary>
        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return _newRow(builder);
        }

        /// <summary>Adds a row for each element, each column taken from the attribute of the same name.</summary>
        public void Load(XElement parent, string elementName)
        {
            foreach (var element in parent.Elements(elementName))
            {
                var row = NewRow();
                // Attributes without a matching column are ignored. Columns without an attribute
                // keep their default or DBNull.
                foreach (var attribute in element.Attributes().Where(a => Columns.Contains(a.Name.LocalName)))
                {
                    var column = Columns[attribute.Name.LocalName];
                    // Values are parsed with the invariant culture, so an amount needs a dot and a
                    // bool "True" or "False". An unparsable value throws, and rows already added
                    // stay.
                    row[column] = column.DataType == typeof(string) ? attribute.Value
                        : column.DataType == typeof(DateTime) ? (object)DateTime.Parse(attribute.Value, System.Globalization.CultureInfo.InvariantCulture)
                        : Convert.ChangeType(attribute.Value, column.DataType, System.Globalization.CultureInfo.InvariantCulture);
                }
                Rows.Add(row);
            }
        }
    }

    /// <summary>What every transaction and detail row has: its validity and the reason it is invalid.</summary>
    public class ValidatedRow : DataRow
    {
        protected internal ValidatedRow(DataRowBuilder builder) : base(builder)
        {
        }

        public bool IsValid
        {
            // Throws on DBNull, which the column default of true prevents.
            get { return (bool)this["IsValid"]; }
            set { this["IsValid"] = value; }
        }

        public string ErrorMessage
        {
            get { return this["ErrorMessage"] as string ?? string.Empty; }
            set { this["ErrorMessage"] = value; }
        }

        public string DocumentNumber
        {
            get { return this["DocumentNumber"] as string ?? string.Empty; }
        }

        /// <summary>The detail rows of this transaction (none for a detail row).</summary>
        public DataRow[] Details
        {
            // Only the first child relation counts. Detail tables have none, so a detail row
            // returns an empty array.
            get { return Table.ChildRelations.Count == 0 ? new DataRow[0] : GetChildRows(Table.ChildRelations[0]); }
        }

        /// <summary>Marks the row invalid with the reason, and its parent transaction with it.</summary>
        public void MarkInvalid(string reason)
        {
            IsValid = false;
            // Reasons accumulate, one per line.
            ErrorMessage = string.IsNullOrEmpty(ErrorMessage) ? reason : ErrorMessage + Environment.NewLine + reason;
            // A detail row passes the same reason to its transaction. Transaction tables have no
            // parent relation, so the recursion stops there.
            if (Table.ParentRelations.Count > 0)
                (GetParentRow(Table.ParentRelations[0]) as ValidatedRow)?.MarkInvalid(reason);
        }
    }

    internal static class TypedData
    {
        /// <summary>
        /// IsValid and ErrorMessage are in both lists because ValidatedRow reads them on every row.
        /// </summary>
        public const string TransactionColumns = "Exclude:b,ExportStatus,btnExportStatus,IsValid:b,ErrorMessage,GLEntryRecID";
        public const string DetailColumns = "IsValid:b,ErrorMessage,GLEntryRecID,ParentGLEntryRecID,GLTypeID,Description,Amount:d,Taxable:b,ProjectName,AccountNumber";

        public static void Relate(DataSet dataSet, DataTable parent, DataTable child)
        {
            dataSet.Tables.Add(parent);
            dataSet.Tables.Add(child);
            // Named like Transaction_TransactionDetail and joined on GLEntryRecID =
            // ParentGLEntryRecID. False creates no constraints, so duplicate or orphaned keys are
            // not rejected.
            dataSet.Relations.Add(parent.TableName + "_" + child.TableName, parent.Columns["GLEntryRecID"], child.Columns["ParentGLEntryRecID"], false);
        }
    }
}
