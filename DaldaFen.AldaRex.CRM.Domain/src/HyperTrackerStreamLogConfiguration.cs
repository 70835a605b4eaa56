/*
 * Maps HyperTrackerStreamLog to tracker_stream_logs. Unlike tracker_logs, the link to Player is
 * optional here, so entries with no player id can be stored; such entries still appear under
 * Player.HyperTrackerStreamLogs when a player is set.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class HyperTrackerStreamLogConfiguration : EntityTypeConfiguration<HyperTrackerStreamLog>
	{
		public HyperTrackerStreamLogConfiguration()
		{
			this.ToTable("tracker_stream_logs");

			// Properties
			Property(p => p.Id).HasColumnName("id");
			// This nullable player_id pairs with HasOptional below; making it required would
			// contradict that optional relation.
			Property(p => p.PlayerId).HasColumnName("player_id").IsOptional();
			Property(p => p.CreatedAt).HasColumnName("created_at");
			Property(p => p.LogType).HasColumnName("log_type");
			Property(p => p.LogLevel).HasColumnName("log_level");
			Property(p => p.ShortLogMessage).HasColumnName("short_message");
			Property(p => p.DetailLogMessage).HasColumnName("detail_message");
			// The ht_version column allows at most 8 characters and session_guid at most 32;
			// longer values fail validation on save.
			Property(p => p.HyperTrackerVersion).HasColumnName("ht_version").HasMaxLength(8);
			Property(p => p.SessionGuid).HasColumnName("session_guid").HasMaxLength(32);

			// Table & Column Mappings

			// Configure Id as PK
			HasKey(p => p.Id);

			// Player
			this.
				HasOptional(p => p.Player).
					WithMany(p => p.HyperTrackerStreamLogs).
						HasForeignKey(p => p.PlayerId);
		}
	}
}
