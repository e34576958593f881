using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace Bralario.Models.Legacy
{
    /// <summary>
    /// The connection to one legacy (version 4) account while it is migrated: the account's
    /// database and schema (Slug), the organisation and subscription it goes to, the offices and
    /// the date from which it is taken. Runs queries against the legacy database and gives the SQL
    /// pieces that limit a query to the projects, stages and expenses the migration takes.
    /// </summary>
    public class AccountConnection
    {
        /// <summary>
        /// Command timeout of every legacy query; the migration reads whole tables.
        /// </summary>
        public const int CONNECTION_TIMEOUT_SECONDS = 600;

        /// <summary>
        /// Counter of the legacy office project, which holds the office (non project) time.
        /// </summary>
        private const long OFFICE_PROJECT_COUNTER = 1000000000;

        /// <summary>
        /// The legacy licence (account) id.
        /// </summary>
        public long LegacyId { get; set; }
        public string ConnectionString { get; set; }
        /// <summary>
        /// The account's schema in the legacy database.
        /// </summary>
        public string Slug { get; set; }
        public long OrganisationId { get; set; }
        public long SubscriptionId { get; set; }
        /// <summary>
        /// Comma separated legacy office counters whose projects are migrated, e.g. "1000000001,1000000002".
        /// </summary>
        public string MultiOfficeIds { get; set; }
        /// <summary>
        /// Time zone of the legacy account's dates; empty means UTC.
        /// </summary>
        public string Timezone { get; set; }
        /// <summary>
        /// When set, only projects still open or with costs or invoices on or after this date are
        /// migrated, and office time from this date on.
        /// </summary>
        public DateTime? MigrateFromDate { get; set; }

        #region Queries

        /// <summary>
        /// Runs the query and hands each row of its result (the last result set) to onRow.
        /// </summary>
        public void ForEachRow(string sql, Action<DataRow> onRow)
        {
            foreach (DataRow row in Query(sql, ConnectionString).Rows)
            {
                onRow(row);
            }
        }

        /// <summary>
        /// Runs the query and hands the first row of its result (the last result set) to onRow;
        /// nothing happens when there is no row.
        /// </summary>
        public void FirstRow(string sql, Action<DataRow> onRow)
        {
            FirstRow(sql, ConnectionString, onRow);
        }

        /// <summary>
        /// As FirstRow, on another database (e.g. the legacy licence database).
        /// </summary>
        public void FirstRow(string sql, string connectionString, Action<DataRow> onRow)
        {
            var table = Query(sql, connectionString);
            if (table.Rows.Count > 0)
            {
                onRow(table.Rows[0]);
            }
        }

        /// <summary>
        /// The number of rows the query returns.
        /// </summary>
        public int Count(string sql)
        {
            return Query(sql, ConnectionString).Rows.Count;
        }

        /// <summary>
        /// Runs a statement that returns no rows, on this account's database or on the one given.
        /// </summary>
        public void ExecuteQuery(string sql, string connectionString = null)
        {
            using (var connection = new SqlConnection(connectionString ?? ConnectionString))
            using (var command = new SqlCommand(sql, connection) { CommandTimeout = CONNECTION_TIMEOUT_SECONDS })
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads one setting of the legacy account (the SynergyParameters row with that name) and
        /// hands its row, with the value in dValue, to onRow; nothing happens when it is not set.
        /// </summary>
        public void SynergyParameter(string name, Action<DataRow> onRow)
        {
            var sql = "select top 1 * from [" + Schema + "].SynergyParameters where dParameter = @name";
            var table = Query(sql, ConnectionString, new SqlParameter("@name", SqlDbType.NVarChar) { Value = (object)name ?? DBNull.Value });
            if (table.Rows.Count > 0)
            {
                onRow(table.Rows[0]);
            }
        }

        private static DataTable Query(string sql, string connectionString, params SqlParameter[] parameters)
        {
            using (var connection = new SqlConnection(connectionString))
            using (var command = new SqlCommand(sql, connection) { CommandTimeout = CONNECTION_TIMEOUT_SECONDS })
            using (var adapter = new SqlDataAdapter(command))
            {
                command.Parameters.AddRange(parameters);
                var data = new DataSet();
                adapter.Fill(data);
                return data.Tables.Count > 0 ? data.Tables[data.Tables.Count - 1] : new DataTable();
            }
        }

        #endregion

        #region SQL pieces

        /// <summary>
        /// Declares @MigrateFromDate (NULL when no date is set) for FilterProjectsWithouOffice.
        /// </summary>
        public string SetMigrateFromDate()
        {
            return "DECLARE @MigrateFromDate DATETIME = " + DateLiteral(MigrateFromDate) + ";";
        }

        /// <summary>
        /// A condition on the Projects table: the project is taken by the date limit. Needs
        /// SetMigrateFromDate earlier in the batch.
        /// </summary>
        public string FilterProjectsWithouOffice()
        {
            return "(@MigrateFromDate IS NULL OR " + ProjectIsCurrent("Projects", "@MigrateFromDate") + ")";
        }

        /// <summary>
        /// Opens a WITH list with included_projects (dProjectCounter): the projects of the offices
        /// taken by the date limit, without the office project. More tables may follow after a comma.
        /// </summary>
        public string IncludedProjectsWithoutOffice()
        {
            return ";WITH included_projects (dProjectCounter) AS (" + IncludedProjectsSelect(false) + ")";
        }

        /// <summary>
        /// As IncludedProjectsWithoutOffice with the office project too, and declares @Date, the
        /// first day of office time to take.
        /// </summary>
        public string IncludedProjectsWithOffice()
        {
            return "DECLARE @Date DATETIME = " + DateLiteral(MigrateFromDate ?? new DateTime(1900, 1, 1)) + ";"
                + Environment.NewLine
                + ";WITH included_projects (dProjectCounter) AS (" + IncludedProjectsSelect(true) + ")";
        }

        /// <summary>
        /// Opens a WITH list with included_project_details (dSubCounter): the stages of the
        /// included projects, office project included.
        /// </summary>
        public string IncludedProjectDetailsWithOffice()
        {
            return ";WITH included_project_details (dSubCounter) AS ("
                + "SELECT ipd.dCounter FROM [" + Schema + "].ProjectDetails AS ipd"
                + " INNER JOIN [" + Schema + "].Projects AS ipdp ON ipdp.dCounter = ipd.dProjectCounter"
                + " WHERE " + ProjectIsIncluded("ipdp", true) + ")";
        }

        /// <summary>
        /// Opens a WITH list with included_expenses (dExpenseCounter): the expenses (bills) with a
        /// cost on an included project, office project included.
        /// </summary>
        public string IncludedExpenses()
        {
            return ";WITH included_expenses (dExpenseCounter) AS ("
                + "SELECT DISTINCT iec.dExpenseCounter FROM [" + Schema + "].Costs AS iec"
                + " INNER JOIN [" + Schema + "].Projects AS iep ON iep.dCounter = iec.dProjectCounter"
                + " WHERE iec.dExpenseCounter IS NOT NULL AND iec.dExpenseCounter <> 0 AND " + ProjectIsIncluded("iep", true) + ")";
        }

        /// <summary>
        /// Joins included_projects on the given project counter column.
        /// </summary>
        public string JoinIncludedProjects(string projectCounterColumn)
        {
            return " INNER JOIN included_projects ON included_projects.dProjectCounter = " + projectCounterColumn + " ";
        }

        /// <summary>
        /// Joins included_project_details on the given stage counter column.
        /// </summary>
        public string JoinIncludedProjectDetails(string subCounterColumn)
        {
            return " INNER JOIN included_project_details ON included_project_details.dSubCounter = " + subCounterColumn + " ";
        }

        /// <summary>
        /// Joins included_expenses on the given expense counter column.
        /// </summary>
        public string JoinIncludedExpenses(string expenseCounterColumn)
        {
            return " INNER JOIN included_expenses ON included_expenses.dExpenseCounter = " + expenseCounterColumn + " ";
        }

        private string IncludedProjectsSelect(bool withOffice)
        {
            return "SELECT ip.dCounter FROM [" + Schema + "].Projects AS ip WHERE " + ProjectIsIncluded("ip", withOffice);
        }

        /// <summary>
        /// The project (table alias) is in the migrated offices, and is the office project (when
        /// wanted) or a project taken by the date limit.
        /// </summary>
        private string ProjectIsIncluded(string alias, bool withOffice)
        {
            var inOffices = alias + ".dOfficeCounter IN (" + MultiOfficeIds + ")";
            var office = alias + ".dCounter = " + OFFICE_PROJECT_COUNTER;
            var project = alias + ".dCounter <> " + OFFICE_PROJECT_COUNTER + (MigrateFromDate.HasValue ? " AND " + ProjectIsCurrent(alias, DateLiteral(MigrateFromDate)) : "");
            return inOffices + " AND (" + (withOffice ? office + " OR " : "") + "(" + project + "))";
        }

        /// <summary>
        /// The project is still open (status not complete, unsuccessful or archive), or has a cost
        /// or an invoice on or after the date (an SQL expression).
        /// </summary>
        private string ProjectIsCurrent(string alias, string date)
        {
            return "(" + alias + ".dComboStatusCounter IN (SELECT mfs.dCounter FROM [" + Schema + "].ComboStatus AS mfs WHERE LOWER(mfs.dDescription) NOT IN ('complete','unsuccessful','archive'))"
                + " OR " + alias + ".dCounter IN (SELECT mfc.dProjectCounter FROM [" + Schema + "].Costs AS mfc WHERE mfc.dDay >= " + date + ")"
                + " OR " + alias + ".dCounter IN (SELECT mfi.dProjectCounter FROM [" + Schema + "].Invoices AS mfi WHERE mfi.dInvoiceDate >= " + date + "))";
        }

        private static string DateLiteral(DateTime? date)
        {
            return date.HasValue
                ? "CONVERT(DATETIME, '" + date.Value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + "', 126)"
                : "NULL";
        }

        private string Schema
        {
            get { return (Slug ?? "").Replace("]", "]]"); }
        }

        #endregion
    }
}
