/*
 * Maps Player to user_type_player with snake_case column names and two optional links. One goes to
 * an affiliate, whose Referrals lists the player, and the other to a group, whose Players lists
 * it.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class PlayerConfiguration : EntityTypeConfiguration<Player>
	{
		public PlayerConfiguration()
		{
			this.ToTable("user_type_player");

			// Properties
			Property(p => p.Alias).HasMaxLength(32).HasColumnName("alias");
			Property(p => p.School).HasColumnName("poker_school");
			// The coach_group_id column is only a nullable column here; this file configures no
			// navigation to CoachGroup.
			Property(p => p.CoachGroupId).HasColumnName("coach_group_id").IsOptional();
			// Both foreign keys must stay optional to match the HasOptional relations below.
			Property(p => p.AffiliateId).HasColumnName("affiliate_id").IsOptional();
			Property(p => p.GroupId).HasColumnName("group_id").IsOptional();
			Property(p => p.CalculateInGroup).HasColumnName("calculate_in_group");

			// Table & Column Mappings

			// Affiliate
			HasOptional(p => p.Affiliate).
				WithMany(p => p.Referrals).
					HasForeignKey(p => p.AffiliateId);

			// Group
			HasOptional(p => p.Group).
				WithMany(p => p.Players).
					HasForeignKey(p => p.GroupId);
		}
	}
}
