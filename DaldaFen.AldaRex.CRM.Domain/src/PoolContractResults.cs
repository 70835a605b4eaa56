/*
 * Holds the computed results for one pool contract and lets callers take independent copies of
 * them. PoolContractResults carries fees, flags, verification states and counters. It also holds
 * two PoolContractResultDetails totals and one AlgoGamesCount, all three created in its
 * constructor. GetResult hands back one of the two totals objects by reference, chosen by a
 * ReliableFilterEnum value. Clone builds a new object and clones the three nested objects through
 * their own Clone methods, so the copy can be edited without touching the source.
 */
namespace DaldaFen.AldaRex.CRM.Domain {
    using System;
    using Extensions;

    /// <summary>
    /// Copyable result set for one pool contract. The constructor creates the nested detail and
    /// count objects, so GetResult and Clone can read them without a null check.
    /// </summary>
    public class PoolContractResults : ICloneable {
        /// <summary>
        /// The object initializer in Clone runs this constructor first, so a clone briefly holds
        /// fresh nested objects that the initializer then replaces with clones of the source's.
        /// </summary>
        public PoolContractResults() {
            // Both detail objects start filled in. Clone calls Clone on each of them, so setting
            // either to null makes Clone throw.
            AllResults = new PoolContractResultDetails();
            ReliableResults = new PoolContractResultDetails();
            // Clone also calls Clone on AlgoGamesCount, so setting this property to null makes
            // Clone throw a NullReferenceException as well.
            AlgoGamesCount = new AlgoGamesCount();
        }

        public bool IsLocked { get; set; }

        public bool IsManual { get; set; }

        /// <summary>
        /// Null means the check has not been decided yet, which is a third state next to true and
        /// false.
        /// </summary>
        public bool? IsEvChipsCorrect { get; set; }

        public bool? IsNetWonCorrect { get; set; }

        /// <summary>
        /// Unlike the nullable fee fields below, RakeShare cannot hold null and starts at 0 on a
        /// new instance.
        /// </summary>
        public decimal RakeShare { get; set; }

        /// <summary>
        /// Nullable, so null stays distinct from 0, and Clone copies null as null; C# lifted
        /// arithmetic gives null, not 5, for 5m + EvRaceFeeUsd when this is null.
        /// </summary>
        public decimal? EvRaceFeeUsd { get; set; }

        public decimal? AntiCfcFeeUsd { get; set; }

        public decimal? AliasFeeUsd { get; set; }

        public decimal? PoolFeeUsd { get; set; }

        public decimal? AddonFeeUsd { get; set; }

        public string AddonFeeComment { get; set; }

        public decimal? SubscrFeeUsd { get; set; }

        public string SubscrFeeComment { get; set; }

        public decimal? OverEvFeeUsd { get; set; }

        public string OverEvFeeComment { get; set; }

        public decimal? OtherFeeUsd { get; set; }

        public string OtherFeeComment { get; set; }

        public decimal? CorrectionUsd { get; set; }

        public decimal? ReloadFeeUsd { get; set; }

        public decimal? CustomMultiplierFeeUsd { get; set; }

        public decimal? PartialMemberFeeUsd { get; set; }

        public decimal? PoolDiscountPercentage { get; set; }

        public bool HasCustomDates { get; set; }

        public bool HasCustomMultiplier { get; set; }

        public string OtherContracts { get; set; }

        /// <summary>
        /// A new instance starts with the enum's zero value, and Clone copies whatever value is
        /// held, including that default.
        /// </summary>
        public VerificationEnum HHVerStatus { get; set; }

        public VerificationEnum AuditVerStatus { get; set; }

        public string LastChanges { get; set; }

        public string AuditCoverage { get; set; }

        /// <summary>
        /// Counters default to 0 on a new instance; this class only stores and copies them and
        /// computes none of them.
        /// </summary>
        public int NotCoverageDayCount { get; set; }

        public int NoChipEVGamesCount { get; set; }

        public int HHClientCount { get; set; }

        public int AuditNoneCount { get; set; }

        public int IncompleteGamesCount { get; set; }

        public int UnreliableGamesCount { get; set; }

        public int FakeCoverageCount { get; set; }

        public int IPokerSplitYesCount { get; set; }

        public int IPokerSplitMaybeCount { get; set; }

        public AlgoGamesCount AlgoGamesCount { get; set; }

        public PoolContractResultDetails AllResults { get; set; }

        public PoolContractResultDetails ReliableResults { get; set; }

        /// <summary>
        /// Only ReliableFilterEnum.Reliable selects ReliableResults. Every other value, including
        /// any value added later, falls back to AllResults.
        /// </summary>
        public PoolContractResultDetails GetResult(ReliableFilterEnum reliable) {
            // Returns the stored instance, not a copy, so changes the caller makes to it show up
            // in this object and in later GetResult calls; clone first for an independent set.
            return reliable == ReliableFilterEnum.Reliable ? this.ReliableResults : this.AllResults;
        }

        /// <summary>
        /// Builds a new instance. AllResults, ReliableResults and AlgoGamesCount are cloned, so
        /// changing the copy's details leaves the source unchanged. Strings and enums are assigned
        /// directly.
        /// </summary>
        public object Clone() {
            // Any property added to this class must also be listed here, or the copy keeps the
            // constructor's value for it: fresh nested objects, 0, false or null. Strings copied
            // by reference need no cloning because .NET strings cannot change.
            return new PoolContractResults {
                AllResults = (PoolContractResultDetails) this.AllResults.Clone(),
                ReliableResults = (PoolContractResultDetails) this.ReliableResults.Clone(),
                IsLocked = this.IsLocked,
                IsManual = this.IsManual,
                IsEvChipsCorrect = this.IsEvChipsCorrect,
                IsNetWonCorrect = this.IsNetWonCorrect,
                RakeShare = this.RakeShare,
                EvRaceFeeUsd = this.EvRaceFeeUsd,
                AntiCfcFeeUsd = this.AntiCfcFeeUsd,
                AliasFeeUsd = this.AliasFeeUsd,
                PoolFeeUsd = this.PoolFeeUsd,
                AddonFeeUsd = this.AddonFeeUsd,
                AddonFeeComment = this.AddonFeeComment,
                SubscrFeeUsd = this.SubscrFeeUsd,
                SubscrFeeComment = this.SubscrFeeComment,
                OverEvFeeUsd = this.OverEvFeeUsd,
                OverEvFeeComment = this.OverEvFeeComment,
                OtherFeeUsd = this.OtherFeeUsd,
                OtherFeeComment = this.OtherFeeComment,
                CorrectionUsd = this.CorrectionUsd,
                ReloadFeeUsd = this.ReloadFeeUsd,
                CustomMultiplierFeeUsd = this.CustomMultiplierFeeUsd,
                PartialMemberFeeUsd = this.PartialMemberFeeUsd,
                HasCustomDates = this.HasCustomDates,
                HasCustomMultiplier = this.HasCustomMultiplier,
                PoolDiscountPercentage = this.PoolDiscountPercentage,
                OtherContracts = this.OtherContracts,
                HHVerStatus = this.HHVerStatus,
                AuditVerStatus = this.AuditVerStatus,
                LastChanges = this.LastChanges,
                AuditCoverage = this.AuditCoverage,
                NotCoverageDayCount = this.NotCoverageDayCount,
                HHClientCount = this.HHClientCount,
                AuditNoneCount = this.AuditNoneCount,
                NoChipEVGamesCount = this.NoChipEVGamesCount,
                IncompleteGamesCount = this.IncompleteGamesCount,
                UnreliableGamesCount = this.UnreliableGamesCount,
                FakeCoverageCount = this.FakeCoverageCount,
                AlgoGamesCount = (AlgoGamesCount)this.AlgoGamesCount.Clone(),
                IPokerSplitYesCount = this.IPokerSplitYesCount,
                IPokerSplitMaybeCount = this.IPokerSplitMaybeCount
            };
        }
    }

    /// <summary>
    /// Ten fixed counters, one per numbered algo bucket. Clone copies all ten by value.
    /// </summary>
    public class AlgoGamesCount : ICloneable {
        /// <summary>
        /// Each counter starts at 0, and the class keeps no total across the ten buckets.
        /// </summary>
        public int Algo01 { get; set; }

        public int Algo02 { get; set; }

        public int Algo03 { get; set; }

        public int Algo04 { get; set; }

        public int Algo05 { get; set; }

        public int Algo06 { get; set; }

        public int Algo07 { get; set; }

        public int Algo08 { get; set; }

        public int Algo09 { get; set; }

        public int Algo10 { get; set; }

        public object Clone() {
            // The same listing rule as in PoolContractResults.Clone holds: a counter left out of
            // this initializer comes back as 0 in the copy.
            return new AlgoGamesCount {
                Algo01 = this.Algo01,
                Algo02 = this.Algo02,
                Algo03 = this.Algo03,
                Algo04 = this.Algo04,
                Algo05 = this.Algo05,
                Algo06 = this.Algo06,
                Algo07 = this.Algo07,
                Algo08 = this.Algo08,
                Algo09 = this.Algo09,
                Algo10 = this.Algo10
            };
        }
    }

    /// <summary>
    /// One set of contract totals. PoolContractResults keeps two of these, one for all games and
    /// one for reliable games only, and picks between them through GetResult.
    /// </summary>
    public class PoolContractResultDetails : ICloneable {
        /// <summary>
        /// Non-nullable totals start at 0 and nullable ones at null, so a newly built detail object
        /// reads as zero games with no optional amounts.
        /// </summary>
        public int GamesCount { get; set; }

        public decimal RakeValue { get; set; }

        public decimal RakeBack { get; set; }

        public decimal RakeBackCustom { get; set; }

        public decimal ChipEvWon { get; set; }

        public decimal ChipEVGames { get; set; }

        public decimal HyperEvWon { get; set; }

        public decimal HyperEvWonWithTopJack { get; set; }

        public decimal HyperEvWonCustom { get; set; }

        public decimal EvDealHyperEvWonCustom { get; set; }

        public decimal MoneyNetWon { get; set; }

        public decimal MoneyNetWonCustom { get; set; }

        public decimal EvDealMoneyNetWonCustom { get; set; }

        public int EvRaceGamesCount { get; set; }

        /// <summary>
        /// Null and 0 are different values here, and Clone keeps that difference.
        /// </summary>
        public decimal? EvRacePrizeUsd { get; set; }

        public decimal EvWinnings { get; set; }

        public decimal Buyins { get; set; }

        public decimal Profit { get; set; }

        public decimal AntiCfcPayment { get; set; }

        public decimal? StakingFeeUsd { get; set; }

        /// <summary>
        /// The multiplier is held as text, not as a number, so this class does no arithmetic on it.
        /// </summary>
        public string StakingFeeMultiplier { get; set; }

        public bool IsQualified { get; set; }

        public decimal PoolSwingShareUsd { get; set; }

        public decimal PoolSwingShareP { get; set; }

        /// <summary>
        /// The four jackpot fields are nullable, so null can be told apart from a jackpot figure of
        /// zero, and Clone preserves either.
        /// </summary>
        public decimal? WinamaxJackpotEvWon { get; set; }

        public decimal? WinamaxJackpotNetWon { get; set; }

        public decimal? WinamaxJackpotHsPayOff { get; set; }

        public decimal? WinamaxJackpotProfit { get; set; }

        /// <summary>
        /// Field-by-field copy into a new instance. Every member is a value type or a string, so
        /// the copy shares no mutable state with the source.
        /// </summary>
        public object Clone() {
            // The initializer lists properties in a slightly different order than they are
            // declared, for example IsQualified before StakingFeeUsd. Order does not matter to an
            // object initializer, but a new property must still be added here or the copy gets its
            // default.
            return new PoolContractResultDetails {
                GamesCount = this.GamesCount,
                RakeValue = this.RakeValue,
                RakeBack = this.RakeBack,
                RakeBackCustom = this.RakeBackCustom,
                ChipEvWon = this.ChipEvWon,
                ChipEVGames = this.ChipEVGames,
                HyperEvWon = this.HyperEvWon,
                HyperEvWonWithTopJack = this.HyperEvWonWithTopJack,
                HyperEvWonCustom = this.HyperEvWonCustom,
                EvDealHyperEvWonCustom = this.EvDealHyperEvWonCustom,
                MoneyNetWon = this.MoneyNetWon,
                MoneyNetWonCustom = this.MoneyNetWonCustom,
                EvDealMoneyNetWonCustom = this.EvDealMoneyNetWonCustom,
                EvRaceGamesCount = this.EvRaceGamesCount,
                EvRacePrizeUsd = this.EvRacePrizeUsd,
                EvWinnings = this.EvWinnings,
                Buyins = this.Buyins,
                Profit = this.Profit,
                AntiCfcPayment = this.AntiCfcPayment,
                IsQualified = this.IsQualified,
                StakingFeeUsd = this.StakingFeeUsd,
                StakingFeeMultiplier = this.StakingFeeMultiplier,
                PoolSwingShareUsd = this.PoolSwingShareUsd,
                PoolSwingShareP = this.PoolSwingShareP,
                WinamaxJackpotEvWon = this.WinamaxJackpotEvWon,
                WinamaxJackpotNetWon = this.WinamaxJackpotNetWon,
                WinamaxJackpotHsPayOff = this.WinamaxJackpotHsPayOff,
                WinamaxJackpotProfit = this.WinamaxJackpotProfit
            };
        }
    }
}
