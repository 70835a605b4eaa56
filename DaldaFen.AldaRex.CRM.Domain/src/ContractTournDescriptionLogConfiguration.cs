/*
 * Maps the ContractTournDescriptionLog entity onto the single table contract_tourn_desc_log with
 * the Entity Framework 6 fluent API. The entity's nested objects are read through property paths:
 * PoolContractDetails, ClosedPoolContractDetails, their AllResults, ReliableResults and
 * AlgoGamesCount parts, ParticipationList, and ContractLog with its fee-strategy parts. EF stores
 * these as complex types, so each of them occupies columns in the same row rather than a table of
 * its own. Column prefixes tell the copies apart: pool, closed pool, all results, reliable results
 * and contract. The constructor does all the work, and the mapping takes effect only when an
 * instance is added to a model builder's configurations.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System.Data.Entity.ModelConfiguration;

    /// <summary>
    /// Being internal, only code in this assembly can create it and register it with a model
    /// builder. The generic argument ties every lambda below to ContractTournDescriptionLog.
    /// </summary>
    internal class ContractTournDescriptionLogConfiguration : EntityTypeConfiguration<ContractTournDescriptionLog>
    {
        /// <summary>
        /// Every mapping call runs here. Each new instance builds a fresh, complete configuration,
        /// so the model should receive one instance. The calls only record settings, and EF applies
        /// them together when the model is built, so the order of the lines below does not matter,
        /// including HasKey coming last.
        /// </summary>
        public ContractTournDescriptionLogConfiguration()
        {
            // No schema is passed, so the table is looked up in the model's default schema.
            // Renaming the table here without renaming it in the database makes every query
            // against this entity fail.
            ToTable("contract_tourn_desc_log");
            // Id is the column that HasKey at the end makes the primary key. It is separate from
            // contract_id, which belongs to the ContractLog part.
            Property((p) => p.Id).HasColumnName("id");
            // PoolId, ScreenNameId and DescriptionId are mapped as plain scalar columns. No
            // navigation or foreign-key relationship is configured for them here, so EF does not
            // check or join them.
            Property((p) => p.PoolId).HasColumnName("pool_id");
            Property((p) => p.ScreenNameId).HasColumnName("screen_name_id");
            // The property name and the column name differ here: DescriptionId lives in
            // tourn_desc_id. Raw SQL or reports must use the column name.
            Property((p) => p.DescriptionId).HasColumnName("tourn_desc_id");
            // No IsOptional here, unlike the date and tournament-id columns below it, so this
            // column follows EF's convention for the property's CLR type.
            Property((p) => p.CreationDate).HasColumnName("create_date");
            // BeginDate, EndDate, FirstTournId and LastTournId are marked optional, which makes
            // their columns nullable. A log row can therefore exist without a period or a
            // tournament range.
            Property((p) => p.BeginDate).HasColumnName("begin_date").IsOptional();
            Property((p) => p.EndDate).HasColumnName("end_date").IsOptional();
            Property((p) => p.FirstTournId).HasColumnName("first_tourn_id").IsOptional();
            Property((p) => p.LastTournId).HasColumnName("last_tourn_id").IsOptional();
            // This starts the PoolContractDetails block. Most of its columns begin with pool_, but
            // not all do: is_manual, addon_fee_usd, subscr_fee_usd, correction_usd and
            // last_changes carry no pool_ prefix. The names must therefore be copied exactly
            // rather than built by a string rule.
            Property((p) => p.PoolContractDetails.IsLocked).HasColumnName("pool_is_locked");
            Property((p) => p.PoolContractDetails.IsManual).HasColumnName("is_manual");
            // Only these two flags in the pool block are marked optional, so their columns accept
            // NULL. The neighbouring IsLocked and IsManual columns follow the convention for their
            // CLR type.
            Property((p) => p.PoolContractDetails.IsEvChipsCorrect).HasColumnName("is_ev_chips_correct").IsOptional();
            Property((p) => p.PoolContractDetails.IsNetWonCorrect).HasColumnName("is_net_won_correct").IsOptional();
            Property((p) => p.PoolContractDetails.RakeShare).HasColumnName("pool_rake_share");
            Property((p) => p.PoolContractDetails.EvRaceFeeUsd).HasColumnName("pool_ev_race_fee_usd");
            Property((p) => p.PoolContractDetails.AntiCfcFeeUsd).HasColumnName("pool_anticfc_fee_usd");
            Property((p) => p.PoolContractDetails.AliasFeeUsd).HasColumnName("pool_alias_fee_usd");
            Property((p) => p.PoolContractDetails.PoolFeeUsd).HasColumnName("pool_fee_usd");
            Property((p) => p.PoolContractDetails.AddonFeeUsd).HasColumnName("addon_fee_usd");
            // Each comment column is limited to 1024 characters, the same limit used for the
            // addon, subscription, over-EV and other fee comments. The USD amount and its comment
            // are separate columns.
            Property((p) => p.PoolContractDetails.AddonFeeComment).HasColumnName("addon_fee_comment").HasMaxLength(1024);
            Property((p) => p.PoolContractDetails.SubscrFeeUsd).HasColumnName("subscr_fee_usd");
            Property((p) => p.PoolContractDetails.SubscrFeeComment).HasColumnName("subscr_fee_comment").HasMaxLength(1024);
            Property((p) => p.PoolContractDetails.OverEvFeeUsd).HasColumnName("over_ev_fee_usd");
            Property((p) => p.PoolContractDetails.OverEvFeeComment).HasColumnName("over_ev_fee_comment").HasMaxLength(1024);
            Property((p) => p.PoolContractDetails.OtherFeeUsd).HasColumnName("other_fee_usd");
            Property((p) => p.PoolContractDetails.OtherFeeComment).HasColumnName("other_fee_comment").HasMaxLength(1024);
            Property((p) => p.PoolContractDetails.CorrectionUsd).HasColumnName("correction_usd");
            Property((p) => p.PoolContractDetails.ReloadFeeUsd).HasColumnName("reload_fee_usd");
            Property((p) => p.PoolContractDetails.CustomMultiplierFeeUsd).HasColumnName("pool_custom_mult_fee_usd");
            Property((p) => p.PoolContractDetails.PartialMemberFeeUsd).HasColumnName("pool_partial_member_fee_usd");
            // The pool discount percentage is optional in both detail blocks. The contract-level
            // PoolDiscountPercentage further down is not marked optional.
            Property((p) => p.PoolContractDetails.PoolDiscountPercentage).HasColumnName("pool_discount_percentage").IsOptional();
            Property((p) => p.PoolContractDetails.HasCustomDates).HasColumnName("pool_has_custom_dates");
            Property((p) => p.PoolContractDetails.HasCustomMultiplier).HasColumnName("pool_has_custom_mult");
            Property((p) => p.PoolContractDetails.OtherContracts).HasColumnName("pool_other_conrtracts");
            // HHVerStatus and AuditVerStatus are stored in single columns. How their values map to
            // states is defined by the property types, not by this configuration.
            Property((p) => p.PoolContractDetails.HHVerStatus).HasColumnName("pool_hh_ver");
            Property((p) => p.PoolContractDetails.AuditVerStatus).HasColumnName("pool_audit_ver");
            // The AllResults block maps 28 members to columns prefixed pool_all_. ReliableResults
            // below maps the same 28 members with the prefix pool_rel_, and the closed block
            // repeats both sets. A member added to the results type therefore needs four lines to
            // get named columns. An unmapped member falls back to EF's convention-based column
            // name.
            Property((p) => p.PoolContractDetails.AllResults.GamesCount).HasColumnName("pool_all_games_count");
            Property((p) => p.PoolContractDetails.AllResults.RakeValue).HasColumnName("pool_all_rake");
            Property((p) => p.PoolContractDetails.AllResults.RakeBack).HasColumnName("pool_all_rakeback");
            Property((p) => p.PoolContractDetails.AllResults.RakeBackCustom).HasColumnName("pool_all_rakeback_custom");
            Property((p) => p.PoolContractDetails.AllResults.ChipEvWon).HasColumnName("pool_all_chip_ev_won");
            Property((p) => p.PoolContractDetails.AllResults.ChipEVGames).HasColumnName("pool_all_chip_ev_games");
            Property((p) => p.PoolContractDetails.AllResults.HyperEvWon).HasColumnName("pool_all_hyper_ev_won");
            Property((p) => p.PoolContractDetails.AllResults.HyperEvWonWithTopJack).HasColumnName("pool_all_hyper_ev_won_tj");
            Property((p) => p.PoolContractDetails.AllResults.HyperEvWonCustom).HasColumnName("pool_all_hyper_ev_won_custom");
            Property((p) => p.PoolContractDetails.AllResults.EvDealHyperEvWonCustom).HasColumnName("pool_all_ev_deal_hyper_ev_won_custom");
            Property((p) => p.PoolContractDetails.AllResults.MoneyNetWon).HasColumnName("pool_all_money_net_won");
            Property((p) => p.PoolContractDetails.AllResults.MoneyNetWonCustom).HasColumnName("pool_all_money_net_won_custom");
            Property((p) => p.PoolContractDetails.AllResults.EvDealMoneyNetWonCustom).HasColumnName("pool_all_ev_deal_money_net_won_custom");
            Property((p) => p.PoolContractDetails.AllResults.EvRaceGamesCount).HasColumnName("pool_all_ev_race_games_count");
            Property((p) => p.PoolContractDetails.AllResults.EvRacePrizeUsd).HasColumnName("pool_all_ev_race_prize_usd");
            Property((p) => p.PoolContractDetails.AllResults.EvWinnings).HasColumnName("pool_all_ev_winnings");
            Property((p) => p.PoolContractDetails.AllResults.Buyins).HasColumnName("pool_all_buyins");
            Property((p) => p.PoolContractDetails.AllResults.Profit).HasColumnName("pool_all_profit");
            Property((p) => p.PoolContractDetails.AllResults.AntiCfcPayment).HasColumnName("pool_all_anticfc_payment");
            Property((p) => p.PoolContractDetails.AllResults.StakingFeeUsd).HasColumnName("pool_all_staking_fee_usd");
            Property((p) => p.PoolContractDetails.AllResults.StakingFeeMultiplier).HasColumnName("pool_all_staking_fee_mult");
            Property((p) => p.PoolContractDetails.AllResults.IsQualified).HasColumnName("pool_all_is_qualified");
            Property((p) => p.PoolContractDetails.AllResults.PoolSwingShareUsd).HasColumnName("pool_all_swing_share_usd");
            // Precision 18 with scale 12 leaves six digits before the decimal point and twelve
            // after. For example, 0.0833333333333333 keeps only 0.083333333333, and any value of
            // 1,000,000 or more does not fit. If other decimal members have no HasPrecision, EF's
            // default of 18 and 2 applies to them.
            Property((p) => p.PoolContractDetails.AllResults.PoolSwingShareP).HasColumnName("pool_all_swing_share_p").HasPrecision(18, 12);
            Property((p) => p.PoolContractDetails.AllResults.WinamaxJackpotEvWon).HasColumnName("pool_all_wx_jackpot_ev_won");
            Property((p) => p.PoolContractDetails.AllResults.WinamaxJackpotNetWon).HasColumnName("pool_all_wx_jackpot_net_won");
            Property((p) => p.PoolContractDetails.AllResults.WinamaxJackpotHsPayOff).HasColumnName("pool_all_wx_jackpot_hs_pay_off");
            Property((p) => p.PoolContractDetails.AllResults.WinamaxJackpotProfit).HasColumnName("pool_all_wx_jackpot_profit");
            // These are the same members as the AllResults block, mapped to pool_rel_ columns. The
            // two sets must stay aligned member for member, because the same results type backs
            // both.
            Property((p) => p.PoolContractDetails.ReliableResults.GamesCount).HasColumnName("pool_rel_games_count");
            Property((p) => p.PoolContractDetails.ReliableResults.RakeValue).HasColumnName("pool_rel_rake");
            Property((p) => p.PoolContractDetails.ReliableResults.RakeBack).HasColumnName("pool_rel_rakeback");
            Property((p) => p.PoolContractDetails.ReliableResults.RakeBackCustom).HasColumnName("pool_rel_rakeback_custom");
            Property((p) => p.PoolContractDetails.ReliableResults.ChipEvWon).HasColumnName("pool_rel_chip_ev_won");
            Property((p) => p.PoolContractDetails.ReliableResults.ChipEVGames).HasColumnName("pool_rel_chip_ev_games");
            Property((p) => p.PoolContractDetails.ReliableResults.HyperEvWon).HasColumnName("pool_rel_hyper_ev_won");
            Property((p) => p.PoolContractDetails.ReliableResults.HyperEvWonWithTopJack).HasColumnName("pool_rel_hyper_ev_won_tj");
            Property((p) => p.PoolContractDetails.ReliableResults.HyperEvWonCustom).HasColumnName("pool_rel_hyper_ev_won_custom");
            Property((p) => p.PoolContractDetails.ReliableResults.EvDealHyperEvWonCustom).HasColumnName("pool_rel_ev_deal_hyper_ev_won_custom");
            Property((p) => p.PoolContractDetails.ReliableResults.MoneyNetWon).HasColumnName("pool_rel_money_net_won");
            Property((p) => p.PoolContractDetails.ReliableResults.MoneyNetWonCustom).HasColumnName("pool_rel_money_net_won_custom");
            Property((p) => p.PoolContractDetails.ReliableResults.EvDealMoneyNetWonCustom).HasColumnName("pool_rel_ev_deal_money_net_won_custom");
            Property((p) => p.PoolContractDetails.ReliableResults.EvRaceGamesCount).HasColumnName("pool_rel_ev_race_games_count");
            Property((p) => p.PoolContractDetails.ReliableResults.EvRacePrizeUsd).HasColumnName("pool_rel_ev_race_prize_usd");
            Property((p) => p.PoolContractDetails.ReliableResults.EvWinnings).HasColumnName("pool_rel_ev_winnings");
            Property((p) => p.PoolContractDetails.ReliableResults.Buyins).HasColumnName("pool_rel_buyins");
            Property((p) => p.PoolContractDetails.ReliableResults.Profit).HasColumnName("pool_rel_profit");
            Property((p) => p.PoolContractDetails.ReliableResults.AntiCfcPayment).HasColumnName("pool_rel_anticfc_payment");
            Property((p) => p.PoolContractDetails.ReliableResults.StakingFeeUsd).HasColumnName("pool_rel_staking_fee_usd");
            Property((p) => p.PoolContractDetails.ReliableResults.StakingFeeMultiplier).HasColumnName("pool_rel_staking_fee_mult");
            Property((p) => p.PoolContractDetails.ReliableResults.IsQualified).HasColumnName("pool_rel_is_qualified");
            Property((p) => p.PoolContractDetails.ReliableResults.PoolSwingShareUsd).HasColumnName("pool_rel_swing_share_usd");
            // This uses the same 18 and 12 precision as the all-results swing share, so the two
            // share values are stored with equal exactness.
            Property((p) => p.PoolContractDetails.ReliableResults.PoolSwingShareP).HasColumnName("pool_rel_swing_share_p").HasPrecision(18, 12);
            Property((p) => p.PoolContractDetails.ReliableResults.WinamaxJackpotEvWon).HasColumnName("pool_rel_wx_jackpot_ev_won");
            Property((p) => p.PoolContractDetails.ReliableResults.WinamaxJackpotNetWon).HasColumnName("pool_rel_wx_jackpot_net_won");
            Property((p) => p.PoolContractDetails.ReliableResults.WinamaxJackpotHsPayOff).HasColumnName("pool_rel_wx_jackpot_hs_pay_off");
            Property((p) => p.PoolContractDetails.ReliableResults.WinamaxJackpotProfit).HasColumnName("pool_rel_wx_jackpot_profit");
            // These per-pool counters sit directly on PoolContractDetails rather than inside a
            // results part. They keep the pool_ prefix here, although their closed copies drop it.
            Property((p) => p.PoolContractDetails.IncompleteGamesCount).HasColumnName("pool_incomplete_games_count");
            Property((p) => p.PoolContractDetails.UnreliableGamesCount).HasColumnName("pool_unreliable_games_count");
            // The property name FakeCoverageCount does not match its column,
            // pool_no_audit_tourn_desc_games_count. Search by column name when tracing this value
            // in SQL.
            Property((p) => p.PoolContractDetails.FakeCoverageCount).HasColumnName("pool_no_audit_tourn_desc_games_count");
            Property((p) => p.PoolContractDetails.IPokerSplitYesCount).HasColumnName("pool_ipoker_split_yes_count");
            Property((p) => p.PoolContractDetails.IPokerSplitMaybeCount).HasColumnName("pool_ipoker_split_maybe_count");
            // The ten algorithm counters use zero-padded property names but unpadded column
            // numbers. For example, Algo01 maps to pool_algorithm_1_games_count and Algo10 maps to
            // pool_algorithm_10_games_count.
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo01).HasColumnName("pool_algorithm_1_games_count");
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo02).HasColumnName("pool_algorithm_2_games_count");
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo03).HasColumnName("pool_algorithm_3_games_count");
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo04).HasColumnName("pool_algorithm_4_games_count");
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo05).HasColumnName("pool_algorithm_5_games_count");
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo06).HasColumnName("pool_algorithm_6_games_count");
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo07).HasColumnName("pool_algorithm_7_games_count");
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo08).HasColumnName("pool_algorithm_8_games_count");
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo09).HasColumnName("pool_algorithm_9_games_count");
            Property((p) => p.PoolContractDetails.AlgoGamesCount.Algo10).HasColumnName("pool_algorithm_10_games_count");
            // AuditCoverage is a text column limited to 64 characters. It is stored as a string
            // rather than a number.
            Property((p) => p.PoolContractDetails.AuditCoverage).HasColumnName("pool_audit_coverage").HasMaxLength(64);
            // NotCoverageDayCount is stored in pool_not_coverage_count, so the column name omits
            // the day part of the property name.
            Property((p) => p.PoolContractDetails.NotCoverageDayCount).HasColumnName("pool_not_coverage_count");
            Property((p) => p.PoolContractDetails.NoChipEVGamesCount).HasColumnName("pool_no_chipev_count");
            Property((p) => p.PoolContractDetails.HHClientCount).HasColumnName("pool_hh_client_count");
            Property((p) => p.PoolContractDetails.AuditNoneCount).HasColumnName("pool_audit_none_count");
            // LastChanges is limited to 255 characters. Its closed counterpart,
            // closed_last_changes, has the same limit.
            Property((p) => p.PoolContractDetails.LastChanges).HasColumnName("last_changes").HasMaxLength(255);
            // The ClosedPoolContractDetails block mirrors the pool block member for member. Its
            // columns are mostly the pool column name with closed_ in front, for example
            // pool_is_locked becoming closed_pool_is_locked and is_manual becoming
            // closed_is_manual.
            Property((p) => p.ClosedPoolContractDetails.IsLocked).HasColumnName("closed_pool_is_locked");
            Property((p) => p.ClosedPoolContractDetails.IsManual).HasColumnName("closed_is_manual");
            // These optional flags match the optional pair in the pool block, so both blocks allow
            // NULL in the same places.
            Property((p) => p.ClosedPoolContractDetails.IsEvChipsCorrect).HasColumnName("closed_is_ev_chips_correct").IsOptional();
            Property((p) => p.ClosedPoolContractDetails.IsNetWonCorrect).HasColumnName("closed_is_net_won_correct").IsOptional();
            Property((p) => p.ClosedPoolContractDetails.RakeShare).HasColumnName("closed_pool_rake_share");
            Property((p) => p.ClosedPoolContractDetails.EvRaceFeeUsd).HasColumnName("closed_pool_ev_race_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.AntiCfcFeeUsd).HasColumnName("closed_pool_anticfc_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.AliasFeeUsd).HasColumnName("closed_pool_alias_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.PoolFeeUsd).HasColumnName("closed_pool_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.AddonFeeUsd).HasColumnName("closed_addon_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.AddonFeeComment).HasColumnName("closed_addon_fee_comment").HasMaxLength(1024);
            Property((p) => p.ClosedPoolContractDetails.SubscrFeeUsd).HasColumnName("closed_subscr_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.SubscrFeeComment).HasColumnName("closed_subscr_fee_comment").HasMaxLength(1024);
            Property((p) => p.ClosedPoolContractDetails.OverEvFeeUsd).HasColumnName("closed_over_ev_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.OverEvFeeComment).HasColumnName("closed_over_ev_fee_comment").HasMaxLength(1024);
            Property((p) => p.ClosedPoolContractDetails.OtherFeeUsd).HasColumnName("closed_other_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.OtherFeeComment).HasColumnName("closed_other_fee_comment").HasMaxLength(1024);
            Property((p) => p.ClosedPoolContractDetails.CorrectionUsd).HasColumnName("closed_correction_usd");
            Property((p) => p.ClosedPoolContractDetails.ReloadFeeUsd).HasColumnName("closed_reload_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.CustomMultiplierFeeUsd).HasColumnName("closed_pool_custom_mult_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.PartialMemberFeeUsd).HasColumnName("closed_pool_partial_member_fee_usd");
            // This stays optional, as the matching pool column is, so closed and open rows handle
            // a missing discount the same way.
            Property((p) => p.ClosedPoolContractDetails.PoolDiscountPercentage).HasColumnName("closed_pool_discount_percentage").IsOptional();
            Property((p) => p.ClosedPoolContractDetails.HasCustomDates).HasColumnName("closed_pool_has_custom_dates");
            Property((p) => p.ClosedPoolContractDetails.HasCustomMultiplier).HasColumnName("closed_pool_has_custom_mult");
            Property((p) => p.ClosedPoolContractDetails.OtherContracts).HasColumnName("closed_pool_other_conrtracts");
            Property((p) => p.ClosedPoolContractDetails.HHVerStatus).HasColumnName("closed_pool_hh_ver");
            Property((p) => p.ClosedPoolContractDetails.AuditVerStatus).HasColumnName("closed_pool_audit_ver");
            // The closed all-results columns add closed_ before pool_all_, and the closed reliable
            // results below use closed_pool_rel_. These are the same 28 members as the open
            // blocks.
            Property((p) => p.ClosedPoolContractDetails.AllResults.GamesCount).HasColumnName("closed_pool_all_games_count");
            Property((p) => p.ClosedPoolContractDetails.AllResults.RakeValue).HasColumnName("closed_pool_all_rake");
            Property((p) => p.ClosedPoolContractDetails.AllResults.RakeBack).HasColumnName("closed_pool_all_rakeback");
            Property((p) => p.ClosedPoolContractDetails.AllResults.RakeBackCustom).HasColumnName("closed_pool_all_rakeback_custom");
            Property((p) => p.ClosedPoolContractDetails.AllResults.ChipEvWon).HasColumnName("closed_pool_all_chip_ev_won");
            Property((p) => p.ClosedPoolContractDetails.AllResults.ChipEVGames).HasColumnName("closed_pool_all_chip_ev_games");
            Property((p) => p.ClosedPoolContractDetails.AllResults.HyperEvWon).HasColumnName("closed_pool_all_hyper_ev_won");
            Property((p) => p.ClosedPoolContractDetails.AllResults.HyperEvWonWithTopJack).HasColumnName("closed_pool_all_hyper_ev_won_tj");
            Property((p) => p.ClosedPoolContractDetails.AllResults.HyperEvWonCustom).HasColumnName("closed_pool_all_hyper_ev_won_custom");
            Property((p) => p.ClosedPoolContractDetails.AllResults.EvDealHyperEvWonCustom).HasColumnName("closed_pool_all_ev_deal_hyper_ev_won_custom");
            Property((p) => p.ClosedPoolContractDetails.AllResults.MoneyNetWon).HasColumnName("closed_pool_all_money_net_won");
            Property((p) => p.ClosedPoolContractDetails.AllResults.MoneyNetWonCustom).HasColumnName("closed_pool_all_money_net_won_custom");
            Property((p) => p.ClosedPoolContractDetails.AllResults.EvDealMoneyNetWonCustom).HasColumnName("closed_pool_all_ev_deal_money_net_won_custom");
            Property((p) => p.ClosedPoolContractDetails.AllResults.EvRaceGamesCount).HasColumnName("closed_pool_all_ev_race_games_count");
            Property((p) => p.ClosedPoolContractDetails.AllResults.EvRacePrizeUsd).HasColumnName("closed_pool_all_ev_race_prize_usd");
            Property((p) => p.ClosedPoolContractDetails.AllResults.EvWinnings).HasColumnName("closed_pool_all_ev_winnings");
            Property((p) => p.ClosedPoolContractDetails.AllResults.Buyins).HasColumnName("closed_pool_all_buyins");
            Property((p) => p.ClosedPoolContractDetails.AllResults.Profit).HasColumnName("closed_pool_all_profit");
            Property((p) => p.ClosedPoolContractDetails.AllResults.AntiCfcPayment).HasColumnName("closed_pool_all_anticfc_payment");
            Property((p) => p.ClosedPoolContractDetails.AllResults.StakingFeeUsd).HasColumnName("closed_pool_all_staking_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.AllResults.StakingFeeMultiplier).HasColumnName("closed_pool_all_staking_fee_mult");
            Property((p) => p.ClosedPoolContractDetails.AllResults.IsQualified).HasColumnName("closed_pool_all_is_qualified");
            Property((p) => p.ClosedPoolContractDetails.AllResults.PoolSwingShareUsd).HasColumnName("closed_pool_all_swing_share_usd");
            // This uses the same 18 and 12 precision as the open block's swing share, so a value
            // copied between the open and closed parts keeps its twelve decimal places.
            Property((p) => p.ClosedPoolContractDetails.AllResults.PoolSwingShareP).HasColumnName("closed_pool_all_swing_share_p").HasPrecision(18, 12);
            Property((p) => p.ClosedPoolContractDetails.AllResults.WinamaxJackpotEvWon).HasColumnName("closed_pool_all_wx_jackpot_ev_won");
            Property((p) => p.ClosedPoolContractDetails.AllResults.WinamaxJackpotNetWon).HasColumnName("closed_pool_all_wx_jackpot_net_won");
            Property((p) => p.ClosedPoolContractDetails.AllResults.WinamaxJackpotHsPayOff).HasColumnName("closed_pool_all_wx_jackpot_hs_pay_off");
            Property((p) => p.ClosedPoolContractDetails.AllResults.WinamaxJackpotProfit).HasColumnName("closed_pool_all_wx_jackpot_profit");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.GamesCount).HasColumnName("closed_pool_rel_games_count");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.RakeValue).HasColumnName("closed_pool_rel_rake");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.RakeBack).HasColumnName("closed_pool_rel_rakeback");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.RakeBackCustom).HasColumnName("closed_pool_rel_rakeback_custom");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.ChipEvWon).HasColumnName("closed_pool_rel_chip_ev_won");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.ChipEVGames).HasColumnName("closed_pool_rel_chip_ev_games");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.HyperEvWon).HasColumnName("closed_pool_rel_hyper_ev_won");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.HyperEvWonWithTopJack).HasColumnName("closed_pool_rel_hyper_ev_won_tj");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.HyperEvWonCustom).HasColumnName("closed_pool_rel_hyper_ev_won_custom");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.EvDealHyperEvWonCustom).HasColumnName("closed_pool_rel_ev_deal_hyper_ev_won_custom");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.MoneyNetWon).HasColumnName("closed_pool_rel_money_net_won");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.MoneyNetWonCustom).HasColumnName("closed_pool_rel_money_net_won_custom");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.EvDealMoneyNetWonCustom).HasColumnName("closed_pool_rel_ev_deal_money_net_won_custom");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.EvRaceGamesCount).HasColumnName("closed_pool_rel_ev_race_games_count");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.EvRacePrizeUsd).HasColumnName("closed_pool_rel_ev_race_prize_usd");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.EvWinnings).HasColumnName("closed_pool_rel_ev_winnings");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.Buyins).HasColumnName("closed_pool_rel_buyins");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.Profit).HasColumnName("closed_pool_rel_profit");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.AntiCfcPayment).HasColumnName("closed_pool_rel_anticfc_payment");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.StakingFeeUsd).HasColumnName("closed_pool_rel_staking_fee_usd");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.StakingFeeMultiplier).HasColumnName("closed_pool_rel_staking_fee_mult");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.IsQualified).HasColumnName("closed_pool_rel_is_qualified");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.PoolSwingShareUsd).HasColumnName("closed_pool_rel_swing_share_usd");
            // The reliable closed swing share also keeps 18 and 12 precision, so all four
            // swing-share percentage columns share the same scale.
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.PoolSwingShareP).HasColumnName("closed_pool_rel_swing_share_p").HasPrecision(18, 12);
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.WinamaxJackpotEvWon).HasColumnName("closed_pool_rel_wx_jackpot_ev_won");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.WinamaxJackpotNetWon).HasColumnName("closed_pool_rel_wx_jackpot_net_won");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.WinamaxJackpotHsPayOff).HasColumnName("closed_pool_rel_wx_jackpot_hs_pay_off");
            Property((p) => p.ClosedPoolContractDetails.ReliableResults.WinamaxJackpotProfit).HasColumnName("closed_pool_rel_wx_jackpot_profit");
            // The closed_ prefix rule breaks here: the pool column pool_incomplete_games_count
            // becomes closed_incomplete_games_count without pool_. The unreliable count on the
            // next line does the same.
            Property((p) => p.ClosedPoolContractDetails.IncompleteGamesCount).HasColumnName("closed_incomplete_games_count");
            Property((p) => p.ClosedPoolContractDetails.UnreliableGamesCount).HasColumnName("closed_unreliable_games_count");
            // This matches the open block's FakeCoverageCount column name with closed_ in front.
            Property((p) => p.ClosedPoolContractDetails.FakeCoverageCount).HasColumnName("closed_pool_no_audit_tourn_desc_games_count");
            Property((p) => p.ClosedPoolContractDetails.IPokerSplitYesCount).HasColumnName("closed_pool_ipoker_split_yes_count");
            Property((p) => p.ClosedPoolContractDetails.IPokerSplitMaybeCount).HasColumnName("closed_pool_ipoker_split_maybe_count");
            // The numbering is the same as in the open block, unpadded in the column and
            // zero-padded in the property. For example, Algo05 maps to
            // closed_pool_algorithm_5_games_count.
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo01).HasColumnName("closed_pool_algorithm_1_games_count");
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo02).HasColumnName("closed_pool_algorithm_2_games_count");
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo03).HasColumnName("closed_pool_algorithm_3_games_count");
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo04).HasColumnName("closed_pool_algorithm_4_games_count");
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo05).HasColumnName("closed_pool_algorithm_5_games_count");
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo06).HasColumnName("closed_pool_algorithm_6_games_count");
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo07).HasColumnName("closed_pool_algorithm_7_games_count");
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo08).HasColumnName("closed_pool_algorithm_8_games_count");
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo09).HasColumnName("closed_pool_algorithm_9_games_count");
            Property((p) => p.ClosedPoolContractDetails.AlgoGamesCount.Algo10).HasColumnName("closed_pool_algorithm_10_games_count");
            Property((p) => p.ClosedPoolContractDetails.AuditCoverage).HasColumnName("closed_pool_audit_coverage").HasMaxLength(64);
            Property((p) => p.ClosedPoolContractDetails.NotCoverageDayCount).HasColumnName("closed_pool_not_coverage_count");
            Property((p) => p.ClosedPoolContractDetails.NoChipEVGamesCount).HasColumnName("closed_pool_no_chipev_count");
            Property((p) => p.ClosedPoolContractDetails.HHClientCount).HasColumnName("closed_pool_hh_client_count");
            Property((p) => p.ClosedPoolContractDetails.AuditNoneCount).HasColumnName("closed_pool_audit_none_count");
            Property((p) => p.ClosedPoolContractDetails.LastChanges).HasColumnName("closed_last_changes").HasMaxLength(255);
            // These four values sit at the top level of the entity, outside both detail blocks.
            // They are therefore stored once per row, not once for pool and once for closed.
            Property((p) => p.Involvement).HasColumnName("involvement");
            Property((p) => p.EvRace).HasColumnName("ev_race");
            // The property keeps its own spelling, EvWinnigs. The lambda must use that exact name
            // or it will not compile.
            Property((p) => p.EvWinnigs).HasColumnName("ev_winnings");
            Property((p) => p.NetWon).HasColumnName("net_won");
            // The ten participation multipliers use precision 18 and scale 4, so only four decimal
            // places are stored. For example, 1.23456 cannot be held exactly, and the integer part
            // may have up to 14 digits. Unlike the algorithm counters, these column names are
            // zero-padded: participation_mult_01 through participation_mult_10.
            Property((p) => p.ParticipationList.MultParticipation01).HasColumnName("participation_mult_01").HasPrecision(18, 4);
            Property((p) => p.ParticipationList.MultParticipation02).HasColumnName("participation_mult_02").HasPrecision(18, 4);
            Property((p) => p.ParticipationList.MultParticipation03).HasColumnName("participation_mult_03").HasPrecision(18, 4);
            Property((p) => p.ParticipationList.MultParticipation04).HasColumnName("participation_mult_04").HasPrecision(18, 4);
            Property((p) => p.ParticipationList.MultParticipation05).HasColumnName("participation_mult_05").HasPrecision(18, 4);
            Property((p) => p.ParticipationList.MultParticipation06).HasColumnName("participation_mult_06").HasPrecision(18, 4);
            Property((p) => p.ParticipationList.MultParticipation07).HasColumnName("participation_mult_07").HasPrecision(18, 4);
            Property((p) => p.ParticipationList.MultParticipation08).HasColumnName("participation_mult_08").HasPrecision(18, 4);
            Property((p) => p.ParticipationList.MultParticipation09).HasColumnName("participation_mult_09").HasPrecision(18, 4);
            Property((p) => p.ParticipationList.MultParticipation10).HasColumnName("participation_mult_10").HasPrecision(18, 4);
            // The ContractLog part is flattened into contract_ columns of this same row, including
            // its own Id as contract_id. That value is an ordinary column here. Only the top-level
            // Id set by HasKey is the table key.
            Property((p) => p.ContractLog.Id).HasColumnName("contract_id");
            Property((p) => p.ContractLog.UserId).HasColumnName("contract_user_id");
            Property((p) => p.ContractLog.CreationDate).HasColumnName("contract_create_date");
            // The contract period dates are optional, as the log's own BeginDate and EndDate are.
            Property((p) => p.ContractLog.BeginDate).HasColumnName("contract_begin_date").IsOptional();
            Property((p) => p.ContractLog.EndDate).HasColumnName("contract_end_date").IsOptional();
            Property((p) => p.ContractLog.Comments).HasColumnName("contract_comments");
            Property((p) => p.ContractLog.Deleted).HasColumnName("contract_deleted");
            Property((p) => p.ContractLog.Status).HasColumnName("contract_status");
            Property((p) => p.ContractLog.TotalDistance).HasColumnName("contract_total_distance");
            Property((p) => p.ContractLog.MonthDistance).HasColumnName("contract_month_distance");
            // These are the contract-level tournament range columns, nullable like the log's own
            // FirstTournId and LastTournId.
            Property((p) => p.ContractLog.FirstTournId).HasColumnName("contract_first_tourn_id").IsOptional();
            Property((p) => p.ContractLog.LastTournId).HasColumnName("contract_last_tourn_id").IsOptional();
            // This column name is mixed-case, contract_poolId, unlike the other snake_case names.
            // It must be written exactly like this for the mapping to find it. It is optional,
            // while the top-level PoolId column is not marked optional.
            Property((p) => p.ContractLog.PoolId).HasColumnName("contract_poolId").IsOptional();
            Property((p) => p.ContractLog.DeferredHyperEv).HasColumnName("contract_deferred_hyper_ev");
            Property((p) => p.ContractLog.DeferredHyperEv).HasColumnName("contract_deferred_hyper_ev");
            // The deferred money-net and rake-back amounts sit next to the deferred hyper EV
            // column and all use the contract_deferred_ prefix.
            Property((p) => p.ContractLog.DeferredMoneyNet).HasColumnName("contract_deferred_money_net");
            Property((p) => p.ContractLog.DeferredRakeBack).HasColumnName("contract_deferred_rake_back");
            Property((p) => p.ContractLog.AutoProlongation).HasColumnName("contract_auto_prolongation");
            Property((p) => p.ContractLog.Guarantee).HasColumnName("contract_guarantee");
            Property((p) => p.ContractLog.Alias).HasColumnName("contract_alias");
            Property((p) => p.ContractLog.Reload).HasColumnName("contract_reload");
            Property((p) => p.ContractLog.PoolDiscount).HasColumnName("contract_pool_discount");
            // Unlike the detail blocks' PoolDiscountPercentage, the contract-level value carries
            // no IsOptional. Its nullability follows the convention for its CLR type.
            Property((p) => p.ContractLog.PoolDiscountPercentage).HasColumnName("contract_pool_discount_percentage");
            Property((p) => p.ContractLog.Staking).HasColumnName("contract_staking");
            Property((p) => p.ContractLog.StakingInvolvement).HasColumnName("contract_staking_involvement");
            Property((p) => p.ContractLog.StakingPlan).HasColumnName("contract_staking_plan");
            Property((p) => p.ContractLog.SchoolStakingShare).HasColumnName("contract_school_staking_share");
            // The EV race start date and first tournament id are optional, so a contract row can
            // exist before an EV race range is set.
            Property((p) => p.ContractLog.EvRaceBeginDate).HasColumnName("contract_ev_race_begin_date").IsOptional();
            Property((p) => p.ContractLog.EvRaceFirstTournId).HasColumnName("contract_ev_race_first_tourn_id").IsOptional();
            Property((p) => p.ContractLog.AuditFineUsd).HasColumnName("contract_audit_fine_usd");
            Property((p) => p.ContractLog.PromotionsUsd).HasColumnName("contract_promotions_usd");
            // The audit fine amount, promotions amount and this lock flag are separate columns.
            // Nothing in the mapping links the flag to the amount.
            Property((p) => p.ContractLog.IsAuditFineLock).HasColumnName("contract_is_audit_fine_lock");
            Property((p) => p.ContractLog.CorrectionAlgorithm).HasColumnName("contract_correction_algorithm");
            Property((p) => p.ContractLog.FullAnonymity).HasColumnName("contract_full_anonymity");
            // The alias name is limited to 32 characters, the shortest text limit in this table.
            Property((p) => p.ContractLog.AliasName).HasColumnName("contract_alias_name").HasMaxLength(32);
            Property((p) => p.ContractLog.PoolFeeMode).HasColumnName("contract_pool_fee_mode");
            // Only the fixed fee amount is optional among the pool fee mode columns. The mode and
            // currency columns follow their type's convention.
            Property((p) => p.ContractLog.PoolFixedFeeAmount).HasColumnName("contract_pool_fixed_fee_amount").IsOptional();
            Property((p) => p.ContractLog.PoolFixedFeeCurrency).HasColumnName("contract_pool_fixed_fee_currency");
            // Each fee kind (pool, alias, reload and custom multiplier) follows the same pattern:
            // a strategy column, a Standard part holding Discount and DiscountPtg, and a Fixed
            // part holding FeeAmount and FeeCurrency. Both parts are mapped for every row. This
            // configuration does not choose between them, so whichever part a strategy does not
            // use still needs a non-null object when the row is saved.
            Property((p) => p.ContractLog.PoolFeeStrategy).HasColumnName("contract_pool_fee_strategy");
            Property((p) => p.ContractLog.PoolFeeStrategyStandard.Discount).HasColumnName("contract_pool_fee_strategy_standard_discount");
            Property((p) => p.ContractLog.PoolFeeStrategyStandard.DiscountPtg).HasColumnName("contract_pool_fee_strategy_standard_discount_ptg");
            // The fixed-strategy columns end in _ree_amount and _ree_currency as written. The same
            // suffix is repeated for every fee kind, and the names must match the table exactly.
            Property((p) => p.ContractLog.PoolFeeStrategyFixed.FeeAmount).HasColumnName("contract_pool_fee_strategy_fixed_ree_amount");
            Property((p) => p.ContractLog.PoolFeeStrategyFixed.FeeCurrency).HasColumnName("contract_pool_fee_strategy_fixed_ree_currency");
            // The alias fee strategy uses the same layout as the pool fee strategy, with
            // contract_alias_fee_strategy as the column prefix.
            Property((p) => p.ContractLog.AliasFeeStrategy).HasColumnName("contract_alias_fee_strategy");
            Property((p) => p.ContractLog.AliasFeeStrategyStandard.Discount).HasColumnName("contract_alias_fee_strategy_standard_discount");
            Property((p) => p.ContractLog.AliasFeeStrategyStandard.DiscountPtg).HasColumnName("contract_alias_fee_strategy_standard_discount_ptg");
            Property((p) => p.ContractLog.AliasFeeStrategyFixed.FeeAmount).HasColumnName("contract_alias_fee_strategy_fixed_ree_amount");
            Property((p) => p.ContractLog.AliasFeeStrategyFixed.FeeCurrency).HasColumnName("contract_alias_fee_strategy_fixed_ree_currency");
            // The reload fee strategy uses the same layout, with contract_reload_fee_strategy as
            // the column prefix.
            Property((p) => p.ContractLog.ReloadFeeStrategy).HasColumnName("contract_reload_fee_strategy");
            Property((p) => p.ContractLog.ReloadFeeStrategyStandard.Discount).HasColumnName("contract_reload_fee_strategy_standard_discount");
            Property((p) => p.ContractLog.ReloadFeeStrategyStandard.DiscountPtg).HasColumnName("contract_reload_fee_strategy_standard_discount_ptg");
            Property((p) => p.ContractLog.ReloadFeeStrategyFixed.FeeAmount).HasColumnName("contract_reload_fee_strategy_fixed_ree_amount");
            Property((p) => p.ContractLog.ReloadFeeStrategyFixed.FeeCurrency).HasColumnName("contract_reload_fee_strategy_fixed_ree_currency");
            // The custom multiplier fee strategy uses the same layout. Its columns use the
            // shortened prefix custom_mult, which matches the property name CustomMultFeeStrategy.
            Property((p) => p.ContractLog.CustomMultFeeStrategy).HasColumnName("contract_custom_mult_fee_strategy");
            Property((p) => p.ContractLog.CustomMultFeeStrategyStandard.Discount).HasColumnName("contract_custom_mult_fee_strategy_standard_discount");
            Property((p) => p.ContractLog.CustomMultFeeStrategyStandard.DiscountPtg).HasColumnName("contract_custom_mult_fee_strategy_standard_discount_ptg");
            Property((p) => p.ContractLog.CustomMultFeeStrategyFixed.FeeAmount).HasColumnName("contract_custom_mult_fee_strategy_fixed_ree_amount");
            Property((p) => p.ContractLog.CustomMultFeeStrategyFixed.FeeCurrency).HasColumnName("contract_custom_mult_fee_strategy_fixed_ree_currency");
            // Only the top-level Id forms the primary key, so each log row is identified on its
            // own and not by pool, screen name or contract. If Id is an integer type, EF's
            // convention treats it as an identity column generated by the store.
            HasKey((p) => p.Id);
        }
    }
}
