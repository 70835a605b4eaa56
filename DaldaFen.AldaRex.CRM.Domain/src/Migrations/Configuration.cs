/*
 * Entity Framework migration settings for SchoolDBContext: schema changes apply automatically,
 * even ones that lose data, and seeding adds nothing.
 */
using System.Data.Entity.Migrations;

namespace DaldaFen.AldaRex.CRM.Domain.Migrations
{
    internal sealed class Configuration : DbMigrationsConfiguration<SchoolDBContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = true;
            AutomaticMigrationDataLossAllowed = true;
            ContextKey = "DaldaFen.AldaRex.CRM.Domain.SchoolDBContext";
        }

        protected override void Seed(SchoolDBContext context)
        {
        }
    }
}
