/*
 * Reads and writes one column of any table named at run time, with the table, key column, key
 * value and column names all passed in as strings. GetEntity runs two queries and joins the
 * results into one EntityData: one query renders the whole matching row as JSON-like text, and the
 * other reads the chosen column. UpdateEntity writes a new value to that column in the row with
 * the given key. Both methods first check every string argument with CheckForSQLInjection and then
 * require Context.GetAllowAllOrganisation() to be true. Each command opens its own connection from
 * the DefaultConnection connection string.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Data.Entity;
using Bralario.Data.Abstract;
using Bralario.Infrastructure.Concrete;
using System.Data.SqlClient;
using System.Data;
using Bralario.Models;
using Bralario.Infrastructure;
using Bralario.Models.Admin;

namespace Bralario.Data.Concrete.Admin
{
    /// <summary>
    /// In this class the base supplies Context, which is used only for the GetAllowAllOrganisation
    /// check; all data goes through ADO.NET commands built here.
    /// </summary>
    public class EntityRepository : EfRepository<IPracticeDbContext, Organisation>, IEntityRepository
    {
        public EntityRepository(IPracticeDbContext context) : base(context) { }

        /// <summary>
        /// Returns exactly one EntityData. It holds the current value of updatedFieldName for the
        /// row whose idFieldName equals idFieldValue, plus the whole row as text in CompleteRecord.
        /// </summary>
        public EntityData GetEntity(string entityName, string idFieldName, string idFieldValue, string updatedFieldName)
        {
            // The arguments are checked before the access check, so a rejected argument raises
            // InvalidOperationException even for a caller without access.
            if (entityName.CheckForSQLInjection() || idFieldName.CheckForSQLInjection() || idFieldValue.CheckForSQLInjection() || updatedFieldName.CheckForSQLInjection())
                throw new InvalidOperationException("Data issue found");

            if (! Context.GetAllowAllOrganisation())
                throw new UnauthorizedAccessException("Invalid access");

            // Builds one concatenation term per column of the table named @table, and STUFF drops
            // the leading '+'. For columns Id and Name with values 5 and x, the executed query
            // returns { "Id":"5", "Name":"x",}. A NULL column becomes the quoted text "null", and
            // every value is quoted whatever its type.
            string getAllSQLStatement = @"
            DECLARE @query NVARCHAR(max)
            DECLARE @columns NVARCHAR(max)

            SELECT @columns = stuff((
                        SELECT '+ '' ""' + sc.NAME + '"":""''' + ' + ISNULL(CAST(' + QUOTENAME(sc.NAME) + ' AS NVARCHAR(MAX)), ''null'') + ''"",'' ' 
                        FROM sys.columns sc
                        INNER JOIN sys.tables st ON sc.object_id = st.object_id
                        WHERE st.NAME = @table
                        FOR XML path('')
                        ), 1, 1, '')

            SELECT @query = 'select ''{'' + ' + @columns + ' + ''}'' as data from ' + QUOTENAME(@table) + ' where ' + QUOTENAME(@idField) + ' = @id'

            EXEC sp_executesql @query, N'@id NVARCHAR(max)', @id = @p0
            ";
            // Stays empty when no row matches the key, and the later query then finds no row
            // either.
            string myCompleteRecord = "";
            using (var cmd = new SqlCommand(getAllSQLStatement))
            {
                cmd.CommandType = CommandType.Text;
                using (var conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    cmd.Connection = conn;
                    // The key value goes in as @p0 and reaches the dynamic query as @id through
                    // sp_executesql, so it is compared as NVARCHAR(max).
                    cmd.Parameters.Add(new SqlParameter("@p0", idFieldValue));
                    cmd.Parameters.Add(new SqlParameter("@table", entityName));
                    cmd.Parameters.Add(new SqlParameter("@idField", idFieldName));
                    
                    DataSet ds = new DataSet();
                    SqlDataAdapter ad = new SqlDataAdapter(cmd);
                    TraceLogger.LogTrace("Running direct sql for GetEntity " + getAllSQLStatement);
                    // Fill opens the closed connection itself and closes it again afterwards, so
                    // no explicit Open is needed here.
                    ad.Fill(ds, "DATA");
                    if ((ds.Tables.Count > 0))
                    {
                        // If several rows match, each overwrites myCompleteRecord, so only the
                        // last row's text is kept.
                        foreach (var row in ds.Tables[0].Rows)
                        {
                            myCompleteRecord = ((System.Data.DataRow)row).StringValue("data");
                            // Removes the trailing comma left by the last column term, turning {
                            // "Id":"5", "Name":"x",} into { "Id":"5", "Name":"x"}. LastIndexOf
                            // finds that comma even when a value contains commas, because it
                            // always comes last.
                            if (myCompleteRecord.Contains(','))
                            {
                                var pos = myCompleteRecord.LastIndexOf(",");
                                myCompleteRecord = myCompleteRecord.Remove(pos, 1);
                            }
                        }

                    }
                }
            }


            // Only the names are bracket-quoted into the text, and the key value stays the
            // parameter @p0.
            var sqlText = "select " + QuoteIdentifier(updatedFieldName) + " from " + QuoteIdentifier(entityName) + " where " + QuoteIdentifier(idFieldName) + " = @p0";
            var myResult = new List<EntityData>();            
            using (var cmd = new SqlCommand(sqlText))
            {
                cmd.CommandType = CommandType.Text;
                using (var conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    cmd.Connection = conn;
                    cmd.Parameters.Add(new SqlParameter("@p0", idFieldValue));

                    DataSet ds = new DataSet();
                    SqlDataAdapter ad = new SqlDataAdapter(cmd);
                    TraceLogger.LogTrace("Running direct sql for GetEntity " + sqlText);
                    ad.Fill(ds, "DATA");
                    if ((ds.Tables.Count > 0))
                    {
                        foreach (DataRow row in ds.Tables[0].Rows)
                        {

                            var entity = new EntityData
                            {
                                EntityName = entityName,
                                IdFieldName = idFieldName,
                                IdFieldValue = idFieldValue,
                                UpdatedFieldName = updatedFieldName
                            };
                            // Reads the column by the same name that was selected, so
                            // updatedFieldName must match the column name returned.
                            entity.UpdatedFieldOriginalValue = row.StringValue(updatedFieldName);
                            entity.CompleteRecord = myCompleteRecord;
                            myResult.Add(entity);
                        }

                    }
                }
            }
            // More than one matching row is an error, and zero rows make First() throw
            // InvalidOperationException, so a caller gets a result only for a unique key.
            if (myResult.Count > 1)
                throw new InvalidOperationException("Found " + myResult.Count + " elements ");
            return myResult.First();
        }
        /// <summary>
        /// Sets updatedFieldName to updatedFieldNewValue in the row keyed by idFieldName =
        /// idFieldValue, after the same argument and access checks as GetEntity.
        /// </summary>
        public void UpdateEntity(string entityName, string idFieldName, string idFieldValue, string updatedFieldName, string updatedFieldNewValue)
        {
            if (entityName.CheckForSQLInjection() || idFieldName.CheckForSQLInjection() || idFieldValue.CheckForSQLInjection() || updatedFieldName.CheckForSQLInjection() || updatedFieldNewValue.CheckForSQLInjection())
                throw new InvalidOperationException("Data issue found");

            if (!Context.GetAllowAllOrganisation())
                throw new UnauthorizedAccessException("Invalid access");

            
            // TOP (1) limits the change to a single row even when the key column holds duplicates.
            var sqlText = "UPDATE TOP (1) " + QuoteIdentifier(entityName) + " SET " + QuoteIdentifier(updatedFieldName) + " = @p1  WHERE " + QuoteIdentifier(idFieldName) + " = @p0";

            using (var cmd = new SqlCommand(sqlText))
            {
                cmd.CommandType = CommandType.Text;
                using (var conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                {
                    cmd.Connection = conn;
                    try
                    {
                        conn.Open();

                        cmd.Parameters.Add(new SqlParameter("@p0", idFieldValue));
                        // A value wrapped in single quotes is unwrapped, so 'abc' is stored as
                        // abc. A lone quote character, length 1, is left as is.
                        if (updatedFieldNewValue.Length >= 2 && updatedFieldNewValue[0] == '\'' && updatedFieldNewValue[updatedFieldNewValue.Length - 1] == '\'')
                        {
                            updatedFieldNewValue = updatedFieldNewValue.Substring(1);
                            updatedFieldNewValue = updatedFieldNewValue.Remove(updatedFieldNewValue.Length - 1);
                        }
                        // The comparison is exact and case-sensitive, and it runs after
                        // unwrapping, so both NULL and 'NULL' store a database null, while null or
                        // Null store the text.
                        if (updatedFieldNewValue == "NULL")
                            cmd.Parameters.Add(new SqlParameter("@p1", System.DBNull.Value));
                        else
                            cmd.Parameters.Add(new SqlParameter("@p1", updatedFieldNewValue));
                        cmd.ExecuteNonQuery();
                    }
                    finally { conn.Close();  }
                }
            }
            
        }

        /// <summary>
        /// Brackets each dot-separated part and doubles any closing bracket inside it. For example,
        /// dbo.Org]x becomes [dbo].[Org]]x].
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return string.Join(".", name.Split('.').Select(part => "[" + part.Replace("]", "]]") + "]"));
        }

    }
}
