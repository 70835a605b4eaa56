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
        const string FileName = "aldarex.db";
        static string template;

        /// <summary>
        /// A new database in a new temp folder for AldaRexDBConnection (|DataDirectory|aldarex.db). The first
        /// call runs the model's initializer (CreateDatabaseIfNotExists and its Seed) in an empty folder, as
        /// first use does; later calls copy that file before pointing the connection at it, so a reader that
        /// may come at any moment (GlobalPoolContext's timer) never meets a half-made database.
        /// </summary>
        public static UnitOfWork Fresh()
        {
            if (template == null)
            {
                AppDomain.CurrentDomain.SetData("DataDirectory", NewDirectory());
                using (var db = new SchoolDBContext())
                    db.Database.Initialize(true);
                template = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), FileName);
            }
            var dir = NewDirectory();
            File.Copy(template, Path.Combine(dir, FileName));
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            return new UnitOfWork(new SchoolDBContext());
        }

        static string NewDirectory()
        {
            var dir = Path.Combine(Path.GetTempPath(), "aldarex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
