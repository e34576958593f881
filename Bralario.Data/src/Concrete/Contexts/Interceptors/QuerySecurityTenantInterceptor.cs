/*
 * Plugs into Entity Framework command interception; of the six hooks only ReaderExecuted has a
 * body, and the other five let commands run and finish untouched. After a reader command
 * completes, it lists the result's column names and looks for one matching organisationid in any
 * letter case. When it finds one, it reads the reader's schema table and sizes an array to the
 * column count.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Infrastructure.Interception;
using System.Linq;

namespace Bralario.Data.Concrete.Contexts.Interceptors
{
    public class QuerySecurityTenantInterceptor : IDbCommandInterceptor
    {
        public void NonQueryExecuted(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {
        }

        public void NonQueryExecuting(DbCommand command, DbCommandInterceptionContext<int> interceptionContext)
        {
        }

        public void ReaderExecuted(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
            if (interceptionContext.Result != null)
            {
                // Builds one name per result column in ordinal order, so a position in fieldNames
                // equals that column's reader ordinal.
                var fieldNames = Enumerable.Range(0, interceptionContext.Result.FieldCount).Select(interceptionContext.Result.GetName).ToList();

                // Lower-casing each name makes the match ignore case, so OrganisationId and
                // ORGANISATIONID both match; with no match, actual is null.
                var actual = fieldNames.Where(c => c.ToLower() == "organisationid").FirstOrDefault();
                var index = fieldNames.IndexOf(actual);

                if (!string.IsNullOrEmpty(actual))
                {
                    var schema = interceptionContext.Result.GetSchemaTable();

                    var values = new object[interceptionContext.Result.FieldCount];
                }
            }
        }

        public void ReaderExecuting(DbCommand command, DbCommandInterceptionContext<DbDataReader> interceptionContext)
        {
        }

        public void ScalarExecuted(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {
        }

        public void ScalarExecuting(DbCommand command, DbCommandInterceptionContext<object> interceptionContext)
        {
        }
    }
}
