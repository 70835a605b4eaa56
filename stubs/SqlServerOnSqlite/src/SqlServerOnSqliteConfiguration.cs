// Stands in for the SQL Server registration of EF6: the provider "System.Data.SQLite" is served by SqlServerOnSqliteServices.
using System.Data.Entity;
using System.Data.SQLite;

namespace SqlServerOnSqlite
{
    /// <summary>
    /// Named by the config file's entityFramework codeConfigurationType, since the model's assembly has no
    /// DbConfiguration of its own; a connection string with providerName "System.Data.SQLite" then uses it.
    /// </summary>
    public class SqlServerOnSqliteConfiguration : DbConfiguration
    {
        public const string ProviderName = "System.Data.SQLite";

        public SqlServerOnSqliteConfiguration()
        {
            SetProviderFactory(ProviderName, SQLiteFactory.Instance);
            SetProviderServices(ProviderName, SqlServerOnSqliteServices.Instance);
        }
    }
}
