/*
 * Maps the Tournament entity onto the tournament table for Entity Framework 6. It takes effect
 * once an instance is added to the model builder's configurations. The constructor pairs
 * properties with snake_case columns, including those reached through Buyin, Summary and the two
 * calc summaries nested in Summary. It also marks which columns may hold null, which decimals keep
 * twelve fractional digits and which column is the concurrency row version, and it ties each
 * tournament to one ScreenName.
 */
using System;
using System.Data.Entity.ModelConfiguration;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace DaldaFen.AldaRex.CRM.Domain
{
    /// <summary>
    /// Tournament entity configuration
    /// </summary>
    internal class TournamentConfiguration : EntityTypeConfiguration<Tournament>
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public TournamentConfiguration()
        {
            // Defines Table
            ToTable("tournament");

            // Defines Members
            Property(p => p.Id).HasColumnName("id");
            // ScreenNameId is the foreign key of the HasRequired link at the end of the
            // constructor, so a tournament can only be saved with the id of an existing screen
            // name row.
            Property(p => p.ScreenNameId).HasColumnName("sn_id");
            Property(p => p.Number).HasColumnName("number");
            // IsOptional makes the column nullable; where it is absent, nullability follows the
            // property's CLR type, so a non-nullable value type stays NOT NULL.
            Property(p => p.SessionCode).HasColumnName("session_code").IsOptional();
            Property(p => p.DateTimeCreate).HasColumnName("date_create").IsOptional();
            Property(p => p.DateTimeUpdate).HasColumnName("date_update").IsOptional();
            Property(p => p.CreationSource).HasColumnName("creation_source").IsOptional();
            Property(p => p.HyperEvUpdateCounter).HasColumnName("hyper_ev_update_counter").IsOptional();
            Property(p => p.MoneyNetWonUpdateCounter).HasColumnName("net_won_update_counter").IsOptional();
            Property(p => p.DateTimeRegister).HasColumnName("register_date").IsOptional();
            Property(p => p.DateTimeComplete).HasColumnName("complete_date").IsOptional();
            Property(p => p.DateTimeUnRegister).HasColumnName("unregister_date").IsOptional();
            Property(p => p.TableSize).HasColumnName("table_size");
            Property(p => p.PokerGame).HasColumnName("poker_game");
            Property(p => p.PokerLimit).HasColumnName("poker_limit");
            Property(p => p.Type).HasColumnName("tournament_type");
            Property(p => p.Speed).HasColumnName("tournament_speed");
            Property(p => p.Flags).HasColumnName("tournament_flags");
            Property(p => p.StartingStackSize).HasColumnName("stack_size");
            // Paths through Buyin, and further down Summary, configure members of complex types.
            // Their values live in columns of this same tournament row rather than a separate
            // table, so EF cannot save a tournament whose Buyin or Summary is null.
            Property(p => p.Buyin.RakeValue).HasColumnName("buyin_rake_value");
            Property(p => p.Buyin.PrizePoolValue).HasColumnName("buyin_prize_pool_value");
            Property(p => p.Buyin.Currency).HasColumnName("buyin_currency");

            // HasPrecision(18, 12) allows 18 digits with 12 after the point, leaving six before
            // it: magnitudes of 1,000,000 or more do not fit, while 0.000000000001 is the finest
            // step stored. Without it, EF6's default decimal mapping of (18, 2) would keep only
            // two places.
            Property(p => p.Summary.ChipEvWon).HasColumnName("summary_chip_ev").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.MoneyNetWon).HasColumnName("summary_money_won").HasPrecision(18, 12);
            Property(p => p.Summary.MoneyNetWonCustom).HasColumnName("summary_money_won_custom").HasPrecision(18, 12);
            Property(p => p.Summary.HyperEvWon).HasColumnName("summary_hyper_ev_won").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.HyperEvWonWithTopJack).HasColumnName("summary_hyper_ev_won_tj").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.HyperEvWonCustom).HasColumnName("summary_hyper_ev_won_custom").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.ChipNetWonShowdown).HasColumnName("summary_chip_net_showdown").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.ChipNetWonNoShowdown).HasColumnName("summary_chip_net_no_showdown").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.WinamaxJackpotNetWon).HasColumnName("summary_wx_jackpot_net_won").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.WinamaxJackpotEvWon).HasColumnName("summary_wx_jackpot_ev_won").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.Hands).HasColumnName("summary_hands");
            Property(p => p.Summary.Buyins).HasColumnName("summary_buyins");
            Property(p => p.Summary.HHCalcVerification).HasColumnName("summary_hh_calc_verification");

            // AllCalcSummary and ReliableCalcSummary share the same five members and both land in
            // this one table, so only the all_ and rel_ prefixes keep their column names distinct;
            // a new member needs a distinct name in each group.
            Property(p => p.Summary.AllCalcSummary.PoolEV).HasColumnName("summary_all_pool_ev").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.AllCalcSummary.PoolNW).HasColumnName("summary_all_pool_nw").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.AllCalcSummary.HyperEV).HasColumnName("summary_all_hyper_ev").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.AllCalcSummary.NetWon).HasColumnName("summary_all_net_won").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.AllCalcSummary.EvChips).HasColumnName("summary_all_ev_chips").HasPrecision(18, 12).IsOptional();

            Property(p => p.Summary.ReliableCalcSummary.PoolEV).HasColumnName("summary_rel_pool_ev").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.ReliableCalcSummary.PoolNW).HasColumnName("summary_rel_pool_nw").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.ReliableCalcSummary.HyperEV).HasColumnName("summary_rel_hyper_ev").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.ReliableCalcSummary.NetWon).HasColumnName("summary_rel_net_won").HasPrecision(18, 12).IsOptional();
            Property(p => p.Summary.ReliableCalcSummary.EvChips).HasColumnName("summary_rel_ev_chips").HasPrecision(18, 12).IsOptional();

            // IsRowVersion makes row_version database-generated and a concurrency token. EF adds
            // the loaded value to the WHERE clause of updates and deletes, so if another writer
            // changed the row first, nothing matches and SaveChanges throws
            // DbUpdateConcurrencyException instead of overwriting.
            Property(p => p.RowVersion).HasColumnName("row_version").IsRowVersion();

            Property(p => p.AuditHistoryVerification).HasColumnName("audit_history_ver");
            Property(p => p.HandHistoryVerification).HasColumnName("hand_history_ver");
            Property(p => p.IsRefunded).HasColumnName("is_refunded");
            Property(p => p.IsReliable).HasColumnName("is_reliable").IsOptional();
            Property(p => p.IsComplete).HasColumnName("is_complete").IsOptional();
            Property(p => p.Multiplier).HasColumnName("multiplier").IsOptional();
            Property(p => p.MultiplierError).HasColumnName("multiplier_error").IsOptional();
            Property(p => p.LastHandNumber).HasColumnName("last_hand_number").IsOptional();
            Property(p => p.Hacked).HasColumnName("hacked").IsOptional();
            Property(p => p.HackData).HasColumnName("hack_data");
            // AlgorithmMode belongs to Summary, so although it sits among the top-level flags, it
            // is stored in the algorithm column of this row like the other Summary members.
            Property(p => p.Summary.AlgorithmMode).HasColumnName("algorithm").IsOptional();
            // The SQL uses only the column string given here, not the property's spelling, so
            // changing the string without changing the database breaks reads and writes of this
            // flag.
            Property(p => p.DontUpdateWinanaxMoneyNetWon).HasColumnName("dont_update_winamax_money_net_won");
            Property(p => p.UpdatesCount).HasColumnName("updates_count");
            Property(p => p.UserEditLogs).HasColumnName("user_edit_logs").IsOptional();
            Property(p => p.NotInPool).HasColumnName("not_in_pool").IsOptional();

            Property(p => p.IPokerSplit).HasColumnName("ipoker_split").IsOptional();
            Property(p => p.ClientVersion).HasColumnName("client_version").IsOptional();

            // HasMaxLength(128) sizes the column, and with EF's default validation SaveChanges
            // rejects a longer GameName; null is allowed.
            Property(p => p.GameName).HasColumnName("game_name").HasMaxLength(128).IsOptional();

            Property(p => p.PoolFormula).HasColumnName("pool_formula").IsOptional();
            Property(p => p.IsCalcError).HasColumnName("is_calc_error").IsOptional();

            // Defines Primary Key
            HasKey(p => p.Id);

            // Defines One-To-Many Associations
            HasRequired(p => p.ScreenName).WithMany(p => p.Tournaments).HasForeignKey(p => p.ScreenNameId);
        }

        #endregion
    }
}
