/*
 * Maps TournamentDescription onto tournament_desc for Entity Framework 6 and links descriptions
 * with poker contracts many-to-many through the poker_contract_mm_tourn_desc join table. The
 * constructor sets column names, string sizes, a required Name, decimal precision for the starting
 * stack and a row version for optimistic concurrency.
 */
using System;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.Migrations;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// TournamentDescription entity configuration
    /// </summary>
    internal class TournamentDescriptionConfiguration : EntityTypeConfiguration<TournamentDescription>
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TournamentDescriptionConfiguration()
        {
            // Defines Table
            ToTable("tournament_desc");

            // Defines Members
            Property(p => p.Id).HasColumnName("id");
            Property(p => p.IsActive).HasColumnName("is_active");
            // Name is NOT NULL and at most 512 characters; with EF's default validation, a null or
            // longer name makes SaveChanges throw before any SQL is sent.
            Property(p => p.Name).HasColumnName("name").HasMaxLength(512).IsRequired();
            Property(p => p.TableSize).HasColumnName("table_size");
            // Precision (18, 12) keeps twelve fractional digits and six integer ones, so a
            // starting stack of 1,000,000 or more does not fit.
            Property(p => p.StartingStackSize).HasColumnName("starting_stack_size").HasPrecision(18, 12);
            Property(p => p.PokerRoom).HasColumnName("poker_room");
            Property(p => p.Reservation).HasColumnName("reservation");
            Property(p => p.PokerGame).HasColumnName("poker_game");
            Property(p => p.PokerLimit).HasColumnName("poker_limit");
            Property(p => p.Type).HasColumnName("tourn_type");
            Property(p => p.Speed).HasColumnName("tourn_speed");
            Property(p => p.Flags).HasColumnName("poker_flags");
            Property(p => p.BuyinTotalValue).HasColumnName("buyin_total_value");
            Property(p => p.BuyinCurrency).HasColumnName("buyin_currency");
            Property(p => p.Tags).HasColumnName("gg_buyin_tag").HasMaxLength(64).IsOptional();
            // Updates carry the loaded row version, so a concurrent change to the row makes
            // SaveChanges fail with a concurrency exception.
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();
            
            // Defines Primary Key
            HasKey(p => p.Id);

            // Defines Many-To-Many Associations
            HasMany(p => p.PokerContracts).WithMany(p => p.TournamentDescriptions).Map(cfg =>
            {
                // The left key belongs to the entity configured here, so desc_id holds a
                // TournamentDescription id and contract_id holds a PokerContract id; swapping them
                // would read existing join rows the wrong way round.
                cfg.MapLeftKey("desc_id");
                cfg.MapRightKey("contract_id");
                cfg.ToTable("poker_contract_mm_tourn_desc");
            });
        }

        #endregion
    }
}
