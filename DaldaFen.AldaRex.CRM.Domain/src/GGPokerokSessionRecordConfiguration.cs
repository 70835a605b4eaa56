/*
 * Maps the GGPokerokSessionRecord entity onto the gg_session_record table for Entity Framework 6.
 * It gives each property a snake_case column name, caps the length of the string columns, sets Id
 * as the key and links every record to one screen name through sn_id. All the work happens in the
 * constructor, which only records settings on the configuration. Entity Framework reads those
 * settings when it builds the model, so the order of the calls inside does not change the result.
 * Properties with underscore-separated prefixes stay as plain columns of this one table rather
 * than a separate table.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity;
    using System.Data.Entity.ModelConfiguration;
    using System.ComponentModel.DataAnnotations.Schema;

    /// <summary>
    /// Internal, so only code inside this assembly can create it and register it with a model
    /// builder.
    /// </summary>
    internal class GGPokerokSessionRecordConfiguration: EntityTypeConfiguration<GGPokerokSessionRecord>
    {
        public GGPokerokSessionRecordConfiguration()
        {
            this.ToTable("gg_session_record");
            this.Property(p => p.Id).HasColumnName("id");
            this.Property(p => p.ScreenNameId).HasColumnName("sn_id");
            // HasMaxLength caps these strings. Under EF6's default save validation, a 33-character
            // SessionId is rejected on SaveChanges, and the cap also sizes the column when Entity
            // Framework generates the schema.
            this.Property(p => p.SessionId).HasColumnName("session_id").HasMaxLength(32);
            // Property and column names differ here: TourneyId is stored in table_or_tourney_id,
            // so hand-written SQL must use the column name while LINQ queries use the property
            // name.
            this.Property(p => p.TourneyId).HasColumnName("table_or_tourney_id").HasMaxLength(64);
            this.Property(p => p.Currency).HasColumnName("currency").HasMaxLength(16);
            this.Property(p => p.FromTime).HasColumnName("from_time");
            this.Property(p => p.ToTime).HasColumnName("to_time");
            this.Property(p => p.SmallBlind).HasColumnName("small_blind");
            this.Property(p => p.BigBlind).HasColumnName("big_blind");
            this.Property(p => p.ThirdBlind).HasColumnName("third_blind");
            this.Property(p => p.ButtonBlind).HasColumnName("button_blind");
            this.Property(p => p.MandatoryStraddle).HasColumnName("mandatory_straddle");
            this.Property(p => p.Ante).HasColumnName("ante");

            // The three table-name columns share the same 256-character cap, so a name that fits
            // one column fits the others.
            this.Property(p => p.TableName).HasColumnName("table_name").HasMaxLength(256);
            this.Property(p => p.TableSequence).HasColumnName("table_sequence").HasMaxLength(256);
            this.Property(p => p.TableNameOriginal).HasColumnName("table_name_original").HasMaxLength(256);

            this.Property(p => p.HandCount).HasColumnName("hand_count");
            this.Property(p => p.Duration).HasColumnName("duration");
            this.Property(p => p.Winloss).HasColumnName("winloss");

            this.Property(p => p.IsPrivate).HasColumnName("is_private");
            this.Property(p => p.SpinAndGoldMultiplier).HasColumnName("spin_and_gold_multiplier");
            this.Property(p => p.StartingChips).HasColumnName("starting_chips");
            this.Property(p => p.Game).HasColumnName("game").HasMaxLength(256);
            this.Property(p => p.IsBounty).HasColumnName("is_bounty");
            this.Property(p => p.IsRunning).HasColumnName("is_running");
            this.Property(p => p.Rank).HasColumnName("rank");
            this.Property(p => p.RegisteredPlayers).HasColumnName("registered_players");
            // The column is spelled tournay_brand, unlike the tourney_ prefix of its neighbours,
            // so raw SQL or a view must use this exact spelling to reach TourneyBrand.
            this.Property(p => p.TourneyBrand).HasColumnName("tournay_brand").HasMaxLength(256);
            this.Property(p => p.TourneyName).HasColumnName("tourney_name").HasMaxLength(256);
            this.Property(p => p.TourneyEntry).HasColumnName("tourney_entry").HasMaxLength(256);
            this.Property(p => p.IsFlipAndGo).HasColumnName("is_flip_and_go");
            this.Property(p => p.Guaranteed).HasColumnName("guaranteed");
            // The TourneyBuyIn_ properties are one group flattened into prefixed columns. Only the
            // type string is length-capped (64); the other members keep whatever column type their
            // CLR types map to.
            this.Property(p => p.TourneyBuyIn_Type).HasColumnName("tourney_buy_in_type").HasMaxLength(64);
            this.Property(p => p.TourneyBuyIn_BuyIn).HasColumnName("tourney_buy_in_amount");
            this.Property(p => p.TourneyBuyIn_Bounty).HasColumnName("tourney_buy_in_bounty");
            this.Property(p => p.TourneyBuyIn_BountyJackpotFee).HasColumnName("tourney_buy_in_bounty_jackpot_fee");
            this.Property(p => p.TourneyBuyInSortValue).HasColumnName("tourney_buy_in_sort_value");

            // The total-prize group follows the same pattern: type (64) and currency (16) are
            // capped, while the amount, item and additional prize members and the sort value are
            // not.
            this.Property(p => p.TourneyTotalPrize_Type).HasColumnName("tourney_total_prize_type").HasMaxLength(64);
            this.Property(p => p.TourneyTotalPrize_Currency).HasColumnName("tourney_total_prize_currency").HasMaxLength(16);
            this.Property(p => p.TourneyTotalPrize_Prize).HasColumnName("tourney_total_prize_amount");
            this.Property(p => p.TourneyTotalPrize_ItemPrize).HasColumnName("tourney_total_prize_item_prize");
            this.Property(p => p.TourneyTotalPrize_ItemCount).HasColumnName("tourney_total_prize_item_count");
            this.Property(p => p.TourneyTotalPrize_ItemRemainPrize).HasColumnName("tourney_total_prize_item_remain_prize");
            this.Property(p => p.TourneyTotalPrize_AdditionalPrize).HasColumnName("tourney_total_prize_additional_prize");
            this.Property(p => p.TourneyTotalPrizeSortValue).HasColumnName("tourney_total_prize_sort_value");

            this.Property(p => p.TourneyPrizeSortValue).HasColumnName("tourney_prize_sort_value");

            // The summary and extracted prize groups have the same four parts, with the same caps:
            // kind 32, type 32, amount uncapped, currency 16. A value that is valid for one group
            // is therefore valid for the other.
            this.Property(p => p.TourneyPrizeSummary_Kind).HasColumnName("tourney_prize_summary_kind").HasMaxLength(32);
            this.Property(p => p.TourneyPrizeSummary_Type).HasColumnName("tourney_prize_summary_type").HasMaxLength(32);
            this.Property(p => p.TourneyPrizeSummary_Amount).HasColumnName("tourney_prize_summary_amount");
            this.Property(p => p.TourneyPrizeSummary_Currency).HasColumnName("tourney_prize_summary_currency").HasMaxLength(16);
            this.Property(p => p.TourneyPrizeExtracted_Kind).HasColumnName("tourney_prize_extracted_kind").HasMaxLength(32);
            this.Property(p => p.TourneyPrizeExtracted_Type).HasColumnName("tourney_prize_extracted_type").HasMaxLength(32);
            this.Property(p => p.TourneyPrizeExtracted_Amount).HasColumnName("tourney_prize_extracted_amount");
            this.Property(p => p.TourneyPrizeExtracted_Currency).HasColumnName("tourney_prize_extracted_currency").HasMaxLength(16);

            this.Property(p => p.KillPlayerCount).HasColumnName("kill_player_count");
            this.Property(p => p.ClientTourneyId).HasColumnName("client_tourney_id").HasMaxLength(64);
            this.Property(p => p.Rating).HasColumnName("rating");
            this.Property(p => p.RatingChange).HasColumnName("rating_change");
            this.Property(p => p.ExchangeRateInfo_Common).HasColumnName("exchange_rate_info_common");

            // Id is the primary key that Entity Framework uses to track, update and delete each
            // row.
            this.HasKey(p => p.Id);

            // Each record requires a screen name. sn_id holds that screen name's key, and
            // GGPokerokSessionRecords is the reverse collection on the screen name. Setting
            // ScreenNameId alone is enough to link a new record without loading the screen name.
            this.HasRequired(p => p.ScreenName).WithMany(p => p.GGPokerokSessionRecords).HasForeignKey(p => p.ScreenNameId);
        }
    }
}
