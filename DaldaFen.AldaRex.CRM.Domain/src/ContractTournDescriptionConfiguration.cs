/*
 * Maps the ContractTournDescription entity onto the contract_tourn_desc table for Entity Framework
 * 6 code-first, naming a column for every scalar property, including properties reached through
 * nested objects. The constructor only records settings, which take effect once the configuration
 * is added to a model builder and EF builds the model; from then on, queries, inserts and updates
 * use these column names. PoolContractDetails and ClosedPoolContractDetails are mapped member by
 * member into two parallel column sets in the same row, and each has an all-games and a
 * reliable-games result group. The end of the constructor sets the primary key, an optimistic
 * concurrency token and three foreign-key relationships with their delete behavior.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
  /// <summary>
  /// Deriving from EntityTypeConfiguration binds every lambda below to ContractTournDescription, so
  /// each path must be a chain of properties on that type. Because the class is internal, only code
  /// in this assembly can construct it and add it to a model builder.
  /// </summary>
  internal class ContractTournDescriptionConfiguration : EntityTypeConfiguration<ContractTournDescription>
  {
    /// <summary>
    /// All mapping happens in the constructor, so every instance carries the full set. A property
    /// with no call here is still mapped by EF convention, and a nested member would then get a
    /// default name that joins the parent and child names with an underscore.
    /// </summary>
    public ContractTournDescriptionConfiguration()
		{
      // Overrides EF's convention-derived table name. Every column named below lives in this one
      // table, including the members of the nested detail objects, because EF6 stores complex-type
      // members inline in the owning row.
      ToTable("contract_tourn_desc");

      // This is the key column. HasKey at the end of the constructor makes it the primary key.
      Property(p => p.Id)
        .HasColumnName("id");

      // This column has no IsOptional, which matches the required Contract relationship configured
      // at the end. It is the foreign key tying each row to exactly one contract.
      Property(p => p.ContractId)
        .HasColumnName("contract_id");

      // The column is nullable. It has to stay optional because the ScreenName relationship at the
      // end is HasOptional and uses it as its foreign key, so a row with null here has no screen
      // name.
      Property(p => p.ScreenNameId)
        .HasColumnName("screen_name_id")
        .IsOptional();

      // This is the foreign key for the required Description relationship. The column is named
      // tourn_desc_id, not after the property, so raw SQL against this table must use that name.
      Property(p => p.DescriptionId)
        .HasColumnName("tourn_desc_id");

      Property(p => p.CreationDate)
        .HasColumnName("create_date");

      // Unlike CreationDate, BeginDate and EndDate map to nullable columns, so a row can be stored
      // without either date, and code that reads them must handle a missing value.
      Property(p => p.BeginDate)
        .HasColumnName("begin_date")
        .IsOptional();

      Property(p => p.EndDate)
        .HasColumnName("end_date")
        .IsOptional();

      // FirstTournId and LastTournId are plain nullable columns. No relationship is declared for
      // them here, so EF neither joins on them nor checks that they refer to an existing row.
      Property(p => p.FirstTournId)
        .HasColumnName("first_tourn_id")
        .IsOptional();

      Property(p => p.LastTournId)
        .HasColumnName("last_tourn_id")
        .IsOptional();

      Property(p => p.Autoprolongate)
        .HasColumnName("autoprolongate");

      // Because this column is nullable, null and 0 stay distinct stored values.
      Property(p => p.CalcErrorCount)
        .HasColumnName("calc_error_count")
        .IsOptional();


      // From here on, PoolContractDetails is mapped member by member. EF6 treats it as a complex
      // type whose members are columns of this same row, not a separate table, and the explicit
      // names replace the default PoolContractDetails_IsLocked style.
      Property(p => p.PoolContractDetails.IsLocked)
        .HasColumnName("pool_is_locked");

      Property(p => p.PoolContractDetails.IsManual)
        .HasColumnName("is_manual");

      // IsEvChipsCorrect and IsNetWonCorrect are nullable, so each can hold an unset state besides
      // true and false. IsLocked and IsManual above are not optional.
      Property(p => p.PoolContractDetails.IsEvChipsCorrect)
        .HasColumnName("is_ev_chips_correct")
        .IsOptional();

      Property(p => p.PoolContractDetails.IsNetWonCorrect)
        .HasColumnName("is_net_won_correct")
        .IsOptional();

      Property(p => p.PoolContractDetails.RakeShare)
        .HasColumnName("pool_rake_share");

      Property(p => p.PoolContractDetails.EvRaceFeeUsd)
        .HasColumnName("pool_ev_race_fee_usd");

      Property(p => p.PoolContractDetails.AntiCfcFeeUsd)
        .HasColumnName("pool_anticfc_fee_usd");

      Property(p => p.PoolContractDetails.AliasFeeUsd)
        .HasColumnName("pool_alias_fee_usd");

      Property(p => p.PoolContractDetails.PoolFeeUsd)
        .HasColumnName("pool_fee_usd");

      Property(p => p.PoolContractDetails.AddonFeeUsd)
        .HasColumnName("addon_fee_usd");

      // AddonFeeComment, SubscrFeeComment, OverEvFeeComment and OtherFeeComment share a
      // 1024-character limit. With EF validation enabled, a longer string makes SaveChanges fail.
      // No IsRequired is set, so the columns stay nullable, which is the EF default for strings.
      Property(p => p.PoolContractDetails.AddonFeeComment)
        .HasColumnName("addon_fee_comment")
        .HasMaxLength(1024);

      Property(p => p.PoolContractDetails.SubscrFeeUsd)
        .HasColumnName("subscr_fee_usd");

      Property(p => p.PoolContractDetails.SubscrFeeComment)
        .HasColumnName("subscr_fee_comment")
        .HasMaxLength(1024);

      Property(p => p.PoolContractDetails.OverEvFeeUsd)
        .HasColumnName("over_ev_fee_usd");

      Property(p => p.PoolContractDetails.OverEvFeeComment)
        .HasColumnName("over_ev_fee_comment")
        .HasMaxLength(1024);

      Property(p => p.PoolContractDetails.OtherFeeUsd)
        .HasColumnName("other_fee_usd");

      Property(p => p.PoolContractDetails.OtherFeeComment)
        .HasColumnName("other_fee_comment")
        .HasMaxLength(1024);

      Property(p => p.PoolContractDetails.CorrectionUsd)
        .HasColumnName("correction_usd");

      Property(p => p.PoolContractDetails.ReloadFeeUsd)
        .HasColumnName("reload_fee_usd");

      Property(p => p.PoolContractDetails.CustomMultiplierFeeUsd)
        .HasColumnName("pool_custom_mult_fee_usd");

      Property(p => p.PoolContractDetails.PartialMemberFeeUsd)
        .HasColumnName("pool_partial_member_fee_usd");

      // The discount column is nullable, so a missing discount and a discount of 0 remain
      // distinct.
      Property(p => p.PoolContractDetails.PoolDiscountPercentage)
        .HasColumnName("pool_discount_percentage")
        .IsOptional();

      Property(p => p.PoolContractDetails.HasCustomDates)
        .HasColumnName("pool_has_custom_dates");

      Property(p => p.PoolContractDetails.HasCustomMultiplier)
        .HasColumnName("pool_has_custom_mult");

      Property(p => p.PoolContractDetails.OtherContracts)
        .HasColumnName("pool_other_conrtracts");

      Property(p => p.PoolContractDetails.HHVerStatus)
        .HasColumnName("pool_hh_ver");

      Property(p => p.PoolContractDetails.AuditVerStatus)
        .HasColumnName("pool_audit_ver");


      // AllResults is a complex type nested inside PoolContractDetails, and its members become
      // pool_all_ columns. The ReliableResults group below maps the same member list under
      // pool_rel_, and the closed block repeats both. A new result member therefore needs a
      // mapping in all four groups, or it gets a default-named column instead.
      Property(p => p.PoolContractDetails.AllResults.GamesCount)
        .HasColumnName("pool_all_games_count");

      Property(p => p.PoolContractDetails.AllResults.RakeValue)
        .HasColumnName("pool_all_rake");

      Property(p => p.PoolContractDetails.AllResults.RakeBack)
        .HasColumnName("pool_all_rakeback");

      Property(p => p.PoolContractDetails.AllResults.RakeBackCustom)
        .HasColumnName("pool_all_rakeback_custom");

      Property(p => p.PoolContractDetails.AllResults.ChipEvWon)
        .HasColumnName("pool_all_chip_ev_won");

      Property(p => p.PoolContractDetails.AllResults.ChipEVGames)
        .HasColumnName("pool_all_chip_ev_games");

      Property(p => p.PoolContractDetails.AllResults.HyperEvWon)
        .HasColumnName("pool_all_hyper_ev_won");

      Property(p => p.PoolContractDetails.AllResults.HyperEvWonWithTopJack)
        .HasColumnName("pool_all_hyper_ev_won_tj");

      Property(p => p.PoolContractDetails.AllResults.HyperEvWonCustom)
        .HasColumnName("pool_all_hyper_ev_won_custom");

      Property(p => p.PoolContractDetails.AllResults.EvDealHyperEvWonCustom)
        .HasColumnName("pool_all_ev_deal_hyper_ev_won_custom");

      Property(p => p.PoolContractDetails.AllResults.MoneyNetWon)
        .HasColumnName("pool_all_money_net_won");

      Property(p => p.PoolContractDetails.AllResults.MoneyNetWonCustom)
        .HasColumnName("pool_all_money_net_won_custom");

      Property(p => p.PoolContractDetails.AllResults.EvDealMoneyNetWonCustom)
        .HasColumnName("pool_all_ev_deal_money_net_won_custom");

      Property(p => p.PoolContractDetails.AllResults.EvRaceGamesCount)
        .HasColumnName("pool_all_ev_race_games_count");

      Property(p => p.PoolContractDetails.AllResults.EvRacePrizeUsd)
        .HasColumnName("pool_all_ev_race_prize_usd");

      Property(p => p.PoolContractDetails.AllResults.EvWinnings)
        .HasColumnName("pool_all_ev_winnings");

      Property(p => p.PoolContractDetails.AllResults.Buyins)
        .HasColumnName("pool_all_buyins");

      Property(p => p.PoolContractDetails.AllResults.Profit)
        .HasColumnName("pool_all_profit");

      Property(p => p.PoolContractDetails.AllResults.AntiCfcPayment)
        .HasColumnName("pool_all_anticfc_payment");

      Property(p => p.PoolContractDetails.AllResults.StakingFeeUsd)
        .HasColumnName("pool_all_staking_fee_usd");

      Property(p => p.PoolContractDetails.AllResults.StakingFeeMultiplier)
        .HasColumnName("pool_all_staking_fee_mult");

      Property(p => p.PoolContractDetails.AllResults.IsQualified)
        .HasColumnName("pool_all_is_qualified");

      Property(p => p.PoolContractDetails.AllResults.PoolSwingShareUsd)
        .HasColumnName("pool_all_swing_share_usd");

      Property(p => p.PoolContractDetails.AllResults.PoolSwingShareP)
        .HasColumnName("pool_all_swing_share_p");

      // The four jackpot members follow the same pattern, with wx in the column name. The same
      // four names reappear in the reliable group and in both closed groups.
      Property(p => p.PoolContractDetails.AllResults.WinamaxJackpotEvWon)
        .HasColumnName("pool_all_wx_jackpot_ev_won");
        
      Property(p => p.PoolContractDetails.AllResults.WinamaxJackpotNetWon)
        .HasColumnName("pool_all_wx_jackpot_net_won");

      Property(p => p.PoolContractDetails.AllResults.WinamaxJackpotHsPayOff)
        .HasColumnName("pool_all_wx_jackpot_hs_pay_off");

      Property(p => p.PoolContractDetails.AllResults.WinamaxJackpotProfit)
        .HasColumnName("pool_all_wx_jackpot_profit");

      // ReliableResults maps the same members as AllResults, in the same order, with pool_rel_ in
      // place of pool_all_. Keeping both lists complete keeps the two groups column for column
      // alike.
      Property(p => p.PoolContractDetails.ReliableResults.GamesCount)
        .HasColumnName("pool_rel_games_count");

      Property(p => p.PoolContractDetails.ReliableResults.RakeValue)
        .HasColumnName("pool_rel_rake");

      Property(p => p.PoolContractDetails.ReliableResults.RakeBack)
        .HasColumnName("pool_rel_rakeback");

      Property(p => p.PoolContractDetails.ReliableResults.RakeBackCustom)
        .HasColumnName("pool_rel_rakeback_custom");

      Property(p => p.PoolContractDetails.ReliableResults.ChipEvWon)
        .HasColumnName("pool_rel_chip_ev_won");

      Property(p => p.PoolContractDetails.ReliableResults.ChipEVGames)
        .HasColumnName("pool_rel_chip_ev_games");

      Property(p => p.PoolContractDetails.ReliableResults.HyperEvWon)
        .HasColumnName("pool_rel_hyper_ev_won");

      Property(p => p.PoolContractDetails.ReliableResults.HyperEvWonWithTopJack)
        .HasColumnName("pool_rel_hyper_ev_won_tj");

      Property(p => p.PoolContractDetails.ReliableResults.HyperEvWonCustom)
        .HasColumnName("pool_rel_hyper_ev_won_custom");

      Property(p => p.PoolContractDetails.ReliableResults.EvDealHyperEvWonCustom)
        .HasColumnName("pool_rel_ev_deal_hyper_ev_won_custom");

      Property(p => p.PoolContractDetails.ReliableResults.MoneyNetWon)
        .HasColumnName("pool_rel_money_net_won");

      Property(p => p.PoolContractDetails.ReliableResults.MoneyNetWonCustom)
        .HasColumnName("pool_rel_money_net_won_custom");

      Property(p => p.PoolContractDetails.ReliableResults.EvDealMoneyNetWonCustom)
        .HasColumnName("pool_rel_ev_deal_money_net_won_custom");

      Property(p => p.PoolContractDetails.ReliableResults.EvRaceGamesCount)
        .HasColumnName("pool_rel_ev_race_games_count");

      Property(p => p.PoolContractDetails.ReliableResults.EvRacePrizeUsd)
        .HasColumnName("pool_rel_ev_race_prize_usd");

      Property(p => p.PoolContractDetails.ReliableResults.EvWinnings)
        .HasColumnName("pool_rel_ev_winnings");

      Property(p => p.PoolContractDetails.ReliableResults.Buyins)
        .HasColumnName("pool_rel_buyins");

      Property(p => p.PoolContractDetails.ReliableResults.Profit)
        .HasColumnName("pool_rel_profit");

      Property(p => p.PoolContractDetails.ReliableResults.AntiCfcPayment)
        .HasColumnName("pool_rel_anticfc_payment");

      Property(p => p.PoolContractDetails.ReliableResults.StakingFeeUsd)
        .HasColumnName("pool_rel_staking_fee_usd");

      Property(p => p.PoolContractDetails.ReliableResults.StakingFeeMultiplier)
        .HasColumnName("pool_rel_staking_fee_mult");

      Property(p => p.PoolContractDetails.ReliableResults.IsQualified)
        .HasColumnName("pool_rel_is_qualified");

      Property(p => p.PoolContractDetails.ReliableResults.PoolSwingShareUsd)
        .HasColumnName("pool_rel_swing_share_usd");

      Property(p => p.PoolContractDetails.ReliableResults.PoolSwingShareP)
        .HasColumnName("pool_rel_swing_share_p");

      Property(p => p.PoolContractDetails.ReliableResults.WinamaxJackpotEvWon)
        .HasColumnName("pool_rel_wx_jackpot_ev_won");

      Property(p => p.PoolContractDetails.ReliableResults.WinamaxJackpotNetWon)
        .HasColumnName("pool_rel_wx_jackpot_net_won");

      Property(p => p.PoolContractDetails.ReliableResults.WinamaxJackpotHsPayOff)
        .HasColumnName("pool_rel_wx_jackpot_hs_pay_off");

      Property(p => p.PoolContractDetails.ReliableResults.WinamaxJackpotProfit)
        .HasColumnName("pool_rel_wx_jackpot_profit");

      // These counters sit directly on PoolContractDetails, outside the two result groups, so they
      // have one column each rather than an all and a reliable pair.
      Property(p => p.PoolContractDetails.IncompleteGamesCount)
        .HasColumnName("pool_incomplete_games_count");

      Property(p => p.PoolContractDetails.UnreliableGamesCount)
        .HasColumnName("pool_unreliable_games_count");

      // The property and column names differ here. Only this mapping links FakeCoverageCount to
      // pool_no_audit_tourn_desc_games_count, so searching the schema for the property name will
      // not find the column.
      Property(p => p.PoolContractDetails.FakeCoverageCount)
        .HasColumnName("pool_no_audit_tourn_desc_games_count");

      Property(p => p.PoolContractDetails.IPokerSplitYesCount)
        .HasColumnName("pool_ipoker_split_yes_count");

      Property(p => p.PoolContractDetails.IPokerSplitMaybeCount)
        .HasColumnName("pool_ipoker_split_maybe_count");

      // AlgoGamesCount is a further nested complex type with ten fixed slots. Algo01 maps to
      // pool_algorithm_1_games_count and Algo10 to pool_algorithm_10_games_count, so the column
      // numbers have no zero padding while the member names do.
      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo01)
        .HasColumnName("pool_algorithm_1_games_count");

      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo02)
        .HasColumnName("pool_algorithm_2_games_count");

      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo03)
        .HasColumnName("pool_algorithm_3_games_count");

      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo04)
        .HasColumnName("pool_algorithm_4_games_count");

      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo05)
        .HasColumnName("pool_algorithm_5_games_count");

      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo06)
        .HasColumnName("pool_algorithm_6_games_count");

      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo07)
        .HasColumnName("pool_algorithm_7_games_count");

      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo08)
        .HasColumnName("pool_algorithm_8_games_count");

      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo09)
        .HasColumnName("pool_algorithm_9_games_count");

      Property(p => p.PoolContractDetails.AlgoGamesCount.Algo10)
        .HasColumnName("pool_algorithm_10_games_count");


      // AuditCoverage is a string capped at 64 characters. Longer values fail EF validation on
      // save, and the column stays nullable because nothing marks it required.
      Property(p => p.PoolContractDetails.AuditCoverage)
        .HasColumnName("pool_audit_coverage")
        .HasMaxLength(64);

      // The column name drops "Day" from the property name. The mapping, not the property name,
      // decides which column is read.
      Property(p => p.PoolContractDetails.NotCoverageDayCount)
        .HasColumnName("pool_not_coverage_count");

      Property(p => p.PoolContractDetails.NoChipEVGamesCount)
        .HasColumnName("pool_no_chipev_count");

      Property(p => p.PoolContractDetails.HHClientCount)
        .HasColumnName("pool_hh_client_count");

      Property(p => p.PoolContractDetails.AuditNoneCount)
        .HasColumnName("pool_audit_none_count");

      // LastChanges has no pool_ prefix in its column name, and its closed counterpart is
      // closed_last_changes. Both are limited to 255 characters.
      Property(p => p.PoolContractDetails.LastChanges)
        .HasColumnName("last_changes")
        .HasMaxLength(255);


      // ClosedPoolContractDetails mirrors the pool block member for member into a second set of
      // columns, so one row holds both detail objects side by side. The prefixes are not uniform,
      // with closed_pool_ on some columns and closed_ on others, so each name must match the
      // schema and cannot be derived from the pool name.
      Property(p => p.ClosedPoolContractDetails.IsLocked)
        .HasColumnName("closed_pool_is_locked");

      Property(p => p.ClosedPoolContractDetails.IsManual)
        .HasColumnName("closed_is_manual");

      // These two flags are nullable here as well, exactly like their counterparts in the pool
      // block.
      Property(p => p.ClosedPoolContractDetails.IsEvChipsCorrect)
        .HasColumnName("closed_is_ev_chips_correct")
        .IsOptional();

      Property(p => p.ClosedPoolContractDetails.IsNetWonCorrect)
        .HasColumnName("closed_is_net_won_correct")
        .IsOptional();

      Property(p => p.ClosedPoolContractDetails.RakeShare)
        .HasColumnName("closed_pool_rake_share");

      Property(p => p.ClosedPoolContractDetails.EvRaceFeeUsd)
        .HasColumnName("closed_pool_ev_race_fee_usd");

      Property(p => p.ClosedPoolContractDetails.AntiCfcFeeUsd)
        .HasColumnName("closed_pool_anticfc_fee_usd");

      Property(p => p.ClosedPoolContractDetails.AliasFeeUsd)
        .HasColumnName("closed_pool_alias_fee_usd");

      Property(p => p.ClosedPoolContractDetails.PoolFeeUsd)
        .HasColumnName("closed_pool_fee_usd");

      Property(p => p.ClosedPoolContractDetails.AddonFeeUsd)
        .HasColumnName("closed_addon_fee_usd");

      // The same 1024-character limit as the pool block applies to all four closed comment
      // columns.
      Property(p => p.ClosedPoolContractDetails.AddonFeeComment)
        .HasColumnName("closed_addon_fee_comment")
        .HasMaxLength(1024);

      Property(p => p.ClosedPoolContractDetails.SubscrFeeUsd)
        .HasColumnName("closed_subscr_fee_usd");

      Property(p => p.ClosedPoolContractDetails.SubscrFeeComment)
        .HasColumnName("closed_subscr_fee_comment")
        .HasMaxLength(1024);

      Property(p => p.ClosedPoolContractDetails.OverEvFeeUsd)
        .HasColumnName("closed_over_ev_fee_usd");

      Property(p => p.ClosedPoolContractDetails.OverEvFeeComment)
        .HasColumnName("closed_over_ev_fee_comment")
        .HasMaxLength(1024);

      Property(p => p.ClosedPoolContractDetails.OtherFeeUsd)
        .HasColumnName("closed_other_fee_usd");

      Property(p => p.ClosedPoolContractDetails.OtherFeeComment)
        .HasColumnName("closed_other_fee_comment")
        .HasMaxLength(1024);

      Property(p => p.ClosedPoolContractDetails.CorrectionUsd)
        .HasColumnName("closed_correction_usd");

      Property(p => p.ClosedPoolContractDetails.ReloadFeeUsd)
        .HasColumnName("closed_reload_fee_usd");

      Property(p => p.ClosedPoolContractDetails.CustomMultiplierFeeUsd)
        .HasColumnName("closed_pool_custom_mult_fee_usd");

      Property(p => p.ClosedPoolContractDetails.PartialMemberFeeUsd)
        .HasColumnName("closed_pool_partial_member_fee_usd");

      // This column is nullable, just like pool_discount_percentage.
      Property(p => p.ClosedPoolContractDetails.PoolDiscountPercentage)
        .HasColumnName("closed_pool_discount_percentage")
        .IsOptional();

      Property(p => p.ClosedPoolContractDetails.HasCustomDates)
        .HasColumnName("closed_pool_has_custom_dates");

      Property(p => p.ClosedPoolContractDetails.HasCustomMultiplier)
        .HasColumnName("closed_pool_has_custom_mult");

      Property(p => p.ClosedPoolContractDetails.OtherContracts)
        .HasColumnName("closed_pool_other_conrtracts");

      Property(p => p.ClosedPoolContractDetails.HHVerStatus)
        .HasColumnName("closed_pool_hh_ver");

      Property(p => p.ClosedPoolContractDetails.AuditVerStatus)
        .HasColumnName("closed_pool_audit_ver");


      // These are the closed copies of the AllResults mappings, each column prefixed
      // closed_pool_all_. A member added to the result group needs a line here too.
      Property(p => p.ClosedPoolContractDetails.AllResults.GamesCount)
        .HasColumnName("closed_pool_all_games_count");

      Property(p => p.ClosedPoolContractDetails.AllResults.RakeValue)
        .HasColumnName("closed_pool_all_rake");

      Property(p => p.ClosedPoolContractDetails.AllResults.RakeBack)
        .HasColumnName("closed_pool_all_rakeback");

      Property(p => p.ClosedPoolContractDetails.AllResults.RakeBackCustom)
        .HasColumnName("closed_pool_all_rakeback_custom");

      Property(p => p.ClosedPoolContractDetails.AllResults.ChipEvWon)
        .HasColumnName("closed_pool_all_chip_ev_won");

      Property(p => p.ClosedPoolContractDetails.AllResults.ChipEVGames)
        .HasColumnName("closed_pool_all_chip_ev_games");

      Property(p => p.ClosedPoolContractDetails.AllResults.HyperEvWon)
        .HasColumnName("closed_pool_all_hyper_ev_won");

      Property(p => p.ClosedPoolContractDetails.AllResults.HyperEvWonWithTopJack)
        .HasColumnName("closed_pool_all_hyper_ev_won_tj");

      Property(p => p.ClosedPoolContractDetails.AllResults.HyperEvWonCustom)
        .HasColumnName("closed_pool_all_hyper_ev_won_custom");

      Property(p => p.ClosedPoolContractDetails.AllResults.EvDealHyperEvWonCustom)
        .HasColumnName("closed_pool_all_ev_deal_hyper_ev_won_custom");

      Property(p => p.ClosedPoolContractDetails.AllResults.MoneyNetWon)
        .HasColumnName("closed_pool_all_money_net_won");

      Property(p => p.ClosedPoolContractDetails.AllResults.MoneyNetWonCustom)
        .HasColumnName("closed_pool_all_money_net_won_custom");

      Property(p => p.ClosedPoolContractDetails.AllResults.EvDealMoneyNetWonCustom)
        .HasColumnName("closed_pool_all_ev_deal_money_net_won_custom");

      Property(p => p.ClosedPoolContractDetails.AllResults.EvRaceGamesCount)
        .HasColumnName("closed_pool_all_ev_race_games_count");

      Property(p => p.ClosedPoolContractDetails.AllResults.EvRacePrizeUsd)
        .HasColumnName("closed_pool_all_ev_race_prize_usd");

      Property(p => p.ClosedPoolContractDetails.AllResults.EvWinnings)
        .HasColumnName("closed_pool_all_ev_winnings");

      Property(p => p.ClosedPoolContractDetails.AllResults.Buyins)
        .HasColumnName("closed_pool_all_buyins");

      Property(p => p.ClosedPoolContractDetails.AllResults.Profit)
        .HasColumnName("closed_pool_all_profit");

      Property(p => p.ClosedPoolContractDetails.AllResults.AntiCfcPayment)
        .HasColumnName("closed_pool_all_anticfc_payment");

      Property(p => p.ClosedPoolContractDetails.AllResults.StakingFeeUsd)
        .HasColumnName("closed_pool_all_staking_fee_usd");

      Property(p => p.ClosedPoolContractDetails.AllResults.StakingFeeMultiplier)
        .HasColumnName("closed_pool_all_staking_fee_mult");

      Property(p => p.ClosedPoolContractDetails.AllResults.IsQualified)
        .HasColumnName("closed_pool_all_is_qualified");

      Property(p => p.ClosedPoolContractDetails.AllResults.PoolSwingShareUsd)
        .HasColumnName("closed_pool_all_swing_share_usd");

      Property(p => p.ClosedPoolContractDetails.AllResults.PoolSwingShareP)
        .HasColumnName("closed_pool_all_swing_share_p");

      Property(p => p.ClosedPoolContractDetails.AllResults.WinamaxJackpotEvWon)
        .HasColumnName("closed_pool_all_wx_jackpot_ev_won");
        
      Property(p => p.ClosedPoolContractDetails.AllResults.WinamaxJackpotNetWon)
        .HasColumnName("closed_pool_all_wx_jackpot_net_won");

      Property(p => p.ClosedPoolContractDetails.AllResults.WinamaxJackpotHsPayOff)
        .HasColumnName("closed_pool_all_wx_jackpot_hs_pay_off");

      Property(p => p.ClosedPoolContractDetails.AllResults.WinamaxJackpotProfit)
        .HasColumnName("closed_pool_all_wx_jackpot_profit");

      // These are the closed copies of the ReliableResults mappings, prefixed closed_pool_rel_ and
      // in the same order as the other three groups.
      Property(p => p.ClosedPoolContractDetails.ReliableResults.GamesCount)
        .HasColumnName("closed_pool_rel_games_count");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.RakeValue)
        .HasColumnName("closed_pool_rel_rake");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.RakeBack)
        .HasColumnName("closed_pool_rel_rakeback");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.RakeBackCustom)
        .HasColumnName("closed_pool_rel_rakeback_custom");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.ChipEvWon)
        .HasColumnName("closed_pool_rel_chip_ev_won");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.ChipEVGames)
        .HasColumnName("closed_pool_rel_chip_ev_games");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.HyperEvWon)
        .HasColumnName("closed_pool_rel_hyper_ev_won");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.HyperEvWonWithTopJack)
        .HasColumnName("closed_pool_rel_hyper_ev_won_tj");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.HyperEvWonCustom)
        .HasColumnName("closed_pool_rel_hyper_ev_won_custom");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.EvDealHyperEvWonCustom)
        .HasColumnName("closed_pool_rel_ev_deal_hyper_ev_won_custom");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.MoneyNetWon)
        .HasColumnName("closed_pool_rel_money_net_won");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.MoneyNetWonCustom)
        .HasColumnName("closed_pool_rel_money_net_won_custom");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.EvDealMoneyNetWonCustom)
        .HasColumnName("closed_pool_rel_ev_deal_money_net_won_custom");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.EvRaceGamesCount)
        .HasColumnName("closed_pool_rel_ev_race_games_count");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.EvRacePrizeUsd)
        .HasColumnName("closed_pool_rel_ev_race_prize_usd");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.EvWinnings)
        .HasColumnName("closed_pool_rel_ev_winnings");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.Buyins)
        .HasColumnName("closed_pool_rel_buyins");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.Profit)
        .HasColumnName("closed_pool_rel_profit");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.AntiCfcPayment)
        .HasColumnName("closed_pool_rel_anticfc_payment");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.StakingFeeUsd)
        .HasColumnName("closed_pool_rel_staking_fee_usd");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.StakingFeeMultiplier)
        .HasColumnName("closed_pool_rel_staking_fee_mult");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.IsQualified)
        .HasColumnName("closed_pool_rel_is_qualified");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.PoolSwingShareUsd)
        .HasColumnName("closed_pool_rel_swing_share_usd");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.PoolSwingShareP)
        .HasColumnName("closed_pool_rel_swing_share_p");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.WinamaxJackpotEvWon)
        .HasColumnName("closed_pool_rel_wx_jackpot_ev_won");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.WinamaxJackpotNetWon)
        .HasColumnName("closed_pool_rel_wx_jackpot_net_won");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.WinamaxJackpotHsPayOff)
        .HasColumnName("closed_pool_rel_wx_jackpot_hs_pay_off");

      Property(p => p.ClosedPoolContractDetails.ReliableResults.WinamaxJackpotProfit)
        .HasColumnName("closed_pool_rel_wx_jackpot_profit");

      // The first two counters use the closed_ prefix, while the rest of this run uses
      // closed_pool_, matching the schema as it stands.
      Property(p => p.ClosedPoolContractDetails.IncompleteGamesCount)
        .HasColumnName("closed_incomplete_games_count");

      Property(p => p.ClosedPoolContractDetails.UnreliableGamesCount)
        .HasColumnName("closed_unreliable_games_count");

      // The property and column names differ here, just as on the pool side.
      Property(p => p.ClosedPoolContractDetails.FakeCoverageCount)
        .HasColumnName("closed_pool_no_audit_tourn_desc_games_count");

      Property(p => p.ClosedPoolContractDetails.IPokerSplitYesCount)
        .HasColumnName("closed_pool_ipoker_split_yes_count");

      Property(p => p.ClosedPoolContractDetails.IPokerSplitMaybeCount)
        .HasColumnName("closed_pool_ipoker_split_maybe_count");

      // The same ten algorithm slots, with unpadded column numbers from 1 to 10 under the
      // closed_pool_ prefix.
      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo01)
        .HasColumnName("closed_pool_algorithm_1_games_count");

      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo02)
        .HasColumnName("closed_pool_algorithm_2_games_count");

      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo03)
        .HasColumnName("closed_pool_algorithm_3_games_count");

      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo04)
        .HasColumnName("closed_pool_algorithm_4_games_count");

      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo05)
        .HasColumnName("closed_pool_algorithm_5_games_count");

      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo06)
        .HasColumnName("closed_pool_algorithm_6_games_count");

      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo07)
        .HasColumnName("closed_pool_algorithm_7_games_count");

      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo08)
        .HasColumnName("closed_pool_algorithm_8_games_count");

      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo09)
        .HasColumnName("closed_pool_algorithm_9_games_count");

      Property(p => p.ClosedPoolContractDetails.AlgoGamesCount.Algo10)
        .HasColumnName("closed_pool_algorithm_10_games_count");


      Property(p => p.ClosedPoolContractDetails.AuditCoverage)
        .HasColumnName("closed_pool_audit_coverage")
        .HasMaxLength(64);

      Property(p => p.ClosedPoolContractDetails.NotCoverageDayCount)
        .HasColumnName("closed_pool_not_coverage_count");

      Property(p => p.ClosedPoolContractDetails.NoChipEVGamesCount)
        .HasColumnName("closed_pool_no_chipev_count");

      Property(p => p.ClosedPoolContractDetails.HHClientCount)
        .HasColumnName("closed_pool_hh_client_count");

      Property(p => p.ClosedPoolContractDetails.AuditNoneCount)
        .HasColumnName("closed_pool_audit_none_count");

      // This closes the closed block. Its column keeps the 255-character limit of last_changes.
      Property(p => p.ClosedPoolContractDetails.LastChanges)
        .HasColumnName("closed_last_changes")
        .HasMaxLength(255);

      // PoolFormula is the only top-level value after the detail blocks that maps to a nullable
      // column. Involvement, EvRace, EvWinnigs and NetWon carry no IsOptional.
      Property(p => p.PoolFormula)
        .HasColumnName("pool_formula")
        .IsOptional();

      Property(p => p.Involvement)
          .HasColumnName("involvement");


      Property(p => p.EvRace)
          .HasColumnName("ev_race");

      // EvWinnigs is a top-level property mapped to ev_winnings. That column is separate from the
      // pool_all_ev_winnings and pool_rel_ev_winnings values inside the detail groups.
      Property(p => p.EvWinnigs)
        .HasColumnName("ev_winnings");

      Property(p => p.NetWon)
        .HasColumnName("net_won");


      // ParticipationList holds ten decimal multipliers. HasPrecision(18, 4) makes each column
      // decimal(18,4): up to 14 digits before the point and 4 after, so 2.5 is stored as 2.5000
      // and the largest magnitude is 99999999999999.9999. Without this call, EF6's decimal default
      // of (18,2) would keep only two fraction digits.
      Property(p => p.ParticipationList.MultParticipation01)
        .HasColumnName("participation_mult_01")
        .HasPrecision(18, 4);

      Property(p => p.ParticipationList.MultParticipation02)
        .HasColumnName("participation_mult_02")
        .HasPrecision(18, 4);

      Property(p => p.ParticipationList.MultParticipation03)
        .HasColumnName("participation_mult_03")
        .HasPrecision(18, 4);

      Property(p => p.ParticipationList.MultParticipation04)
        .HasColumnName("participation_mult_04")
        .HasPrecision(18, 4);

      Property(p => p.ParticipationList.MultParticipation05)
        .HasColumnName("participation_mult_05")
        .HasPrecision(18, 4);

      Property(p => p.ParticipationList.MultParticipation06)
        .HasColumnName("participation_mult_06")
        .HasPrecision(18, 4);

      Property(p => p.ParticipationList.MultParticipation07)
        .HasColumnName("participation_mult_07")
        .HasPrecision(18, 4);

      Property(p => p.ParticipationList.MultParticipation08)
        .HasColumnName("participation_mult_08")
        .HasPrecision(18, 4);

      Property(p => p.ParticipationList.MultParticipation09)
        .HasColumnName("participation_mult_09")
        .HasPrecision(18, 4);

      Property(p => p.ParticipationList.MultParticipation10)
        .HasColumnName("participation_mult_10")
        .HasPrecision(18, 4);

      // IsRowVersion makes this a store-generated concurrency token, which on SQL Server is a
      // rowversion column backed by a byte array. EF adds the loaded value to the WHERE clause of
      // each UPDATE and DELETE. If another writer changed the row first, nothing matches and
      // SaveChanges throws DbUpdateConcurrencyException instead of overwriting.
      Property(p => p.RowVersion)
        .HasColumnName("row_version")
        .IsRowVersion();

      // Declares Id, mapped to the id column above, as the primary key.
      HasKey(p => p.Id);

      // Each row belongs to exactly one Contract and can be reached from it through
      // Contract.Tournaments. WillCascadeOnDelete() with no argument turns cascading on, so
      // deleting a contract also deletes its rows in the database, and EF deletes any loaded
      // dependents too.
      HasRequired(p => p.Contract)
        .WithMany(p => p.Tournaments)
        .HasForeignKey(p => p.ContractId)
        .WillCascadeOnDelete();

      // Cascading is on here too, so deleting a description removes these rows even when their
      // contract still exists. Either parent's delete is enough to remove a row.
      HasRequired(p => p.Description)
        .WithMany(p => p.ContractDescriptions)
        .HasForeignKey(p => p.DescriptionId)
        .WillCascadeOnDelete();

      // This relationship is optional and does not cascade, so deleting a screen name never
      // deletes these rows. The database refuses that delete while rows still reference it, unless
      // their ScreenNameId has been set to null first.
      HasOptional(p => p.ScreenName)
        .WithMany(p => p.ContractTournaments)
        .HasForeignKey(p => p.ScreenNameId)
        .WillCascadeOnDelete(false);

    }
  }
}
