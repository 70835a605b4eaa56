/*
 * Maps PoolPeriod onto the single "pool" table, including the values nested under Settings, Result
 * and ClosedResult. Those nested paths are flattened into prefixed columns of the same row rather
 * than stored in separate tables. Result and ClosedResult both carry an AllResults set and a
 * ReliableResults set with the same fields, so one kind of measure appears in four places under
 * four column prefixes. Id is the key, and row_version guards concurrent updates. A new nested
 * field needs its own line here with a distinct column name, or two paths could end up on the same
 * column.
 */
using System.Data.Entity.ModelConfiguration;

namespace DaldaFen.AldaRex.CRM.Domain
{
    internal class PoolConfiguration : EntityTypeConfiguration<PoolPeriod>
    {
        public PoolConfiguration()
        {
            // Every mapped path below, nested ones included, becomes a column of this one table.
            ToTable("pool");

            Property(p => p.Id)
                .HasColumnName("id");
            // IsRequired makes "name" a non-null column, and HasMaxLength(255) caps it at 255
            // characters in the model. A null or longer name does not fit this mapping.
            Property(p => p.Name)
                .HasColumnName("name")
                .IsRequired()
                .HasMaxLength(255);
            // The five ContractAutoDuplication properties are stored in columns ending in
            // "_contracts_move_date", not in columns named after the properties. All five are
            // nullable, so each prefix (ps, wx, pp, gg, ip) can lack a value independently.
            Property(p => p.PSContractAutoDuplication)
                .HasColumnName("ps_contracts_move_date")
                .IsOptional();
            Property(p => p.WXContractAutoDuplication)
                .HasColumnName("wx_contracts_move_date")
                .IsOptional();
            Property(p => p.PPContractAutoDuplication)
                .HasColumnName("pp_contracts_move_date")
                .IsOptional();
            Property(p => p.GGContractAutoDuplication)
                .HasColumnName("gg_contracts_move_date")
                .IsOptional();
            Property(p => p.IPContractAutoDuplication)
                .HasColumnName("ip_contracts_move_date")
                .IsOptional();
            // The begin and end columns are named after PokerStars, PartyPoker and Winamax, while
            // the move-date columns above use two-letter prefixes.
            Property(p => p.PokerStarsBeginDate)
                .HasColumnName("pokerstars_begin_date");
            Property(p => p.PokerStarsEndDate)
                .HasColumnName("pokerstars_end_date");
            Property(p => p.PartyPokerBeginDate)
                .HasColumnName("partypoker_begin_date");
            Property(p => p.PartyPokerEndDate)
                .HasColumnName("partypoker_end_date");
            Property(p => p.WinamaxBeginDate)
                .HasColumnName("winamax_begin_date");
            Property(p => p.WinamaxEndDate)
                .HasColumnName("winamax_end_date");
            // Settings values are flattened into columns starting with "settings_". The rest of
            // the Settings columns are mapped further down, after the sheet-id columns.
            Property(p => p.Settings.DefaultRakeShare)
                .HasColumnName("settings_default_rake_share");
            // Several Settings columns use names that differ from their properties: NetWonAddOn is
            // stored in "settings_addon", ExchangeRateEURUSD in "settings_rate_eur", and
            // ProfitRule in "settings_cfc_rule". Searching the schema by property name will not
            // find them.
            Property(p => p.Settings.NetWonAddOn)
                .HasColumnName("settings_addon");
            Property(p => p.Settings.ExchangeRateEURUSD)
                .HasColumnName("settings_rate_eur");
            // The "_closed" rate sits next to the open rate, which parallels the split between
            // Result and ClosedResult below.
            Property(p => p.Settings.ExchangeRateEURUSDClosed)
                .HasColumnName("settings_rate_eur_closed");
            Property(p => p.Settings.ProfitRule)
                .HasColumnName("settings_cfc_rule");
            // Result.AllResults uses the prefix "all_result_", so Result.AllResults.Coefficient is
            // stored in all_result_coefficient.
            Property(p => p.Result.AllResults.Coefficient)
                .HasColumnName("all_result_coefficient");
            Property(p => p.Result.AllResults.EvWinnings)
                .HasColumnName("all_result_ev_winnings");
            Property(p => p.Result.AllResults.Winnings)
                .HasColumnName("all_result_winnings");
            Property(p => p.Result.AllResults.Buyin)
                .HasColumnName("all_result_buyin");
            Property(p => p.Result.AllResults.EV)
                .HasColumnName("all_result_ev");
            Property(p => p.Result.AllResults.Profit)
                .HasColumnName("all_result_profit");
            Property(p => p.Result.AllResults.Swing)
                .HasColumnName("all_result_swing");
            // AvarageBuyin is stored under the suffix "_abi" in all four result sets, not under a
            // name spelled like the property.
            Property(p => p.Result.AllResults.AvarageBuyin)
                .HasColumnName("all_result_abi");
            Property(p => p.Result.AllResults.AntiCfcEvWinnings)
                .HasColumnName("all_result_anti_cfc_ev_winnings");
            Property(p => p.Result.AllResults.NextMonthFund)
                .HasColumnName("all_result_next_month_fund");
            Property(p => p.Result.AllResults.TotalSwing)
                .HasColumnName("all_result_total_swing");
            // The "_ex" variants of EvWinnings, Swing and Buyin each have a separate column and
            // are never derived from the plain ones at mapping time.
            Property(p => p.Result.AllResults.EvWinningsEx)
                .HasColumnName("all_result_ev_winnings_ex");
            Property(p => p.Result.AllResults.SwingEx)
                .HasColumnName("all_result_swing_ex");
            Property(p => p.Result.AllResults.BuyinEx)
                .HasColumnName("all_result_buyin_ex");
            Property(p => p.Result.AllResults.Correction)
                .HasColumnName("all_result_correction");
            Property(p => p.Result.AllResults.WinamaxJackpotEvWon)
                .HasColumnName("all_result_wx_jackpot_ev_won");
            Property(p => p.Result.AllResults.WinamaxJackpotNetWon)
                .HasColumnName("all_result_wx_jackpot_net_won");
            // Result.ReliableResults uses only the bare prefix "result_". For example,
            // Result.ReliableResults.Coefficient goes to result_coefficient, while the AllResults
            // value goes to all_result_coefficient.
            Property(p => p.Result.ReliableResults.Coefficient)
                .HasColumnName("result_coefficient");
            Property(p => p.Result.ReliableResults.EvWinnings)
                .HasColumnName("result_ev_winnings");
            Property(p => p.Result.ReliableResults.Winnings)
                .HasColumnName("result_winnings");
            Property(p => p.Result.ReliableResults.Buyin)
                .HasColumnName("result_buyin");
            Property(p => p.Result.ReliableResults.EV)
                .HasColumnName("result_ev");
            Property(p => p.Result.ReliableResults.Profit)
                .HasColumnName("result_profit");
            Property(p => p.Result.ReliableResults.Swing)
                .HasColumnName("result_swing");
            Property(p => p.Result.ReliableResults.AvarageBuyin)
                .HasColumnName("result_abi");
            Property(p => p.Result.ReliableResults.AntiCfcEvWinnings)
                .HasColumnName("result_anti_cfc_ev_winnings");
            Property(p => p.Result.ReliableResults.NextMonthFund)
                .HasColumnName("result_next_month_fund");
            Property(p => p.Result.ReliableResults.TotalSwing)
                .HasColumnName("result_total_swing");
            Property(p => p.Result.ReliableResults.EvWinningsEx)
                .HasColumnName("result_ev_winnings_ex");
            Property(p => p.Result.ReliableResults.SwingEx)
                .HasColumnName("result_swing_ex");
            Property(p => p.Result.ReliableResults.BuyinEx)
                .HasColumnName("result_buyin_ex");
            Property(p => p.Result.ReliableResults.Correction)
                .HasColumnName("result_correction");
            Property(p => p.Result.ReliableResults.WinamaxJackpotEvWon)
                .HasColumnName("result_wx_jackpot_ev_won");
            Property(p => p.Result.ReliableResults.WinamaxJackpotNetWon)
                .HasColumnName("result_wx_jackpot_net_won");
            // CfcCalculationDate and PlayersCount belong to Result itself rather than to either
            // result set, so they take the plain "result_" prefix.
            Property(p => p.Result.CfcCalculationDate)
                .HasColumnName("result_cfc_calculation_date");
            Property(p => p.Result.PlayersCount)
                .HasColumnName("result_players_count");
            // result_last_calculated_date is the only nullable column in the Result group, so a
            // Result can exist that has never been calculated.
            Property(p => p.Result.LastCalculatedDate)
                .HasColumnName("result_last_calculated_date")
                .IsOptional();
            // ClosedResult repeats Result's layout under "all_closed_result_" and
            // "closed_result_". For example, ClosedResult.AllResults.Profit is stored in
            // all_closed_result_profit and ClosedResult.ReliableResults.Profit in
            // closed_result_profit.
            Property(p => p.ClosedResult.AllResults.Coefficient)
                .HasColumnName("all_closed_result_coefficient");
            Property(p => p.ClosedResult.AllResults.EvWinnings)
                .HasColumnName("all_closed_result_ev_winnings");
            Property(p => p.ClosedResult.AllResults.Winnings)
                .HasColumnName("all_closed_result_winnings");
            Property(p => p.ClosedResult.AllResults.Buyin)
                .HasColumnName("all_closed_result_buyin");
            Property(p => p.ClosedResult.AllResults.EV)
                .HasColumnName("all_closed_result_ev");
            Property(p => p.ClosedResult.AllResults.Profit)
                .HasColumnName("all_closed_result_profit");
            Property(p => p.ClosedResult.AllResults.Swing)
                .HasColumnName("all_closed_result_swing");
            Property(p => p.ClosedResult.AllResults.AvarageBuyin)
                .HasColumnName("all_closed_result_abi");
            Property(p => p.ClosedResult.AllResults.AntiCfcEvWinnings)
                .HasColumnName("all_closed_result_anti_cfc_ev_winnings");
            Property(p => p.ClosedResult.AllResults.NextMonthFund)
                .HasColumnName("all_closed_result_next_month_fund");
            Property(p => p.ClosedResult.AllResults.TotalSwing)
                .HasColumnName("all_closed_result_total_swing");
            Property(p => p.ClosedResult.AllResults.EvWinningsEx)
                .HasColumnName("all_closed_result_ev_winnings_ex");
            Property(p => p.ClosedResult.AllResults.SwingEx)
                .HasColumnName("all_closed_result_swing_ex");
            Property(p => p.ClosedResult.AllResults.BuyinEx)
                .HasColumnName("all_closed_result_buyin_ex");
            Property(p => p.ClosedResult.AllResults.Correction)
                .HasColumnName("all_closed_result_correction");
            Property(p => p.ClosedResult.AllResults.WinamaxJackpotEvWon)
                .HasColumnName("all_closed_result_wx_jackpot_ev_won");
            Property(p => p.ClosedResult.AllResults.WinamaxJackpotNetWon)
                .HasColumnName("all_closed_result_wx_jackpot_net_won");
            // A field added to the shared result type needs four new lines, one for each of the
            // four prefixes, to be mapped in every set.
            Property(p => p.ClosedResult.ReliableResults.Coefficient)
                .HasColumnName("closed_result_coefficient");
            Property(p => p.ClosedResult.ReliableResults.EvWinnings)
                .HasColumnName("closed_result_ev_winnings");
            Property(p => p.ClosedResult.ReliableResults.Winnings)
                .HasColumnName("closed_result_winnings");
            Property(p => p.ClosedResult.ReliableResults.Buyin)
                .HasColumnName("closed_result_buyin");
            Property(p => p.ClosedResult.ReliableResults.EV)
                .HasColumnName("closed_result_ev");
            Property(p => p.ClosedResult.ReliableResults.Profit)
                .HasColumnName("closed_result_profit");
            Property(p => p.ClosedResult.ReliableResults.Swing)
                .HasColumnName("closed_result_swing");
            Property(p => p.ClosedResult.ReliableResults.AvarageBuyin)
                .HasColumnName("closed_result_abi");
            Property(p => p.ClosedResult.ReliableResults.AntiCfcEvWinnings)
                .HasColumnName("closed_result_anti_cfc_ev_winnings");
            Property(p => p.ClosedResult.ReliableResults.NextMonthFund)
                .HasColumnName("closed_result_next_month_fund");
            Property(p => p.ClosedResult.ReliableResults.TotalSwing)
                .HasColumnName("closed_result_total_swing");
            Property(p => p.ClosedResult.ReliableResults.EvWinningsEx)
                .HasColumnName("closed_result_ev_winnings_ex");
            Property(p => p.ClosedResult.ReliableResults.SwingEx)
                .HasColumnName("closed_result_swing_ex");
            Property(p => p.ClosedResult.ReliableResults.BuyinEx)
                .HasColumnName("closed_result_buyin_ex");
            Property(p => p.ClosedResult.ReliableResults.Correction)
                .HasColumnName("closed_result_correction");
            Property(p => p.ClosedResult.ReliableResults.WinamaxJackpotEvWon)
                .HasColumnName("closed_result_wx_jackpot_ev_won");
            Property(p => p.ClosedResult.ReliableResults.WinamaxJackpotNetWon)
                .HasColumnName("closed_result_wx_jackpot_net_won");
            Property(p => p.ClosedResult.CfcCalculationDate)
                .HasColumnName("closed_result_cfc_calculation_date");
            Property(p => p.ClosedResult.PlayersCount)
                .HasColumnName("closed_result_players_count");
            // As with Result, only the last-calculated date of ClosedResult is nullable.
            Property(p => p.ClosedResult.LastCalculatedDate)
                .HasColumnName("closed_result_last_calculated_date")
                .IsOptional();
            // GoogleSheetId and EvRaceGoogleSheetId are top-level PoolPeriod properties even
            // though their columns start with "result_". That prefix does not mean they belong to
            // Result.
            Property(p => p.GoogleSheetId)
                .HasColumnName("result_google_sheet_id");
            Property(p => p.EvRaceGoogleSheetId)
                .HasColumnName("result_ev_race_google_sheet_id");
            // CalcsGoogleSheetId and TransGoogleSheetLink are limited to 255 characters. The two
            // sheet-id properties above have no length limit.
            Property(p => p.CalcsGoogleSheetId)
                .HasColumnName("calcs_google_sheet_id")
                .HasMaxLength(255);
            Property(p => p.TransGoogleSheetLink)
                .HasColumnName("trans_google_sheet_link")
                .HasMaxLength(255);
            // This continues the Settings group that started earlier in the constructor; every
            // column still starts with "settings_".
            Property(p => p.Settings.Fund)
                .HasColumnName("settings_fund");
            Property(p => p.Settings.Scam)
                .HasColumnName("settings_scam");
            Property(p => p.Settings.AuditCoverage)
                .HasColumnName("settings_audit_coverage");
            Property(p => p.Settings.EvRacePayment)
                .HasColumnName("settings_ev_race_payment");
            // EvRaceCategory1 to EvRaceCategory3 share one shape, and each maps four values
            // (BuyinFrom, BuyinTo, AddedPrizeCash, WinnersCount) under
            // "settings_ev_race_categoryN_". For example, EvRaceCategory2.WinnersCount goes to
            // settings_ev_race_category2_winners_count.
            Property(p => p.Settings.EvRaceCategory1.BuyinFrom)
                .HasColumnName("settings_ev_race_category1_buyin_from");
            Property(p => p.Settings.EvRaceCategory1.BuyinTo)
                .HasColumnName("settings_ev_race_category1_buyin_to");
            Property(p => p.Settings.EvRaceCategory1.AddedPrizeCash)
                .HasColumnName("settings_ev_race_category1_added_prize_cash");
            Property(p => p.Settings.EvRaceCategory1.WinnersCount)
                .HasColumnName("settings_ev_race_category1_winners_count");
            Property(p => p.Settings.EvRaceCategory2.BuyinFrom)
                .HasColumnName("settings_ev_race_category2_buyin_from");
            Property(p => p.Settings.EvRaceCategory2.BuyinTo)
                .HasColumnName("settings_ev_race_category2_buyin_to");
            Property(p => p.Settings.EvRaceCategory2.AddedPrizeCash)
                .HasColumnName("settings_ev_race_category2_added_prize_cash");
            Property(p => p.Settings.EvRaceCategory2.WinnersCount)
                .HasColumnName("settings_ev_race_category2_winners_count");
            Property(p => p.Settings.EvRaceCategory3.BuyinFrom)
                .HasColumnName("settings_ev_race_category3_buyin_from");
            Property(p => p.Settings.EvRaceCategory3.BuyinTo)
                .HasColumnName("settings_ev_race_category3_buyin_to");
            Property(p => p.Settings.EvRaceCategory3.AddedPrizeCash)
                .HasColumnName("settings_ev_race_category3_added_prize_cash");
            Property(p => p.Settings.EvRaceCategory3.WinnersCount)
                .HasColumnName("settings_ev_race_category3_winners_count");
            // PoolFeeTournamentsCount is stored with the shortened name
            // "settings_pool_fee_tourns_count".
            Property(p => p.Settings.PoolFeeTournamentsCount)
                .HasColumnName("settings_pool_fee_tourns_count");
            // structure_json is nullable, so a pool can be saved without any structure text.
            Property(p => p.StructureJson)
                .HasColumnName("structure_json")
                .IsOptional();
            // With IsRowVersion, Entity Framework compares the loaded row_version when it updates
            // or deletes a pool. If another writer has changed the row in the meantime, the save
            // fails with a concurrency error instead of silently overwriting the values mapped
            // above.
            Property(p => p.RowVersion)
                .HasColumnName("row_version")
                .IsRowVersion();

            // The key is declared after the columns. The fluent calls are collected and applied
            // together when the model is built, so their order in this constructor does not change
            // the resulting mapping.
            HasKey(p => p.Id);
        }
    }
}
