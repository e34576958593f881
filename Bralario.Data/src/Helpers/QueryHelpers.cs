/*
 * Runs a text SQL query against the connection string named DefaultConnection in the application
 * config and turns each row of the first result table into a new T, filled in by the caller's
 * readRow callback. Failures are logged through TraceLogger and then rethrown.
 */
using Bralario.Infrastructure;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace Bralario.Data.Helpers
{
    public static class QueryHelpers
    {
        public static List<T> QuerySqlIntoList<T>(string sql, List<object> parameters, System.Action<T, DataRow> readRow)
            where T : new()
        {
            var rows = new List<T>();

            using (var cmd = new SqlCommand(sql))
            {
                cmd.CommandType = CommandType.Text;

                using (var connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    cmd.Connection = connection;
                    if (parameters != null)
                    {
                        for (int i = 0; i < parameters.Count; i++)
                        {
                            cmd.Parameters.Add(new SqlParameter("@p" + i, parameters[i]));
                        }
                    }

                    try
                    {
                        var dataSet = new DataSet();
                        var adapter = new SqlDataAdapter(cmd);
                        // Executes the command and gets the results back.
                        adapter.Fill(dataSet, "DATA");
                        // Only the first table is read; a statement that returns no result set
                        // gives an empty list.
                        if (dataSet.Tables.Count > 0)
                        {
                            foreach (DataRow dr in dataSet.Tables[0].Rows)
                            {
                                // Each T comes from its parameterless constructor, and readRow
                                // copies the row's columns into it.
                                var row = new T();
                                readRow(row, dr);
                                rows.Add(row);
                            }
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Failures are logged and then passed on to the caller.
                        TraceLogger.LogException(ex);
                        throw;
                    }
                }
            }
            return rows;
        }
    }
}
