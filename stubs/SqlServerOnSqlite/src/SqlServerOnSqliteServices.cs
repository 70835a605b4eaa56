// Stands in for SQL Server's EF6 provider services: commands go to System.Data.SQLite.EF6, the schema is made here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Common.CommandTrees.ExpressionBuilder;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.SQLite;
using System.Data.SQLite.EF6;
using System.Linq;
using System.Text;

namespace SqlServerOnSqlite
{
    /// <summary>
    /// The provider EF6 finds for "System.Data.SQLite": SQL text, reading and writing are SQLite's own;
    /// the SQL Server store types, the schema, the existence check and two SQL Server habits are handled here.
    /// </summary>
    public class SqlServerOnSqliteServices : DbProviderServices
    {
        public static readonly SqlServerOnSqliteServices Instance = new SqlServerOnSqliteServices();

        readonly DbProviderServices sqlite = (DbProviderServices)((IServiceProvider)SQLiteProviderFactory.Instance).GetService(typeof(DbProviderServices));
        readonly ConcurrentDictionary<string, DbProviderManifest> manifests = new ConcurrentDictionary<string, DbProviderManifest>();

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return sqlite.GetProviderManifestToken(connection);
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return manifests.GetOrAdd(manifestToken, t => new SqlServerTypesManifest(sqlite.GetProviderManifest(t)));
        }

        /// <summary>
        /// SQLite keeps decimal columns as REAL, but binds decimal parameters as text, which never equals a
        /// computed number (a + b = @p); the parameters are bound as REAL too, like the values stored.
        /// </summary>
        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            var command = sqlite.CreateCommandDefinition(((SqlServerTypesManifest)providerManifest).Sqlite, WithSetClause(commandTree)).CreateCommand();
            foreach (DbParameter parameter in command.Parameters)
                if (parameter.DbType == DbType.Decimal)
                    parameter.DbType = DbType.Double;
            return CreateCommandDefinition(command);
        }

        /// <summary>
        /// An update that changes no column of a table (a derived type's change checking the base table's
        /// rowversion) is written for SQL Server as "SET @p = 0"; here it sets the rowversion, or else the
        /// first key, to itself, which checks the row the same way and (the trigger watching the other
        /// columns) keeps the version as SQL Server does.
        /// </summary>
        static DbCommandTree WithSetClause(DbCommandTree commandTree)
        {
            var update = commandTree as DbUpdateCommandTree;
            if (update == null || update.SetClauses.Count > 0)
                return commandTree;
            var type = (EntityType)update.Target.VariableType.EdmType;
            var column = type.Properties.FirstOrDefault(p => p.TypeUsage.EdmType.Name == "rowversion") ?? (EdmProperty)type.KeyMembers[0];
            var property = update.Target.Variable.Property(column.Name);
            return new DbUpdateCommandTree(update.MetadataWorkspace, update.DataSpace, update.Target, update.Predicate,
                new List<DbModificationClause> { DbExpressionBuilder.SetClause(property, property) }.AsReadOnly(), update.Returning);
        }

        /// <summary>The database exists once its file holds a table; a missing file is not created by asking.</summary>
        protected override bool DbDatabaseExists(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            using (var probe = new SQLiteConnection(connection.ConnectionString + ";FailIfMissing=True"))
            {
                try
                {
                    probe.Open();
                }
                catch (SQLiteException)
                {
                    return false;
                }
                return Run(probe, c =>
                {
                    c.CommandText = "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table'";
                    return Convert.ToInt64(c.ExecuteScalar()) > 0;
                });
            }
        }

        /// <summary>
        /// The whole schema in one exclusive transaction, so a reader (GlobalPoolContext's timer) waits for
        /// all of it instead of finding half.
        /// </summary>
        protected override void DbCreateDatabase(DbConnection connection, int? commandTimeout, StoreItemCollection storeItemCollection)
        {
            Run(connection, c =>
            {
                c.CommandText = "BEGIN EXCLUSIVE;\n" + DbCreateDatabaseScript(null, storeItemCollection) + "COMMIT;";
                return c.ExecuteNonQuery();
            });
        }

        static T Run<T>(DbConnection connection, Func<DbCommand, T> work)
        {
            bool open = connection.State == ConnectionState.Open;
            if (!open)
                connection.Open();
            try
            {
                using (var command = connection.CreateCommand())
                    return work(command);
            }
            finally
            {
                if (!open)
                    connection.Close();
            }
        }

        /// <summary>
        /// One CREATE TABLE per entity set of the store model (join tables of many-to-many maps are entity sets
        /// there too), keys and foreign keys inline, and the indexes the model annotates; a rowversion column
        /// gets a random default and a trigger that renews it when another column is updated, as SQL Server does.
        /// </summary>
        protected override string DbCreateDatabaseScript(string providerManifestToken, StoreItemCollection storeItemCollection)
        {
            var script = new StringBuilder();
            var containers = storeItemCollection.GetItems<EntityContainer>();
            var links = containers.SelectMany(c => c.BaseEntitySets.OfType<AssociationSet>()).ToList();
            foreach (var set in containers.SelectMany(c => c.BaseEntitySets.OfType<EntitySet>()))
            {
                var table = Quote(set.Table ?? set.Name);
                var keys = set.ElementType.KeyMembers;
                bool identity = keys.Count == 1 && ((EdmProperty)keys[0]).StoreGeneratedPattern == StoreGeneratedPattern.Identity;
                var lines = new List<string>();
                foreach (var p in set.ElementType.Properties)
                {
                    var line = Quote(p.Name) + " " + ColumnType(p.TypeUsage.EdmType.Name);
                    if (identity && keys.Contains(p))
                        line = Quote(p.Name) + " integer PRIMARY KEY AUTOINCREMENT";
                    else if (!p.Nullable)
                        line += " NOT NULL";
                    if (p.TypeUsage.EdmType.Name == "rowversion")
                    {
                        line += " DEFAULT (randomblob(8))";
                        script.AppendFormat("CREATE TRIGGER {0} AFTER UPDATE OF {1} ON {2} FOR EACH ROW BEGIN UPDATE {2} SET {3} = randomblob(8) WHERE rowid = NEW.rowid; END;\n",
                            Quote((set.Table ?? set.Name) + "_" + p.Name + "_rowversion"),
                            string.Join(", ", set.ElementType.Properties.Where(c => c.TypeUsage.EdmType.Name != "rowversion").Select(c => Quote(c.Name))), table, Quote(p.Name));
                    }
                    lines.Add(line);
                }
                if (!identity)
                    lines.Add("PRIMARY KEY (" + string.Join(", ", keys.Select(k => Quote(k.Name))) + ")");
                foreach (var link in links)
                {
                    var constraint = link.ElementType.ReferentialConstraints.Single();
                    if (link.AssociationSetEnds[constraint.ToRole.Name].EntitySet != set)
                        continue;
                    var principal = link.AssociationSetEnds[constraint.FromRole.Name].EntitySet;
                    lines.Add("FOREIGN KEY (" + string.Join(", ", constraint.ToProperties.Select(p => Quote(p.Name))) + ") REFERENCES "
                        + Quote(principal.Table ?? principal.Name) + " (" + string.Join(", ", constraint.FromProperties.Select(p => Quote(p.Name))) + ")"
                        + (constraint.FromRole.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : ""));
                }
                foreach (var index in set.ElementType.Properties
                    .SelectMany(p => p.MetadataProperties.Select(m => m.Value).OfType<IndexAnnotation>().SelectMany(a => a.Indexes.Select(i => new { i, Column = p.Name })))
                    .GroupBy(x => x.i.Name ?? "IX_" + x.Column))
                    script.AppendFormat("CREATE {0}INDEX {1} ON {2} ({3});\n", index.First().i.IsUnique ? "UNIQUE " : "", Quote((set.Table ?? set.Name) + "_" + index.Key),
                        table, string.Join(", ", index.OrderBy(x => x.i.Order).Select(x => Quote(x.Column))));
                script.Insert(0, "CREATE TABLE " + table + " (\n  " + string.Join(",\n  ", lines) + "\n);\n");
            }
            return script.ToString();
        }

        /// <summary>SQL Server names SQLite has no affinity rule for become the names System.Data.SQLite reads back.</summary>
        static string ColumnType(string storeType)
        {
            switch (storeType)
            {
                case "datetime2": return "datetime";
                case "image":
                case "rowversion": return "blob";
                default: return storeType;
            }
        }

        static string Quote(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
