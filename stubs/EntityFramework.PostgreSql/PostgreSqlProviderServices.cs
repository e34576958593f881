// Stand-in for an Entity Framework 6 provider for PostgreSQL (none is served here): the provider
// services registered for the invariant name "Npgsql". They make the commands for the trees EF
// hands them (SQL from SqlGenerator, parameters typed for PostgreSQL), and create, find and drop
// the database named by the connection, with the tables of the context's model. Connections and
// commands are the served Npgsql's.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using Npgsql;
using NpgsqlTypes;

namespace EntityFramework.PostgreSql
{
    public sealed class PostgreSqlProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "Npgsql";

        public static readonly PostgreSqlProviderServices Instance = new PostgreSqlProviderServices();

        private static readonly PostgreSqlProviderManifest Manifest = new PostgreSqlProviderManifest();

        private PostgreSqlProviderServices()
        {
            // Lets CreateDatabaseIfNotExists tell an empty database from one that holds the
            // model's tables, so that each context gets its tables in the one database.
            AddDependencyResolver(new SingletonDependencyResolver<TableExistenceChecker>(new PostgreSqlTableExistenceChecker(), ProviderInvariantName));
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = new NpgsqlCommand();
            List<NpgsqlParameter> made = null;
            var query = commandTree as DbQueryCommandTree;
            var insert = commandTree as DbInsertCommandTree;
            var update = commandTree as DbUpdateCommandTree;
            var delete = commandTree as DbDeleteCommandTree;
            if (query != null)
            {
                command.CommandText = SqlGenerator.GenerateQuery(query);
            }
            else if (insert != null)
            {
                command.CommandText = SqlGenerator.GenerateInsert(insert, out made);
            }
            else if (update != null)
            {
                command.CommandText = SqlGenerator.GenerateUpdate(update, out made);
            }
            else if (delete != null)
            {
                command.CommandText = SqlGenerator.GenerateDelete(delete, out made);
            }
            else
            {
                throw new NotSupportedException("The PostgreSQL provider does not support " + commandTree.GetType().Name + ".");
            }
            foreach (var parameter in commandTree.Parameters)
            {
                command.Parameters.Add(CreateParameter(parameter.Key, parameter.Value, null));
            }
            if (made != null)
            {
                command.Parameters.AddRange(made.ToArray());
            }
            return CreateCommandDefinition(command);
        }

        /// <summary>
        /// The base DbProviderServices sets the value exactly as given; this override passes it
        /// through ToDbValue, so null becomes DBNull, a DateTime loses its kind, a DateTimeOffset
        /// is turned to UTC and an enum becomes its underlying number.
        /// </summary>
        protected override void SetDbParameterValue(DbParameter parameter, TypeUsage parameterType, object value)
        {
            parameter.Value = ToDbValue(value);
        }

        /// <summary>
        /// A parameter typed for PostgreSQL from its EDM or store type.
        /// </summary>
        internal static NpgsqlParameter CreateParameter(string name, TypeUsage type, object value)
        {
            var parameter = new NpgsqlParameter { ParameterName = name, Value = ToDbValue(value) };
            var primitive = type.EdmType as PrimitiveType;
            if (primitive != null)
            {
                switch (primitive.PrimitiveTypeKind)
                {
                    case PrimitiveTypeKind.String: parameter.NpgsqlDbType = NpgsqlDbType.Text; break;
                    case PrimitiveTypeKind.Boolean: parameter.NpgsqlDbType = NpgsqlDbType.Boolean; break;
                    case PrimitiveTypeKind.Byte:
                    case PrimitiveTypeKind.SByte:
                    case PrimitiveTypeKind.Int16: parameter.NpgsqlDbType = NpgsqlDbType.Smallint; break;
                    case PrimitiveTypeKind.Int32: parameter.NpgsqlDbType = NpgsqlDbType.Integer; break;
                    case PrimitiveTypeKind.Int64: parameter.NpgsqlDbType = NpgsqlDbType.Bigint; break;
                    case PrimitiveTypeKind.Decimal: parameter.NpgsqlDbType = NpgsqlDbType.Numeric; break;
                    case PrimitiveTypeKind.Double: parameter.NpgsqlDbType = NpgsqlDbType.Double; break;
                    case PrimitiveTypeKind.Single: parameter.NpgsqlDbType = NpgsqlDbType.Real; break;
                    case PrimitiveTypeKind.DateTime: parameter.NpgsqlDbType = NpgsqlDbType.Timestamp; break;
                    case PrimitiveTypeKind.DateTimeOffset: parameter.NpgsqlDbType = NpgsqlDbType.TimestampTz; break;
                    case PrimitiveTypeKind.Time: parameter.NpgsqlDbType = NpgsqlDbType.Interval; break;
                    case PrimitiveTypeKind.Guid: parameter.NpgsqlDbType = NpgsqlDbType.Uuid; break;
                    case PrimitiveTypeKind.Binary: parameter.NpgsqlDbType = NpgsqlDbType.Bytea; break;
                }
            }
            return parameter;
        }

        /// <summary>
        /// DateTime goes to a timestamp column as it is, whatever its kind (SQL Server's datetime
        /// keeps no kind either); an enum goes as its number.
        /// </summary>
        private static object ToDbValue(object value)
        {
            if (value == null)
            {
                return DBNull.Value;
            }
            if (value is DateTime)
            {
                return DateTime.SpecifyKind((DateTime)value, DateTimeKind.Unspecified);
            }
            if (value is DateTimeOffset)
            {
                return ((DateTimeOffset)value).ToUniversalTime();
            }
            if (value.GetType().IsEnum)
            {
                return Convert.ChangeType(value, Enum.GetUnderlyingType(value.GetType()));
            }
            return value;
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return PostgreSqlProviderManifest.Token;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return Manifest;
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, Lazy<StoreItemCollection> storeItemCollection)
        {
            if (connection.State == ConnectionState.Open)
            {
                return true;
            }
            var builder = new NpgsqlConnectionStringBuilder(connection.ConnectionString);
            using (var server = OpenServer(builder))
            using (var command = new NpgsqlCommand("SELECT 1 FROM pg_database WHERE datname = @name", server))
            {
                command.Parameters.AddWithValue("name", builder.Database);
                return command.ExecuteScalar() != null;
            }
        }

        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            return DbDatabaseExists(connection, commandTimeout, new Lazy<StoreItemCollection>(() => storeItemCollection));
        }

        /// <summary>
        /// Creates the database when it is missing, then the tables, keys and indexes of the model
        /// (a second context's tables go into the same database).
        /// </summary>
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            var builder = new NpgsqlConnectionStringBuilder(connection.ConnectionString);
            if (!DbDatabaseExists(connection, commandTimeout, storeItemCollection))
            {
                using (var server = OpenServer(builder))
                using (var command = new NpgsqlCommand("CREATE DATABASE " + SqlGenerator.Quote(builder.Database), server))
                {
                    command.ExecuteNonQuery();
                }
            }
            using (var database = new NpgsqlConnection(connection.ConnectionString))
            {
                database.Open();
                using (var command = new NpgsqlCommand(DdlBuilder.CreateScript(storeItemCollection), database))
                {
                    command.CommandTimeout = commandTimeout ?? command.CommandTimeout;
                    command.ExecuteNonQuery();
                }
                // The connections that knew the database before citext was added learn its type.
                database.ReloadTypes();
            }
        }

        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            return DdlBuilder.CreateScript(storeItemCollection);
        }

        protected override void DbDeleteDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            var builder = new NpgsqlConnectionStringBuilder(connection.ConnectionString);
            NpgsqlConnection.ClearAllPools();
            using (var server = OpenServer(builder))
            using (var command = new NpgsqlCommand("DROP DATABASE IF EXISTS " + SqlGenerator.Quote(builder.Database) + " WITH (FORCE)", server))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A connection to the server's own database, with the same host and role.
        /// </summary>
        private static NpgsqlConnection OpenServer(NpgsqlConnectionStringBuilder builder)
        {
            var server = new NpgsqlConnectionStringBuilder(builder.ConnectionString) { Database = "postgres", Pooling = false };
            var connection = new NpgsqlConnection(server.ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
