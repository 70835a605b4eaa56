/*
 * Maps ScreenName to screen_name, where each screen name belongs to one Player and may point to an
 * IPokerSkin row through _IPokerSkinId. RowVersion guards against concurrent edits. Besides that
 * foreign key, skin data is also kept in the scalar ipoker_skin column and in free-text
 * ipoker_skin_other, so three columns describe the skin.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class ScreenNameConfiguration : EntityTypeConfiguration<ScreenName>
	{
		public ScreenNameConfiguration()
		{
			this.ToTable("screen_name");

			// Properties
			Property(p => p.Id).HasColumnName("id");
			Property(p => p.PlayerId).HasColumnName("player_id");
			// This key is nullable because the _IPokerSkin relation below is optional; it must
			// stay in step with HasOptional.
			Property(p => p._IPokerSkinId).HasColumnName("ipoker_skin_id").IsOptional();
			Property(p => p.Name).HasMaxLength(32).HasColumnName("screen_name").IsRequired();
			Property(p => p.IsActive).HasColumnName("is_active");
			Property(p => p.PokerRoom).HasColumnName("poker_room");
			Property(p => p.PokerRoomReservation).HasColumnName("poker_room_reservation");
			// OldName, OldName2 and OldName3 share Name's 32-character limit, so any value that
			// fits Name also fits them.
			Property(p => p.OldName).HasMaxLength(32).HasColumnName("old_screen_name").IsOptional();
			Property(p => p.OldName2).HasMaxLength(32).HasColumnName("old_screen_name_2").IsOptional();
			Property(p => p.OldName3).HasMaxLength(32).HasColumnName("old_screen_name_3").IsOptional();
			Property(p => p.LastSessionActivity).HasColumnName("session_activity").IsOptional();
			Property(p => p.PokerRoomEmail).HasColumnName("poker_room_email").IsOptional();
			Property(p => p.Status).HasColumnName("status");
			Property(p => p.Role).HasColumnName("role");
			Property(p => p.FileSrc).HasColumnName("file_src");
			// The audit and GG network fields are capped at 255 characters; string columns without
			// HasMaxLength use the provider's default size.
			Property(p => p.AuditLogin).HasMaxLength(255).HasColumnName("audit_login");
			Property(p => p.AuditImported).HasMaxLength(255).HasColumnName("audit_imported");
			Property(p => p.AuditPassword).HasMaxLength(255).HasColumnName("audit_password");
			Property(p => p.GGNetworkBrandName).HasMaxLength(255).HasColumnName("gg_brand_name");
			Property(p => p.GGNetworkBrandId).HasMaxLength(255).HasColumnName("gg_brand_id");
			Property(p => p.GGNetworkSiteId).HasMaxLength(255).HasColumnName("gg_site_id");
			Property(p => p.IPokerSkin).HasColumnName("ipoker_skin").IsOptional();
			Property(p => p.IPokerSkinOther).HasMaxLength(32).HasColumnName("ipoker_skin_other").IsOptional();
			// As a store-generated concurrency token, a stale ScreenName update makes SaveChanges
			// throw rather than overwrite.
			Property(p => p.RowVersion).IsRowVersion().HasColumnName("row_version");

			// Table & Column Mappings

			// Configure Id as PK
			HasKey(p => p.Id);

			// Player
			this.
				HasRequired(p => p.Player).
					WithMany(p => p.ScreenNames).
						HasForeignKey(p => p.PlayerId);

			// IPokerSkin
			this.
				HasOptional(p => p._IPokerSkin).
					WithMany(p => p.ScreenNames).
						HasForeignKey(p => p._IPokerSkinId);
		}
	}
}
