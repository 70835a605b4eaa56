// Stands in for SQL Server's EF6 provider manifest: SQLite's store types plus the SQL Server names the model uses.
using System.Collections.Generic;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Metadata.Edm;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Data.SQLite.EF6;

namespace SqlServerOnSqlite
{
    /// <summary>
    /// SQLite's own manifest, read from its assembly, with datetime2, bigint, image and rowversion appended
    /// (appended, since the lookup order of the types matters to EF).
    /// </summary>
    public class SqlServerTypesManifest : DbXmlEnabledProviderManifest
    {
        const string Extra =
            "<Type Name='datetime2' PrimitiveTypeKind='DateTime'><FacetDescriptions><Precision Minimum='0' Maximum='7' DefaultValue='7' Constant='false' /></FacetDescriptions></Type>" +
            "<Type Name='bigint' PrimitiveTypeKind='Int64'></Type>" +
            "<Type Name='image' PrimitiveTypeKind='Binary'><FacetDescriptions><MaxLength DefaultValue='2147483647' Constant='true' /><FixedLength DefaultValue='false' Constant='true' /></FacetDescriptions></Type>" +
            "<Type Name='rowversion' PrimitiveTypeKind='Binary'><FacetDescriptions><MaxLength DefaultValue='8' Constant='true' /><FixedLength DefaultValue='true' Constant='true' /></FacetDescriptions></Type>";

        /// <summary>SQLite's own manifest, which its SQL generator insists on.</summary>
        internal readonly DbProviderManifest Sqlite;

        public SqlServerTypesManifest(DbProviderManifest sqlite) : base(Read())
        {
            Sqlite = sqlite;
        }

        protected override XmlReader GetDbInformation(string informationType)
        {
            // Store schema information comes from SQLite's manifest here, whereas SQL Server's
            // manifest gives its own store schema definition and mapping.
            return Sqlite.GetInformation(informationType);
        }

        static XmlReader Read()
        {
            var assembly = typeof(SQLiteProviderFactory).Assembly;
            var name = assembly.GetManifestResourceNames().Single(n => n.EndsWith("ProviderManifest.xml"));
            XDocument doc;
            using (var stream = assembly.GetManifestResourceStream(name))
                doc = XDocument.Load(stream);
            var ns = doc.Root.Name.Namespace;
            var types = doc.Root.Element(ns + "Types");
            foreach (var type in XElement.Parse("<Types xmlns='" + ns.NamespaceName + "'>" + Extra + "</Types>").Elements())
                types.Add(type);
            return XmlReader.Create(new StringReader(doc.ToString()));
        }

        /// <summary>Store type to the conceptual type with the same facets.</summary>
        public override TypeUsage GetEdmType(TypeUsage storeType)
        {
            var kind = ((PrimitiveType)storeType.EdmType).PrimitiveTypeKind;
            var edm = PrimitiveType.GetEdmPrimitiveType(kind);
            var facets = storeType.Facets;
            int? maxLength = facets.TryGetValue("MaxLength", false, out var m) && !m.IsUnbounded && m.Value is int n && n != int.MaxValue ? n : (int?)null;
            bool fixedLength = facets.TryGetValue("FixedLength", false, out var f) && f.Value is bool b && b;
            switch (kind)
            {
                case PrimitiveTypeKind.String:
                    bool unicode = !facets.TryGetValue("Unicode", false, out var u) || !(u.Value is bool ub) || ub;
                    return maxLength.HasValue ? TypeUsage.CreateStringTypeUsage(edm, unicode, fixedLength, maxLength.Value) : TypeUsage.CreateStringTypeUsage(edm, unicode, fixedLength);
                case PrimitiveTypeKind.Binary:
                    return maxLength.HasValue ? TypeUsage.CreateBinaryTypeUsage(edm, fixedLength, maxLength.Value) : TypeUsage.CreateBinaryTypeUsage(edm, fixedLength);
                case PrimitiveTypeKind.Decimal:
                    if (facets.TryGetValue("Precision", false, out var p) && p.Value is byte pv && facets.TryGetValue("Scale", false, out var s) && s.Value is byte sv)
                        return TypeUsage.CreateDecimalTypeUsage(edm, pv, sv);
                    return TypeUsage.CreateDecimalTypeUsage(edm);
                case PrimitiveTypeKind.DateTime:
                    return TypeUsage.CreateDateTimeTypeUsage(edm, facets.TryGetValue("Precision", false, out var dp) && dp.Value is byte d ? d : (byte?)null);
                default:
                    return TypeUsage.CreateDefaultTypeUsage(edm);
            }
        }

        /// <summary>Conceptual type to the store type a column gets when the model names none.</summary>
        public override TypeUsage GetStoreType(TypeUsage edmType)
        {
            var facets = edmType.Facets;
            int? maxLength = facets.TryGetValue("MaxLength", false, out var m) && !m.IsUnbounded && m.Value is int n ? n : (int?)null;
            bool fixedLength = facets.TryGetValue("FixedLength", false, out var f) && f.Value is bool b && b;
            switch (((PrimitiveType)edmType.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    bool unicode = !facets.TryGetValue("Unicode", false, out var u) || !(u.Value is bool ub) || ub;
                    var text = Store((fixedLength ? "char" : "varchar").Insert(0, unicode ? "n" : ""));
                    return maxLength.HasValue ? TypeUsage.CreateStringTypeUsage(text, unicode, fixedLength, maxLength.Value) : TypeUsage.CreateStringTypeUsage(text, unicode, fixedLength);
                case PrimitiveTypeKind.Binary:
                    // Every Binary becomes blob here, ignoring MaxLength and FixedLength, whereas
                    // SQL Server's manifest gives varbinary(max), varbinary(n) or binary(n).
                    return TypeUsage.CreateBinaryTypeUsage(Store("blob"), false);
                case PrimitiveTypeKind.Decimal:
                    if (facets.TryGetValue("Precision", false, out var p) && p.Value is byte pv && facets.TryGetValue("Scale", false, out var s) && s.Value is byte sv)
                        return TypeUsage.CreateDecimalTypeUsage(Store("decimal"), pv, sv);
                    return TypeUsage.CreateDecimalTypeUsage(Store("decimal"), 18, 0);
                case PrimitiveTypeKind.DateTime:
                    // DateTime becomes datetime2(7) here, whereas SQL Server's EF6 manifest gives
                    // datetime unless the model names datetime2.
                    return TypeUsage.CreateDateTimeTypeUsage(Store("datetime2"), 7);
                default:
                    // Single, Time and DateTimeOffset have no entry in Names, so this lookup
                    // throws KeyNotFoundException, whereas SQL Server's manifest maps them to
                    // real, time and datetimeoffset.
                    return TypeUsage.CreateDefaultTypeUsage(Store(Names[((PrimitiveType)edmType.EdmType).PrimitiveTypeKind]));
            }
        }

        static readonly Dictionary<PrimitiveTypeKind, string> Names = new Dictionary<PrimitiveTypeKind, string>
        {
            { PrimitiveTypeKind.Boolean, "bit" }, { PrimitiveTypeKind.Byte, "tinyint" }, { PrimitiveTypeKind.Int16, "smallint" },
            { PrimitiveTypeKind.Int32, "int" }, { PrimitiveTypeKind.Int64, "bigint" }, { PrimitiveTypeKind.Double, "float" },
            { PrimitiveTypeKind.Guid, "uniqueidentifier" }
        };

        PrimitiveType Store(string name)
        {
            return StoreTypeNameToStorePrimitiveType[name];
        }
    }
}
