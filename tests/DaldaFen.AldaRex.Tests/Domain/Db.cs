using System;
using System.IO;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Persistence;
using Xunit;

namespace DaldaFen.AldaRex.Tests.Domain
{
    /// <summary>Database tests share one process-wide DataDirectory, so they run one at a time.</summary>
    [CollectionDefinition("Db", DisableParallelization = true)]
    public class DbCollection
    {
    }

    static class Db
    {
        /// <summary>
        /// Points AldaRexDBConnection (|DataDirectory|aldarex.db) at a new temp folder and runs the model's
        /// initializer there (forced: EF runs it once per connection string otherwise), as first use does.
        /// </summary>
        public static UnitOfWork Fresh()
        {
            var dir = Path.Combine(Path.GetTempPath(), "aldarex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            using (var db = new SchoolDBContext())
                db.Database.Initialize(true);
            return new UnitOfWork(new SchoolDBContext());
        }
    }
}
