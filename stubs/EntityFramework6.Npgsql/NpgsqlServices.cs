// Stands in for EntityFramework6.Npgsql, which is not served here: the EF6 provider services that
// hand every connection and command to the Npgsql package. Only what QuizEngine's calls need.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;

namespace Npgsql
{
    /// <summary>
    /// EF6 provider services for PostgreSQL over Npgsql
    /// </summary>
    public class NpgsqlServices : DbProviderServices
    {
        private const string ManifestToken = "PostgreSQL";

        /// <summary>
        /// The one instance, registered under the invariant name "Npgsql"
        /// </summary>
        public static NpgsqlServices Instance { get; } = new NpgsqlServices();

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return CreateCommandDefinition(NpgsqlSqlGenerator.Generate(commandTree));
        }

        /// <summary>
        /// Returns a fixed token without using the connection, unlike EntityFramework6.Npgsql,
        /// which reads the server version from it.
        /// </summary>
        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return ManifestToken;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            // Ignores the token, whereas the library builds its manifest for that server version.
            return new NpgsqlProviderManifest();
        }
    }

    /// <summary>
    /// Store types of the model: int8, int4, text and timestamp
    /// </summary>
    public class NpgsqlProviderManifest : DbXmlEnabledProviderManifest
    {
        private const string Xml =
            "<ProviderManifest Namespace=\"Npgsql\" xmlns=\"http://schemas.microsoft.com/ado/2006/04/edm/providermanifest\"><Types>" +
            "<Type Name=\"int8\" PrimitiveTypeKind=\"Int64\" />" +
            "<Type Name=\"int4\" PrimitiveTypeKind=\"Int32\" />" +
            "<Type Name=\"text\" PrimitiveTypeKind=\"String\"><FacetDescriptions>" +
            "<MaxLength DefaultValue=\"1073741823\" Constant=\"true\" /><Unicode DefaultValue=\"true\" Constant=\"true\" />" +
            "<FixedLength DefaultValue=\"false\" Constant=\"true\" /></FacetDescriptions></Type>" +
            "<Type Name=\"timestamp\" PrimitiveTypeKind=\"DateTime\"><FacetDescriptions>" +
            "<Precision DefaultValue=\"6\" Constant=\"true\" /></FacetDescriptions></Type>" +
            "</Types></ProviderManifest>";

        public NpgsqlProviderManifest()
            : base(XmlReader.Create(new StringReader(Xml)))
        { }

        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            return TypeUsage.CreateDefaultTypeUsage(
                PrimitiveType.GetEdmPrimitiveType(((PrimitiveType)storeType.EdmType).PrimitiveTypeKind));
        }

        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var kind = ((PrimitiveType)edmType.EdmType).PrimitiveTypeKind;
            // Only the four types in Xml are known, so other kinds such as Boolean throw here,
            // unlike the library.
            var storeType = GetStoreTypes().FirstOrDefault(t => t.PrimitiveTypeKind == kind);
            if (storeType == null)
            {
                throw new NotSupportedException("No store type for " + kind);
            }
            return TypeUsage.CreateDefaultTypeUsage(storeType);
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            throw new NotSupportedException(informationType);
        }
    }
}
