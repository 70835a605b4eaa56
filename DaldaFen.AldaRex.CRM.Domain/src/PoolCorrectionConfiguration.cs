/*
 * Maps PoolCorrection to pool_corrections. Each correction references a source pool, a target pool
 * and one CntTournDesc, and embeds a Reliable group of five values stored as reliable_ columns in
 * the same row.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class PoolCorrectionConfiguration : EntityTypeConfiguration<PoolCorrection>
    {
        public PoolCorrectionConfiguration()
        {
            // Table
            ToTable("pool_corrections");

            // Properties
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.SourcePoolId).HasColumnName("source_pool_id");
            Property(p => p.TargetPoolId).HasColumnName("target_pool_id");
            // CntTournDescId is stored in cnt_tourn_dec_id, spelled as written here, and is the
            // foreign key for the CntTournDesc link below.
            Property(p => p.CntTournDescId).HasColumnName("cnt_tourn_dec_id");
            // Nested property paths mean Reliable is mapped as a complex type: its members live in
            // this table as columns, not in a separate table.
            Property(p => p.Reliable.Amount).HasColumnName("reliable_amount");
            Property(p => p.Reliable.PoolNwNew).HasColumnName("reliable_pool_nw_new");
            Property(p => p.Reliable.PoolNwOld).HasColumnName("reliable_pool_nw_old");
            Property(p => p.Reliable.PoolEvNew).HasColumnName("reliable_pool_ev_new");
            Property(p => p.Reliable.PoolEvOld).HasColumnName("reliable_pool_ev_old");

            // Key
            HasKey(p => p.Id);

            // Relationships
            HasRequired(p => p.SourcePool).WithMany(p => p.SourcePoolCorrections).HasForeignKey(p => p.SourcePoolId).WillCascadeOnDelete(false);
            HasRequired(p => p.TargetPool).WithMany(p => p.TargetPoolCorrections).HasForeignKey(p => p.TargetPoolId).WillCascadeOnDelete(false);
            // This link keeps the default cascade, so deleting the CntTournDesc deletes its
            // corrections too.
            HasRequired(p => p.CntTournDesc).WithMany(p => p.PoolCorrections).HasForeignKey(p => p.CntTournDescId);
        }
    }
}
