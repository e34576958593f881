/*
 * Reads account records and per-account connection details from a central legacy SQL Server
 * catalogue. FindAll turns non-template license rows into Account objects and puts one fixed
 * account at the front. GetConnectionString fills one of three connection-string templates from
 * one license row's database, server and slug values, and returns them as an AccountConnection.
 * Both run their query through the private getSQLAsDataSet helper, which opens a new connection
 * per call and returns the first filled table. The connection string and slug it returns are what
 * the other legacy repositories here take to query a per-account schema.
 */
using Bralario.Data.Abstract.Legacy;
using Bralario.Infrastructure;
using Bralario.Models.Legacy;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Bralario.Data.Concrete.Legacy
{
    public class LegacyAccountsRepository : ILegacyAccountsRepository
    {
        /// <summary>
        /// Connection-string templates for the per-account databases. {0} takes the database name,
        /// and the third template also takes the server name in {1}, used both in the host and in
        /// the user ID.
        /// </summary>
        private string LEGACY_CLIENT_CONNECTION_STRING = "Server=tcp:legacy-sql1.example,1433;Database={0};User ID=<db-user>@legacy-sql1;Password=<db-password>;Trusted_Connection=False;Encrypt=True;Connection Timeout=300;";
        private string LEGACY_CLIENT_CONNECTION_STRING2 = "Server=tcp:legacy-sql2.example,1433;Database={0};User ID=<db-user>@legacy-sql2;Password=<db-password>;Trusted_Connection=False;Encrypt=True;Connection Timeout=300;";
        private string LEGACY_CLIENT_CONNECTION_STRING3 = "Server=tcp:{1}.database.windows.net,1433;Database={0};User ID=<db-user>@{1};Password=<db-password>;Trusted_Connection=False;Encrypt=True;Connection Timeout=300;";

        public LegacyAccountsRepository()
        {
        }

        /// <summary>
        /// Fixed connection to the catalogue that holds the license table; both queries in this
        /// class run against it.
        /// </summary>
        public static string LEGACY_CONNECTION_STRING = "Server=tcp:legacy-sql1.example,1433;Database=synergy;User ID=<db-user>@legacy-sql1;Password=<db-password>;Trusted_Connection=False;Encrypt=True;Connection Timeout=300;";

        public List<Account> FindAll()
        {
            List<Account> accounts = new List<Account>();

            string sql = "SELECT * FROM gartanor.synergylicense where dIsTemplate = 0 ORDER BY dName";
            DataTable table = getSQLAsDataSet(sql, LEGACY_CONNECTION_STRING);
            if (table != null)
            {
                foreach (DataRow row in table.Rows)
                {
                    // A row whose mapping throws is skipped, so the list can hold fewer accounts
                    // than the table has rows; a failed query still throws from getSQLAsDataSet.
                    try
                    {
                        // A null dExpireDate becomes today's date with no time part. Slug and
                        // V4Slug both take dSlug, and every mapped account can migrate.
                        Account account = new Account
                        {
                            Id = row.LongValue("dCounter"),
                            Name = row.StringValue("dName"),
                            CanMigrate = true,
                            ExpiresDate = row.DateValue("dExpireDate") ?? DateTime.Now.Date,
                            Slug = row.StringValue("dSlug"),
                            V4Slug = row.StringValue("dSlug"),
                            IsActive = row.BooleanValue("dIsActive"),
                            AccountManager1 = "developer@vendor.example",
                            AccountManager2 = ""
                        };

                        accounts.Add(account);
                    }
                    catch { }
                }
            }

            // This fixed entry has no Id and CanMigrate false, and is always placed first, even
            // when the list is otherwise empty.
            var zenvaDexControlAccount = new Account
                {
                    Name = "ZenvaDex",
                    Slug = "zenvadex",
                    AccountManager1 = "manager@vendor.example",
                    AccountManager2 = "owner@studio.example",
                    CanMigrate = false,
                    ExpiresDate = DateTime.Now.Date.Date.AddMonths(1),
                    IsActive = true
                };

            accounts.Insert(0, zenvaDexControlAccount);

            return accounts;
        }

        public AccountConnection GetConnectionString(long id)
        {
            // The id is a long, so the formatted text holds only digits and an optional minus
            // sign. If several rows share a counter, top 1 with ORDER BY dName keeps the first by
            // name.
            string sql = string.Format("SELECT top 1 dCloudDatabase, dCloudServer, dSlug FROM gartanor.synergylicense where dCounter = {0} ORDER BY dName", id);
            DataTable table = getSQLAsDataSet(sql, LEGACY_CONNECTION_STRING);
            if (table != null && table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];
                // Without a database name or slug no schema or catalogue can be addressed, so this
                // throws instead of returning null; null is kept for an unknown id.
                if (string.IsNullOrEmpty(row.StringValue("dCloudDatabase")) || string.IsNullOrEmpty(row.StringValue("dSlug")))
                {
                    throw new Exception("Unable to get legacy connection");
                    
                }



                // The first match decides the template: a non-empty dCloudServer, say X, gives
                // template 3 with X as the server; otherwise database clients005 or clients006
                // gives template 2; any other database gives template 1. So database clients005
                // with server X still takes template 3.
                string connectionString = "";
                if (!string.IsNullOrEmpty(row.StringValue("dCloudServer")))
                {
                    connectionString = string.Format(LEGACY_CLIENT_CONNECTION_STRING3, row.StringValue("dCloudDatabase"), row.StringValue("dCloudServer"));
                }
                else if (row.StringValue("dCloudDatabase") == "clients005" || row.StringValue("dCloudDatabase") == "clients006")
                {
                    connectionString = string.Format(LEGACY_CLIENT_CONNECTION_STRING2, row.StringValue("dCloudDatabase"));
                }
                else
                {
                    connectionString = string.Format(LEGACY_CLIENT_CONNECTION_STRING, row.StringValue("dCloudDatabase"));
                }

                return new AccountConnection()
                {
                    LegacyId = id,
                    ConnectionString = connectionString,
                    Slug = row.StringValue("dSlug"),
                };
            }

            return null;
        }

        /// <summary>
        /// Runs sqlText on a new connection built from connectionString and returns the first table
        /// of the result, or null when the fill added none. The using blocks dispose the command
        /// and connection on every path, including when the wrapped exception is thrown.
        /// </summary>
        private DataTable getSQLAsDataSet(string sqlText, string connectionString)
        {
            using (SqlCommand cmd = new SqlCommand(sqlText))
            {
                cmd.CommandType = CommandType.Text;
                using (SqlConnection cn = new SqlConnection(connectionString))
                {
                    cmd.Connection = cn;
                    // The command timeout bounds the query itself, while the Connection Timeout in
                    // the strings only bounds opening the connection.
                    cmd.CommandTimeout = AccountConnection.CONNECTION_TIMEOUT_SECONDS;
                    // A connection or query error is thrown, so callers can tell a failure from no
                    // table.
                    try
                    {
                        DataSet ds = new DataSet();
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        // Fill opens the closed connection itself and closes it again afterwards;
                        // the result table is named DATA and is Tables[0].
                        da.Fill(ds, "DATA");
                        if (ds.Tables.Count > 0)
                        {
                            return ds.Tables[0];
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Failed to read the legacy database: " + e.Message, e);
                    }
                }
            }

            return null;
        }
    }
}
