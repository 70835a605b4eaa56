/*
 * Maps the Coach entity to the user_type_coach table and leaves every column to EF naming
 * conventions.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class CoachConfiguration : EntityTypeConfiguration<Coach>
	{
		public CoachConfiguration()
		{
			this.ToTable("user_type_coach");
		}
	}
}
