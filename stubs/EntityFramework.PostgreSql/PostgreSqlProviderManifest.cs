// Stand-in for an Entity Framework 6 provider for PostgreSQL (none is served here): the provider
// manifest. It answers to SQL Server's store namespace ("SqlServer"), so that the SqlFunctions the
// queries call resolve, and maps each EDM type to a PostgreSQL type: strings to citext (compared
// without regard to case, as SQL Server compares them), decimals to numeric(p,s), DateTime to
// timestamp, Guid to uuid, byte[] to bytea and the row version to a server-made bytea.
using System;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.Xml;

namespace EntityFramework.PostgreSql
{
    public class PostgreSqlProviderManifest : DbXmlEnabledProviderManifest
    {
        public const string Token = "PostgreSQL";

        public PostgreSqlProviderManifest()
            : base(LoadManifest())
        {
        }

        private static XmlReader LoadManifest()
        {
            var stream = typeof(PostgreSqlProviderManifest).Assembly.GetManifestResourceStream("EntityFramework.PostgreSql.ProviderManifest.xml");
            return XmlReader.Create(stream);
        }

        /// <summary>
        /// The store type of an EDM type, with its length, precision and scale.
        /// </summary>
        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var primitive = edmType.EdmType as PrimitiveType;
            if (primitive == null)
            {
                throw new ArgumentException("No store type for " + edmType);
            }
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    var maxLength = GetInt(edmType, "MaxLength");
                    return maxLength.HasValue
                        ? TypeUsage.CreateStringTypeUsage(StoreType("citext"), true, false, maxLength.Value)
                        : TypeUsage.CreateStringTypeUsage(StoreType("citext"), true, false);
                case PrimitiveTypeKind.Binary:
                    var binaryLength = GetInt(edmType, "MaxLength");
                    return binaryLength.HasValue
                        ? TypeUsage.CreateBinaryTypeUsage(StoreType("bytea"), false, binaryLength.Value)
                        : TypeUsage.CreateBinaryTypeUsage(StoreType("bytea"), false);
                case PrimitiveTypeKind.Decimal:
                    return TypeUsage.CreateDecimalTypeUsage(StoreType("numeric"), (byte)(GetInt(edmType, "Precision") ?? 18), (byte)(GetInt(edmType, "Scale") ?? 0));
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(StoreType("timestamp"), null);
                case PrimitiveTypeKind.DateTimeOffset:
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(StoreType("timestamptz"), null);
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(StoreType("interval"), null);
                case PrimitiveTypeKind.Boolean:
                    return TypeUsage.CreateDefaultTypeUsage(StoreType("boolean"));
                case PrimitiveTypeKind.Byte:
                    return TypeUsage.CreateDefaultTypeUsage(StoreType("tinyint"));
                case PrimitiveTypeKind.Int16:
                    return TypeUsage.CreateDefaultTypeUsage(StoreType("smallint"));
                case PrimitiveTypeKind.Int32:
                    return TypeUsage.CreateDefaultTypeUsage(StoreType("integer"));
                case PrimitiveTypeKind.Int64:
                    return TypeUsage.CreateDefaultTypeUsage(StoreType("bigint"));
                case PrimitiveTypeKind.Double:
                    return TypeUsage.CreateDefaultTypeUsage(StoreType("float8"));
                case PrimitiveTypeKind.Single:
                    return TypeUsage.CreateDefaultTypeUsage(StoreType("float4"));
                case PrimitiveTypeKind.Guid:
                    return TypeUsage.CreateDefaultTypeUsage(StoreType("uuid"));
                default:
                    throw new NotSupportedException("No PostgreSQL type for " + primitive.PrimitiveTypeKind);
            }
        }

        /// <summary>
        /// The EDM type of a store type, with its length, precision and scale.
        /// </summary>
        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var primitive = (PrimitiveType)storeType.EdmType;
            var edm = PrimitiveType.GetEdmPrimitiveType(primitive.PrimitiveTypeKind);
            switch (primitive.PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    var maxLength = GetInt(storeType, "MaxLength");
                    return maxLength.HasValue
                        ? TypeUsage.CreateStringTypeUsage(edm, true, false, maxLength.Value)
                        : TypeUsage.CreateStringTypeUsage(edm, true, false);
                case PrimitiveTypeKind.Binary:
                    if (primitive.Name == "rowversion")
                    {
                        return TypeUsage.CreateBinaryTypeUsage(edm, true, 8);
                    }
                    var binaryLength = GetInt(storeType, "MaxLength");
                    return binaryLength.HasValue
                        ? TypeUsage.CreateBinaryTypeUsage(edm, false, binaryLength.Value)
                        : TypeUsage.CreateBinaryTypeUsage(edm, false);
                case PrimitiveTypeKind.Decimal:
                    var precision = GetInt(storeType, "Precision");
                    var scale = GetInt(storeType, "Scale");
                    return precision.HasValue && scale.HasValue
                        ? TypeUsage.CreateDecimalTypeUsage(edm, (byte)precision.Value, (byte)scale.Value)
                        : TypeUsage.CreateDecimalTypeUsage(edm);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(edm, null);
                case PrimitiveTypeKind.DateTimeOffset:
                    return TypeUsage.CreateDateTimeOffsetTypeUsage(edm, null);
                case PrimitiveTypeKind.Time:
                    return TypeUsage.CreateTimeTypeUsage(edm, null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Only the store schema queries of design tools ask for these; nothing here runs them.
            throw new ProviderIncompatibleException("The PostgreSQL provider has no " + informationType + ".");
        }

        /// <summary>
        /// The provider compares with IN lists (Contains over a list becomes x IN (...)).
        /// </summary>
        public override bool SupportsInExpression()
        {
            return true;
        }

        private PrimitiveType StoreType(string name)
        {
            return StoreTypeNameToStorePrimitiveType[name];
        }

        private static int? GetInt(TypeUsage type, string facetName)
        {
            Facet facet;
            if (type.Facets.TryGetValue(facetName, false, out facet) && facet.Value != null && !facet.IsUnbounded)
            {
                return Convert.ToInt32(facet.Value);
            }
            return null;
        }
    }
}
