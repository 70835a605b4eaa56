/*
 * Maps HyperTrackerLog to tracker_logs and links each log to one required Player, reachable as
 * Player.TrackerLogs.
 */
using System;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
	internal class HyperTrackerLogConfiguration : EntityTypeConfiguration<HyperTrackerLog>
	{
		public HyperTrackerLogConfiguration()
		{
			this.ToTable("tracker_logs");

			// Properties
			Property(p => p.Id).HasColumnName("id");
			Property(p => p.PlayerId).HasColumnName("player_id");
			Property(p => p.DateTime).HasColumnName("date_time");
			Property(p => p.LogType).HasColumnName("type");
			// The notes column is nullable, so a log can be saved without a description; the other
			// columns keep their conventional nullability.
			Property(p => p.LogDescription).HasColumnName("notes").IsOptional();

			// Table & Column Mappings

			// Configure Id as PK
			HasKey(p => p.Id);

			// Player
			this.
				HasRequired(p => p.Player).
					WithMany(p => p.TrackerLogs).
						HasForeignKey(p => p.PlayerId);
		}
	}
}
