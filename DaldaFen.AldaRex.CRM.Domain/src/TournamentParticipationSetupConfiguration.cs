/*
 * Maps TournamentParticipationSetup to its own table. Each row joins one multipliers setup to one
 * contract description and holds ten participation amounts, numbered 01 to 10 like the item groups
 * of the multipliers setup.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class TournamentParticipationSetupConfiguration : EntityTypeConfiguration<TournamentParticipationSetup>
    {
        public TournamentParticipationSetupConfiguration()
        {
            ToTable("tournament_participation_setup");

            Property(p => p.Id).HasColumnName("id");
            Property(p => p.MultipliersSetupId).HasColumnName("multipliers_setup_id");
            Property(p => p.ContractDescriptionId).HasColumnName("contract_description_id");
            // The ten amounts come from the nested ParticipationList object and are flattened into
            // columns of this row. Each has precision 18 and scale 4, like the participation
            // fields of the multipliers setup groups.
            Property(p => p.ParticipationList.MultParticipation01).HasColumnName("participation_mult_01").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation02).HasColumnName("participation_mult_02").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation03).HasColumnName("participation_mult_03").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation04).HasColumnName("participation_mult_04").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation05).HasColumnName("participation_mult_05").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation06).HasColumnName("participation_mult_06").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation07).HasColumnName("participation_mult_07").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation08).HasColumnName("participation_mult_08").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation09).HasColumnName("participation_mult_09").HasPrecision(18, 4);
            Property(p => p.ParticipationList.MultParticipation10).HasColumnName("participation_mult_10").HasPrecision(18, 4);

            HasKey(p => p.Id);

            // Cascade is turned off on both required links, so the database refuses to delete a
            // multipliers setup or contract description while participation setups still reference
            // it. Remove those rows first.
            HasRequired(p => p.MultipliersSetup)
                .WithMany(x => x.ParticipationSetups)
                .HasForeignKey(x => x.MultipliersSetupId)
                .WillCascadeOnDelete(false);

            // contract_description_id is non-nullable, and the description reaches these rows
            // through ParticipationSetups.
            HasRequired(p => p.ContractDescription)
                .WithMany(x => x.ParticipationSetups)
                .HasForeignKey(x => x.ContractDescriptionId)
                .WillCascadeOnDelete(false);
        }
    }
}
