/*
 * Base class with helpers that run raw SQL text against a caller-supplied connection string and
 * hand back the first result table. The helpers differ in what they hand back: the whole table,
 * each row through a callback, or only the first row through a callback. Each one fills a DataSet
 * through SqlDataAdapter, which opens and closes the connection itself. On any error each helper
 * logs the exception and the SQL text, then throws a new Exception that carries only the original
 * message.
 */
using Bralario.Infrastructure;
using Bralario.Models.Legacy;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Bralario.Data.Concrete.Admin.Legacy
{
    /// <summary>
    /// Holds no state, so subclasses call these helpers freely from any method.
    /// </summary>
    public class BaseLegacyRepository 
    {

        /// <summary>
        /// Returns the first table of the result, or null when the batch returns no table.
        /// </summary>
        protected DataTable getSQLAsDataSet(string sqlText, string connectionString, int? commandTimeout = null)
        {
            using (var cmd = new SqlCommand(sqlText))
            {
                // With no timeout given, the command uses
                // AccountConnection.CONNECTION_TIMEOUT_SECONDS.
                if (commandTimeout.HasValue)
                    cmd.CommandTimeout = commandTimeout.Value;
                else
                    cmd.CommandTimeout = AccountConnection.CONNECTION_TIMEOUT_SECONDS;
                cmd.CommandType = CommandType.Text;
                using (var conn = new SqlConnection(connectionString))
                {
                    cmd.Connection = conn;
                    try
                    {
                        DataSet ds = new DataSet();
                        SqlDataAdapter ad = new SqlDataAdapter(cmd);
                        ad.Fill(ds, "DATA");
                        if ((ds.Tables.Count > 0))
                        {
                            return ds.Tables[0];
                        }
                    }
                    catch (Exception e)
                    {
                        // The original exception is logged here because only its Message is
                        // carried into the rethrown Exception.
                        TraceLogger.LogException(e);
                        TraceLogger.LogError("Migration Exception");
                        TraceLogger.LogError("Migration Exception SQL: " + sqlText);
                        throw new Exception("Migration Exception error: " + e.Message);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Loads every row into memory first and then calls processRow once per row, in result
        /// order.
        /// </summary>
        protected void getDataRowsFromSQL(string sqlText, string connectionString, Action<DataRow> processRow)
        {
            using (var cmd = new SqlCommand(sqlText))
            {
                cmd.CommandType = CommandType.Text;
                using (var conn = new SqlConnection(connectionString))
                {
                    cmd.Connection = conn;
                    cmd.CommandTimeout = AccountConnection.CONNECTION_TIMEOUT_SECONDS;
                    try
                    {
                        DataSet ds = new DataSet();
                        SqlDataAdapter ad = new SqlDataAdapter(cmd);
                        ad.Fill(ds, "DATA");
                        if ((ds.Tables.Count > 0))
                        {
                            // processRow runs inside the try, so an exception thrown by the
                            // callback is also logged and rethrown as a migration exception.
                            foreach (DataRow row in ds.Tables[0].Rows)
                            {
                                processRow(row);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        TraceLogger.LogException(e);
                        TraceLogger.LogError("Migration Exception");
                        TraceLogger.LogError("Migration Exception SQL: " + sqlText);
                        throw new Exception("Migration Exception error: " + e.Message);
                    }

                }
            }
        }
        /// <summary>
        /// Calls processRow at most once, for the first row; when there is no table or no row it
        /// returns without calling it.
        /// </summary>
        protected void getFirstRow(string sqlText, string connectionString, Action<DataRow> processRow)
        {
            using (var cmd = new SqlCommand(sqlText))
            {
                cmd.CommandType = CommandType.Text;
                using (var conn = new SqlConnection(connectionString))
                {
                    cmd.Connection = conn;
                    cmd.CommandTimeout = AccountConnection.CONNECTION_TIMEOUT_SECONDS;
                    try
                    {
                        DataSet ds = new DataSet();
                        SqlDataAdapter ad = new SqlDataAdapter(cmd);
                        ad.Fill(ds, "DATA");
                        // Both counts are checked so that Rows[0] is never read from an empty
                        // table.
                        if ((ds.Tables.Count > 0) && (ds.Tables[0].Rows.Count > 0))
                        {
                            var row = ds.Tables[0].Rows[0];
                            processRow(row);
                        }
                    }
                    catch (Exception e)
                    {
                        TraceLogger.LogException(e);
                        TraceLogger.LogError("Migration Exception");
                        TraceLogger.LogError("Migration Exception SQL: " + sqlText);
                        throw new Exception("Migration Exception error: " + e.Message);
                    }

                }
            }
        }
    }
}
