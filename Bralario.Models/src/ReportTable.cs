using System.Collections.Generic;
using Bralario.L10n;

namespace Bralario.Models
{
    /// <summary>
    /// One table that custom reports can read: its name in reports (a view of the database table
    /// AliasOf when that is set, limited by Filter, an SQL condition), how the designer shows it,
    /// whether a report may start from it, the permission its columns need unless they say
    /// otherwise, its columns and its joins to other tables. The Add* methods add a column of one
    /// kind with the format, filter, totalling and alignment that kind takes, and return it (AddDate
    /// returns the columns it adds) so the caller can adjust it.
    /// </summary>
    public class ReportTable
    {
        public ReportTable()
        {
            Columns = new List<ReportTableColumn>();
            Joins = new List<ReportJoin>();
            CanStartFrom = true;
        }

        /// <summary>
        /// A report table named name that reads the database table data.
        /// </summary>
        public ReportTable(string name, string data) : this()
        {
            Name = name;
            AliasOf = data;
        }

        public string Name { get; set; }
        public string AliasOf { get; set; }
        public string Display { get; set; }

        /// <summary>
        /// Put before the column headers to tell the table's columns apart (e.g. "Project").
        /// </summary>
        public string ColumnPrefix { get; set; }

        public bool CanStartFrom { get; set; }
        public bool IsHidden { get; set; }
        public string Filter { get; set; }

        /// <summary>
        /// The SecurityMatrix permission a column needs when it is added without one.
        /// </summary>
        public string DefaultSecurity { get; set; }

        public List<ReportTableColumn> Columns { get; set; }
        public List<ReportJoin> Joins { get; set; }

        public ReportTableColumn AddString(string name, string header, string security = null)
        {
            return Add(name, header, security, "TEXT", "STRING", "left", "NONE");
        }

        /// <summary>
        /// A text column filtered by picking from the values it holds.
        /// </summary>
        public ReportTableColumn AddStringDropdown(string name, string header, string security = null)
        {
            return Add(name, header, security, "TEXT", "STRINGDROPDOWN", "left", "NONE");
        }

        public ReportTableColumn AddCurrency(string name, string header, string security = null)
        {
            return Add(name, header, security, "CURRENCY", "NUMBER", "right", "SUM");
        }

        /// <summary>
        /// An amount in the document's own currency: text with its currency symbol, filled in by
        /// the caller's PrepareValues.
        /// </summary>
        public ReportTableColumn AddForeignCurrency(string name, string header, string security = null)
        {
            return Add(name, header, security, "TEXT", "NONE", "right", "NONE");
        }

        public ReportTableColumn AddDecimal(string name, string header, string security = null)
        {
            return Add(name, header, security, "#0.00", "NUMBER", "right", "SUM");
        }

        public ReportTableColumn AddPercent(string name, string header, string security = null)
        {
            return Add(name, header, security, "#0.00%", "NUMBER", "right", "NONE");
        }

        public List<ReportTableColumn> AddDate(string name, string header, string security = null)
        {
            return new List<ReportTableColumn> { Add(name, header, security, "DATE", "DATE", "left", "NONE") };
        }

        /// <summary>
        /// A date stored as a yyyymmdd number.
        /// </summary>
        public ReportTableColumn AddDateAsInt(string name, string header, string security = null)
        {
            return Add(name, header, security, "DATEASINT", "DATEASINT", "left", "NONE");
        }

        public ReportTableColumn AddBoolean(string name, string header, string security = null)
        {
            return Add(name, header, security, "BOOLEAN", "BOOL", "left", "NONE");
        }

        /// <summary>
        /// A flag shown and filtered the other way round (e.g. IsActive shown as "Archived").
        /// </summary>
        public ReportTableColumn AddInvertedBoolean(string name, string header, string security = null)
        {
            return Add(name, header, security, "BOOLEAN", "INVERSEBOOL", "left", "NONE");
        }

        /// <summary>
        /// A column shown from a joined table (e.g. "Offices.Name") and filtered by the id column
        /// of this table (e.g. "OfficeId") against the choices listSql gives (columns Id and
        /// Description; @1 is the organisation).
        /// </summary>
        public ReportTableColumn AddList(string name, string idColumn, string header, string listSql, string security = null)
        {
            var column = Add(name, header, security, "TEXT", "LIST", "left", "NONE");
            column.FilterOnColumn = Name + "." + idColumn;
            column.ListSQL = listSql;
            return column;
        }

        /// <summary>
        /// A column of ids from a fixed list (id to text), filtered by the id column.
        /// </summary>
        public ReportTableColumn AddFixedList(string name, string idColumn, string header, Dictionary<long, string> values, string security = null)
        {
            var column = Add(name, header, security, "TEXT", "LIST", "left", "NONE");
            column.FilterOnColumn = Name + "." + idColumn;
            column.FixedList = values;
            return column;
        }

        /// <summary>
        /// A column of text codes from a fixed list (code to text), filtered by the code column.
        /// </summary>
        public ReportTableColumn AddFixedStringList(string name, string idColumn, string header, Dictionary<string, string> values, string security = null)
        {
            var column = Add(name, header, security, "TEXT", "STRINGLIST", "left", "NONE");
            column.FilterOnColumn = Name + "." + idColumn;
            column.FixedStringList = values;
            return column;
        }

        /// <summary>
        /// The CreatedDate column, under the given header (Created Date when empty).
        /// </summary>
        public ReportTableColumn AddCreatedDate(string security, string header)
        {
            return Add("CreatedDate", string.IsNullOrEmpty(header) ? Strings.CreatedDate : header, security, "DATE", "DATE", "left", "NONE");
        }

        /// <summary>
        /// The CreatedDate, CreatedBy, UpdatedDate and UpdatedBy columns.
        /// </summary>
        public void AddCreatedUpdatedDateAndBy(string security = null)
        {
            Add("CreatedDate", Strings.CreatedDate, security, "DATE", "DATE", "left", "NONE");
            Add("CreatedBy", Strings.CreatedBy, security, "TEXT", "STRING", "left", "NONE");
            Add("UpdatedDate", Strings.ModifiedDate, security, "DATE", "DATE", "left", "NONE");
            Add("UpdatedBy", Strings.ModifiedBy, security, "TEXT", "STRING", "left", "NONE");
        }

        private ReportTableColumn Add(string name, string header, string security, string format, string filterType, string alignment, string totals)
        {
            var column = new ReportTableColumn
            {
                Name = name,
                Header = header,
                Security = string.IsNullOrEmpty(security) ? DefaultSecurity : security,
                Format = format,
                FilterType = filterType,
                Alignment = alignment,
                Totals = totals
            };
            Columns.Add(column);
            return column;
        }
    }
}
