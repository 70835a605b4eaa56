/*
 * Maps CoachGroup to coach_groups with snake_case column names and ties each group to exactly one
 * Coach, which lists its groups under Groups.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class CoachGroupConfiguration : EntityTypeConfiguration<CoachGroup>
	{
		public CoachGroupConfiguration()
		{
			this.ToTable("coach_groups");
			this.Property(p => p.Id).HasColumnName("id");
			this.Property(p => p.CoachId).HasColumnName("coach_id");
			this.Property(p => p.Name).HasMaxLength(256).HasColumnName("name");

			// Because the relation is required, coach_id is non-nullable, so a group cannot be
			// saved without a coach.
			HasRequired(p => p.Coach).
				WithMany(p => p.Groups).
					HasForeignKey(p => p.CoachId);
		}
	}
}
