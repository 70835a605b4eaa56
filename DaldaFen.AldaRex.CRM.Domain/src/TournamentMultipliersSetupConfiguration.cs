/*
 * Maps TournamentMultipliersSetup to one wide table for Entity Framework. The row holds a few
 * scalar columns, ten nested multiplier groups Item01 to Item10 flattened into the same row, and a
 * required link to a description. Each group contributes eight columns named item_NN_ followed by
 * the field, so the row carries eighty group columns besides its own. The four participation
 * amounts in each group are stored with four decimal places. The buy-in counts and frequency keep
 * the default mapping for their types.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// Internal, so only code inside this assembly can create it and add it to a model; all
    /// configuration happens in the constructor.
    /// </summary>
    internal class TournamentMultipliersSetupConfiguration : EntityTypeConfiguration<TournamentMultipliersSetup>
    {
        /// <summary>
        /// Calls in this constructor only record settings, and Entity Framework applies them
        /// together when the model is built, so their order here does not matter.
        /// </summary>
        public TournamentMultipliersSetupConfiguration()
        {
            // The table name is given explicitly rather than derived from the class name.
            ToTable("tournament_multipliers_setup");

            Property(p => p.Id).HasColumnName("id");
            // Precision 36 with scale 26 leaves 10 digits before the point and 26 after, so
            // 1234567890.5 fits but 12345678901 does not.
            Property(p => p.BuyinRake).HasColumnName("buyin_rake").HasPrecision(36, 26);
            // desc_id holds the foreign key that is declared at the end of the constructor through
            // HasRequired(p => p.Description).
            Property(p => p.DescId).HasColumnName("desc_id");
            // These three columns carry no extra facets, so their storage types follow the
            // property types by default.
            Property(p => p.FirstTournNumber).HasColumnName("first_tourn_number");
            Property(p => p.FirstTournDateTime).HasColumnName("first_tourn_date_time");
            Property(p => p.LastTournDateTime).HasColumnName("last_tourn_date_time");

            //mult 01
            Property(p => p.Item01.MaxFreeParticipation).HasColumnName("item_01_max_free_participation").HasPrecision(18, 4);
            // Each field of Item01 is reached through a nested property path and stored as a
            // column of this table. Without HasColumnName, the default name would join the path,
            // as in Item01_MinParticipation.
            Property(p => p.Item01.MinParticipation).HasColumnName("item_01_min_participation").HasPrecision(18, 4);
            Property(p => p.Item01.MaxParticipation).HasColumnName("item_01_max_participation").HasPrecision(18, 4);
            // Precision 18 with scale 4 gives 14 digits before the point and 4 after, so 12.3456
            // is stored as is, but a fifth decimal place is not kept.
            Property(p => p.Item01.DefaultParticipation).HasColumnName("item_01_default_participation").HasPrecision(18, 4);
            // These column names shorten FirstPlaceBuyinsCount to first_place_buyins, so queries
            // written against the database must use the column names, not the property names.
            Property(p => p.Item01.FirstPlaceBuyinsCount).HasColumnName("item_01_first_place_buyins");
            Property(p => p.Item01.SecondPlaceBuyinsCount).HasColumnName("item_01_second_place_buyins");
            Property(p => p.Item01.ThirdPlaceBuyinsCount).HasColumnName("item_01_third_place_buyins");
            Property(p => p.Item01.Frequency).HasColumnName("item_01_frequency");

            //mult 02
            Property(p => p.Item02.MaxFreeParticipation).HasColumnName("item_02_max_free_participation").HasPrecision(18, 4);
            // Item02 repeats Item01's eight fields and facets with the item_02_ prefix. A field
            // added to the group type and not listed in these blocks would get Entity Framework's
            // default column name instead of the item_NN_ pattern.
            Property(p => p.Item02.MinParticipation).HasColumnName("item_02_min_participation").HasPrecision(18, 4);
            Property(p => p.Item02.MaxParticipation).HasColumnName("item_02_max_participation").HasPrecision(18, 4);
            Property(p => p.Item02.DefaultParticipation).HasColumnName("item_02_default_participation").HasPrecision(18, 4);
            Property(p => p.Item02.FirstPlaceBuyinsCount).HasColumnName("item_02_first_place_buyins");
            Property(p => p.Item02.SecondPlaceBuyinsCount).HasColumnName("item_02_second_place_buyins");
            Property(p => p.Item02.ThirdPlaceBuyinsCount).HasColumnName("item_02_third_place_buyins");
            Property(p => p.Item02.Frequency).HasColumnName("item_02_frequency");

            //mult 03
            Property(p => p.Item03.MaxFreeParticipation).HasColumnName("item_03_max_free_participation").HasPrecision(18, 4);
            // Each block's prefix must stay unique, because mapping two properties to the same
            // column name in one table makes the model fail to build.
            Property(p => p.Item03.MinParticipation).HasColumnName("item_03_min_participation").HasPrecision(18, 4);
            Property(p => p.Item03.MaxParticipation).HasColumnName("item_03_max_participation").HasPrecision(18, 4);
            Property(p => p.Item03.DefaultParticipation).HasColumnName("item_03_default_participation").HasPrecision(18, 4);
            Property(p => p.Item03.FirstPlaceBuyinsCount).HasColumnName("item_03_first_place_buyins");
            Property(p => p.Item03.SecondPlaceBuyinsCount).HasColumnName("item_03_second_place_buyins");
            Property(p => p.Item03.ThirdPlaceBuyinsCount).HasColumnName("item_03_third_place_buyins");
            Property(p => p.Item03.Frequency).HasColumnName("item_03_frequency");

            //mult 04
            Property(p => p.Item04.MaxFreeParticipation).HasColumnName("item_04_max_free_participation").HasPrecision(18, 4);
            // Item04 follows the same layout, and the number in the property name runs in step
            // with the column prefix, so Item04 lands in item_04_ columns.
            Property(p => p.Item04.MinParticipation).HasColumnName("item_04_min_participation").HasPrecision(18, 4);
            Property(p => p.Item04.MaxParticipation).HasColumnName("item_04_max_participation").HasPrecision(18, 4);
            Property(p => p.Item04.DefaultParticipation).HasColumnName("item_04_default_participation").HasPrecision(18, 4);
            Property(p => p.Item04.FirstPlaceBuyinsCount).HasColumnName("item_04_first_place_buyins");
            Property(p => p.Item04.SecondPlaceBuyinsCount).HasColumnName("item_04_second_place_buyins");
            Property(p => p.Item04.ThirdPlaceBuyinsCount).HasColumnName("item_04_third_place_buyins");
            Property(p => p.Item04.Frequency).HasColumnName("item_04_frequency");

            //mult 05
            Property(p => p.Item05.MaxFreeParticipation).HasColumnName("item_05_max_free_participation").HasPrecision(18, 4);
            Property(p => p.Item05.MinParticipation).HasColumnName("item_05_min_participation").HasPrecision(18, 4);
            Property(p => p.Item05.MaxParticipation).HasColumnName("item_05_max_participation").HasPrecision(18, 4);
            Property(p => p.Item05.DefaultParticipation).HasColumnName("item_05_default_participation").HasPrecision(18, 4);
            Property(p => p.Item05.FirstPlaceBuyinsCount).HasColumnName("item_05_first_place_buyins");
            Property(p => p.Item05.SecondPlaceBuyinsCount).HasColumnName("item_05_second_place_buyins");
            Property(p => p.Item05.ThirdPlaceBuyinsCount).HasColumnName("item_05_third_place_buyins");
            Property(p => p.Item05.Frequency).HasColumnName("item_05_frequency");

            //mult 06
            Property(p => p.Item06.MaxFreeParticipation).HasColumnName("item_06_max_free_participation").HasPrecision(18, 4);
            Property(p => p.Item06.MinParticipation).HasColumnName("item_06_min_participation").HasPrecision(18, 4);
            Property(p => p.Item06.MaxParticipation).HasColumnName("item_06_max_participation").HasPrecision(18, 4);
            Property(p => p.Item06.DefaultParticipation).HasColumnName("item_06_default_participation").HasPrecision(18, 4);
            Property(p => p.Item06.FirstPlaceBuyinsCount).HasColumnName("item_06_first_place_buyins");
            Property(p => p.Item06.SecondPlaceBuyinsCount).HasColumnName("item_06_second_place_buyins");
            Property(p => p.Item06.ThirdPlaceBuyinsCount).HasColumnName("item_06_third_place_buyins");
            Property(p => p.Item06.Frequency).HasColumnName("item_06_frequency");

            //mult 07
            Property(p => p.Item07.MaxFreeParticipation).HasColumnName("item_07_max_free_participation").HasPrecision(18, 4);
            // Item07 keeps the same precision 18, scale 4 on its four participation amounts.
            Property(p => p.Item07.MinParticipation).HasColumnName("item_07_min_participation").HasPrecision(18, 4);
            Property(p => p.Item07.MaxParticipation).HasColumnName("item_07_max_participation").HasPrecision(18, 4);
            Property(p => p.Item07.DefaultParticipation).HasColumnName("item_07_default_participation").HasPrecision(18, 4);
            Property(p => p.Item07.FirstPlaceBuyinsCount).HasColumnName("item_07_first_place_buyins");
            Property(p => p.Item07.SecondPlaceBuyinsCount).HasColumnName("item_07_second_place_buyins");
            Property(p => p.Item07.ThirdPlaceBuyinsCount).HasColumnName("item_07_third_place_buyins");
            Property(p => p.Item07.Frequency).HasColumnName("item_07_frequency");

            //mult 08
            Property(p => p.Item08.MaxFreeParticipation).HasColumnName("item_08_max_free_participation").HasPrecision(18, 4);
            Property(p => p.Item08.MinParticipation).HasColumnName("item_08_min_participation").HasPrecision(18, 4);
            Property(p => p.Item08.MaxParticipation).HasColumnName("item_08_max_participation").HasPrecision(18, 4);
            Property(p => p.Item08.DefaultParticipation).HasColumnName("item_08_default_participation").HasPrecision(18, 4);
            Property(p => p.Item08.FirstPlaceBuyinsCount).HasColumnName("item_08_first_place_buyins");
            Property(p => p.Item08.SecondPlaceBuyinsCount).HasColumnName("item_08_second_place_buyins");
            Property(p => p.Item08.ThirdPlaceBuyinsCount).HasColumnName("item_08_third_place_buyins");
            Property(p => p.Item08.Frequency).HasColumnName("item_08_frequency");

            //mult 09
            Property(p => p.Item09.MaxFreeParticipation).HasColumnName("item_09_max_free_participation").HasPrecision(18, 4);
            Property(p => p.Item09.MinParticipation).HasColumnName("item_09_min_participation").HasPrecision(18, 4);
            Property(p => p.Item09.MaxParticipation).HasColumnName("item_09_max_participation").HasPrecision(18, 4);
            Property(p => p.Item09.DefaultParticipation).HasColumnName("item_09_default_participation").HasPrecision(18, 4);
            Property(p => p.Item09.FirstPlaceBuyinsCount).HasColumnName("item_09_first_place_buyins");
            Property(p => p.Item09.SecondPlaceBuyinsCount).HasColumnName("item_09_second_place_buyins");
            Property(p => p.Item09.ThirdPlaceBuyinsCount).HasColumnName("item_09_third_place_buyins");
            Property(p => p.Item09.Frequency).HasColumnName("item_09_frequency");

            //mult 10
            Property(p => p.Item10.MaxFreeParticipation).HasColumnName("item_10_max_free_participation").HasPrecision(18, 4);
            // Item10 is the last group and no columns follow item_10_, so the table holds exactly
            // ten groups.
            Property(p => p.Item10.MinParticipation).HasColumnName("item_10_min_participation").HasPrecision(18, 4);
            Property(p => p.Item10.MaxParticipation).HasColumnName("item_10_max_participation").HasPrecision(18, 4);
            Property(p => p.Item10.DefaultParticipation).HasColumnName("item_10_default_participation").HasPrecision(18, 4);
            Property(p => p.Item10.FirstPlaceBuyinsCount).HasColumnName("item_10_first_place_buyins");
            Property(p => p.Item10.SecondPlaceBuyinsCount).HasColumnName("item_10_second_place_buyins");
            Property(p => p.Item10.ThirdPlaceBuyinsCount).HasColumnName("item_10_third_place_buyins");
            Property(p => p.Item10.Frequency).HasColumnName("item_10_frequency");

            // Only Id is the key, so the ten groups and the other columns are plain non-key data
            // of the same row.
            HasKey(p => p.Id);

            // Because the link is required, desc_id cannot be null and each setup must point at an
            // existing description, which lists its setups through MultipliersSetups. Cascade
            // behaviour is not set here and is left to the model's conventions.
            HasRequired(p => p.Description)
                .WithMany(x => x.MultipliersSetups)
                .HasForeignKey(x => x.DescId);
        }
    }
}
