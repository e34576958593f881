// Stand-in for an Entity Framework 6 provider for PostgreSQL (none is served here): tells the
// database initializers whether any table of a context's model is in the database yet, so that a
// context whose tables are missing creates them in a database another context already made.
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace EntityFramework.PostgreSql
{
    internal sealed class PostgreSqlTableExistenceChecker : TableExistenceChecker
    {
        public override bool AnyModelTableExistsInDatabase(ObjectContext context, DbConnection connection, IEnumerable<EntitySet> modelTables, string edmMetadataContextTableName)
        {
            var wanted = new HashSet<string>(modelTables.Select(t => SqlGenerator.SchemaName(t) + "." + GetTableName(t)));
            var opened = connection.State != ConnectionState.Open;
            if (opened)
            {
                connection.Open();
            }
            try
            {
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT table_schema || '.' || table_name FROM information_schema.tables WHERE table_type = 'BASE TABLE'";
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            if (wanted.Contains(reader.GetString(0)))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            finally
            {
                if (opened)
                {
                    connection.Close();
                }
            }
        }
    }
}
