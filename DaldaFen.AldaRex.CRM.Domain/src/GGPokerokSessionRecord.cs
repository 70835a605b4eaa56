/*
 * Holds one session or tournament row for a screen name, with table, blind, result and tournament
 * prize fields, and offers two equality checks plus a copy. StaticCompare matches on six
 * identifying fields, and DynamicCompare matches on every stored value. UpdateFrom copies every
 * value that DynamicCompare reads. A record matched by StaticCompare can therefore be tested with
 * DynamicCompare and brought up to date with UpdateFrom. Id and the ScreenName reference take part
 * in none of the three.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    public class GGPokerokSessionRecord
    {
        /// <summary>
        /// Not read by StaticCompare, DynamicCompare or UpdateFrom, so the target of UpdateFrom
        /// keeps its own key.
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// Compared only when skipScreenName is false, and copied by UpdateFrom only when
        /// skipScreenName is false. The defaults differ: false for the two compares and true for
        /// UpdateFrom.
        /// </summary>
        public int ScreenNameId { get; set; }
        public string SessionId { get; set; } // SessionId
        public string TourneyId { get; set; } // TourneyId
        public string Currency { get; set; } // Currency
        /// <summary>
        /// FromTime, ToTime and Duration are plain longs that are compared and copied as they are;
        /// no unit or conversion is applied here.
        /// </summary>
        public long FromTime { get; set; } // FromTime
        public long ToTime { get; set; } // ToTime
        public decimal SmallBlind { get; set; } // SmallBlind
        public decimal BigBlind { get; set; } // BigBlind
        public int ThirdBlind { get; set; } // ThirdBlind
        public int ButtonBlind { get; set; } // ButtonBlind
        public int MandatoryStraddle { get; set; } // MandatoryStraddle
        public int Ante { get; set; } // Ante
        public string TableName { get; set; } // TableName
        public string TableSequence { get; set; } // TableSequence
        public string TableNameOriginal { get; set; } // TableNameOriginal
        public int HandCount { get; set; } // HandCount
        public long Duration { get; set; } // Duration
        public decimal Winloss { get; set; } // Winloss
        public bool IsPrivate { get; set; } // IsPrivate
        /// <summary>
        /// Compared with == on double, so exact equality is required: 2.0 and 2.0000000001 differ,
        /// and a NaN value makes DynamicCompare false even against the record itself.
        /// </summary>
        public double SpinAndGoldMultiplier { get; set; } // SpinAndGoldMultiplier
        public int StartingChips { get; set; } // StartingChips
        public string Game { get; set; } // Game
        public bool IsBounty { get; set; } // IsBounty
        public bool IsRunning { get; set; } // IsRunning
        public bool IsFlipAndGo { get; set; } // IsFlipAndGo
        public int Rank { get; set; } // Rank
        public int RegisteredPlayers { get; set; } // RegisteredPlayers
        public decimal Guaranteed { get; set; } // Guaranteed
        public string TourneyBrand { get; set; } // TourneyBrand
        public string TourneyName { get; set; } // TourneyName
        public string TourneyEntry { get; set; } // TourneyEntry
        public string TourneyBuyIn_Type { get; set; } // Type
        public decimal TourneyBuyIn_BuyIn { get; set; } // BuyIn
        public decimal TourneyBuyIn_Bounty { get; set; } // Bounty
        public decimal TourneyBuyIn_BountyJackpotFee { get; set; } // BountyJackpotFee
        public decimal TourneyBuyInSortValue { get; set; } // SortValue
        public string TourneyTotalPrize_Type { get; set; } // Type
        public string TourneyTotalPrize_Currency { get; set; } // Currency
        public decimal TourneyTotalPrize_Prize { get; set; } // Prize
        public decimal TourneyTotalPrize_ItemPrize { get; set; } // ItemPrize
        public decimal TourneyTotalPrize_ItemCount { get; set; } // ItemCount
        public decimal TourneyTotalPrize_ItemRemainPrize { get; set; } // ItemRemainPrize
        public decimal TourneyTotalPrize_AdditionalPrize { get; set; } // AdditionalPrize
        public decimal TourneyTotalPrizeSortValue { get; set; } // SortValue
        public decimal TourneyPrizeSortValue { get; set; } // SortValue

        public string TourneyPrizeSummary_Kind { get; set; } // Kind
        public string TourneyPrizeSummary_Type { get; set; } // Type
        /// <summary>
        /// Nullable amounts compare equal when both are null and unequal when only one is null.
        /// Otherwise they compare by decimal value, so 5.0 equals 5.00.
        /// </summary>
        public decimal? TourneyPrizeSummary_Amount { get; set; } // Amount
        public string TourneyPrizeSummary_Currency { get; set; } // Currency

        public string TourneyPrizeExtracted_Kind { get; set; } // Kind
        public string TourneyPrizeExtracted_Type { get; set; } // Type
        public decimal? TourneyPrizeExtracted_Amount { get; set; } // Amount
        public string TourneyPrizeExtracted_Currency { get; set; } // Currency

        /// <summary>
        /// KillPlayerCount and ClientTourneyId carry no column comment but are compared and copied
        /// like the rest. ClientTourneyId is also one of the identity fields in StaticCompare.
        /// </summary>
        public decimal KillPlayerCount { get; set; }
        public string ClientTourneyId { get; set; }
        public decimal Rating { get; set; } // Rating
        public decimal RatingChange { get; set; } // RatingChange
        public decimal? ExchangeRateInfo_Common { get; set; } // Common

        /// <summary>
        /// Neither compared nor copied. After UpdateFrom with skipScreenName false, ScreenNameId
        /// can name a different row than this reference until the reference is set again.
        /// </summary>
        public virtual ScreenName ScreenName { get; set; }

        /// <summary>
        /// Compares only identity fields: the owner (unless skipScreenName is true), SessionId,
        /// TourneyId, ClientTourneyId, TableNameOriginal and TableName. Two rows with the same ids
        /// but HandCount 10 and 12 pass here and fail DynamicCompare. Currency is not part of the
        /// identity. Strings compare ordinally and case-sensitively, and null differs from an empty
        /// string.
        /// </summary>
        public bool StaticCompare(GGPokerokSessionRecord other, bool skipScreenName = false)
        {
            // The || lets skipScreenName = true match records that belong to different screen
            // names. The remaining && terms stop at the first mismatch.
            return (ScreenNameId == other.ScreenNameId || skipScreenName)
                && SessionId == other.SessionId
                && TourneyId == other.TourneyId
                && ClientTourneyId == other.ClientTourneyId
                && TableNameOriginal == other.TableNameOriginal
                && TableName == other.TableName;
        }

        /// <summary>
        /// Compares every property except Id and the ScreenName reference. All six StaticCompare
        /// fields are included, so with the same skipScreenName a true result here means
        /// StaticCompare is also true. A property added to the class has to be added both here and
        /// in UpdateFrom, or a record updated from another can still compare unequal to it.
        /// </summary>
        public bool DynamicCompare(GGPokerokSessionRecord other, bool skipScreenName = false)
        {
            // The differing defaults show here: after a.UpdateFrom(b) where b has another
            // ScreenNameId, a.DynamicCompare(b) is false while a.DynamicCompare(b, true) is true,
            // unless SpinAndGoldMultiplier is NaN.
            return (ScreenNameId == other.ScreenNameId || skipScreenName)
                && SessionId == other.SessionId
                && TourneyId == other.TourneyId
                && Currency == other.Currency
                && FromTime == other.FromTime
                && ToTime == other.ToTime
                && SmallBlind == other.SmallBlind
                && BigBlind == other.BigBlind
                && ThirdBlind == other.ThirdBlind
                && ButtonBlind == other.ButtonBlind
                && MandatoryStraddle == other.MandatoryStraddle
                && Ante == other.Ante
                && TableName == other.TableName
                && TableSequence == other.TableSequence
                && TableNameOriginal == other.TableNameOriginal
                && HandCount == other.HandCount
                && Duration == other.Duration
                && Winloss == other.Winloss
                && IsPrivate == other.IsPrivate
                && SpinAndGoldMultiplier == other.SpinAndGoldMultiplier
                && StartingChips == other.StartingChips
                && Game == other.Game
                && IsBounty == other.IsBounty
                && IsRunning == other.IsRunning
                && IsFlipAndGo == other.IsFlipAndGo
                && Rank == other.Rank
                && RegisteredPlayers == other.RegisteredPlayers
                && Guaranteed == other.Guaranteed

                && TourneyBrand == other.TourneyBrand
                && TourneyName == other.TourneyName
                && TourneyEntry == other.TourneyEntry
                && TourneyBuyIn_Type == other.TourneyBuyIn_Type
                && TourneyBuyIn_BuyIn == other.TourneyBuyIn_BuyIn
                && TourneyBuyIn_Bounty == other.TourneyBuyIn_Bounty
                && TourneyBuyIn_BountyJackpotFee == other.TourneyBuyIn_BountyJackpotFee
                && TourneyBuyInSortValue == other.TourneyBuyInSortValue
                && TourneyTotalPrize_Type == other.TourneyTotalPrize_Type
                && TourneyTotalPrize_Currency == other.TourneyTotalPrize_Currency
                && TourneyTotalPrize_Prize == other.TourneyTotalPrize_Prize
                && TourneyTotalPrize_ItemPrize == other.TourneyTotalPrize_ItemPrize
                && TourneyTotalPrize_ItemCount == other.TourneyTotalPrize_ItemCount
                && TourneyTotalPrize_ItemRemainPrize == other.TourneyTotalPrize_ItemRemainPrize
                && TourneyTotalPrize_AdditionalPrize == other.TourneyTotalPrize_AdditionalPrize
                && TourneyTotalPrizeSortValue == other.TourneyTotalPrizeSortValue
                && TourneyPrizeSortValue == other.TourneyPrizeSortValue

                && TourneyPrizeSummary_Kind == other.TourneyPrizeSummary_Kind
                && TourneyPrizeSummary_Type == other.TourneyPrizeSummary_Type
                && TourneyPrizeSummary_Amount == other.TourneyPrizeSummary_Amount
                && TourneyPrizeSummary_Currency == other.TourneyPrizeSummary_Currency

                && TourneyPrizeExtracted_Kind == other.TourneyPrizeExtracted_Kind
                && TourneyPrizeExtracted_Type == other.TourneyPrizeExtracted_Type
                && TourneyPrizeExtracted_Amount == other.TourneyPrizeExtracted_Amount
                && TourneyPrizeExtracted_Currency == other.TourneyPrizeExtracted_Currency

                && KillPlayerCount == other.KillPlayerCount
                && ClientTourneyId == other.ClientTourneyId
                && Rating == other.Rating
                && RatingChange == other.RatingChange
                && ExchangeRateInfo_Common == other.ExchangeRateInfo_Common;
        }

        /// <summary>
        /// Overwrites every property that DynamicCompare reads with the value from other, including
        /// the identity fields, and leaves Id and the ScreenName reference untouched. With the
        /// default skipScreenName = true the row also keeps its own ScreenNameId, so it stays with
        /// its current owner. A null other throws NullReferenceException on the first read.
        /// </summary>
        public void UpdateFrom(GGPokerokSessionRecord other, bool skipScreenName = true)
        {
            // Only an explicit false moves the record to other's screen name.
            if (!skipScreenName)
            {
                ScreenNameId = other.ScreenNameId;
            }

            // Identity fields are copied too, so after this call StaticCompare against other holds
            // whenever the screen names also agree or are skipped.
            SessionId = other.SessionId;
            TourneyId = other.TourneyId;
            Currency = other.Currency;
            FromTime = other.FromTime;
            ToTime = other.ToTime;
            SmallBlind = other.SmallBlind;
            BigBlind = other.BigBlind;
            ThirdBlind = other.ThirdBlind;
            ButtonBlind = other.ButtonBlind;
            MandatoryStraddle = other.MandatoryStraddle;
            Ante = other.Ante;
            TableName = other.TableName;
            TableSequence = other.TableSequence;
            TableNameOriginal = other.TableNameOriginal;
            HandCount = other.HandCount;
            Duration = other.Duration;
            Winloss = other.Winloss;
            IsPrivate = other.IsPrivate;
            SpinAndGoldMultiplier = other.SpinAndGoldMultiplier;
            StartingChips = other.StartingChips;
            Game = other.Game;
            IsBounty = other.IsBounty;
            IsRunning = other.IsRunning;
            IsFlipAndGo = other.IsFlipAndGo;
            Rank = other.Rank;
            RegisteredPlayers = other.RegisteredPlayers;
            Guaranteed = other.Guaranteed;

            TourneyBrand = other.TourneyBrand;
            TourneyName = other.TourneyName;
            TourneyEntry = other.TourneyEntry;
            TourneyBuyIn_Type = other.TourneyBuyIn_Type;
            TourneyBuyIn_BuyIn = other.TourneyBuyIn_BuyIn;
            TourneyBuyIn_Bounty = other.TourneyBuyIn_Bounty;
            TourneyBuyIn_BountyJackpotFee = other.TourneyBuyIn_BountyJackpotFee;
            TourneyBuyInSortValue = other.TourneyBuyInSortValue;
            TourneyTotalPrize_Type = other.TourneyTotalPrize_Type;
            TourneyTotalPrize_Currency = other.TourneyTotalPrize_Currency;
            TourneyTotalPrize_Prize = other.TourneyTotalPrize_Prize;
            TourneyTotalPrize_ItemPrize = other.TourneyTotalPrize_ItemPrize;
            TourneyTotalPrize_ItemCount = other.TourneyTotalPrize_ItemCount;
            TourneyTotalPrize_ItemRemainPrize = other.TourneyTotalPrize_ItemRemainPrize;
            TourneyTotalPrize_AdditionalPrize = other.TourneyTotalPrize_AdditionalPrize;
            TourneyTotalPrizeSortValue = other.TourneyTotalPrizeSortValue;
            TourneyPrizeSortValue = other.TourneyPrizeSortValue;

            TourneyPrizeSummary_Kind = other.TourneyPrizeSummary_Kind;
            TourneyPrizeSummary_Type = other.TourneyPrizeSummary_Type;
            // Nullable values are copied as they are, so a null in other clears a value held here.
            TourneyPrizeSummary_Amount = other.TourneyPrizeSummary_Amount;
            TourneyPrizeSummary_Currency = other.TourneyPrizeSummary_Currency;

            TourneyPrizeExtracted_Kind = other.TourneyPrizeExtracted_Kind;
            TourneyPrizeExtracted_Type = other.TourneyPrizeExtracted_Type;
            TourneyPrizeExtracted_Amount = other.TourneyPrizeExtracted_Amount;
            TourneyPrizeExtracted_Currency = other.TourneyPrizeExtracted_Currency;

            KillPlayerCount = other.KillPlayerCount;
            ClientTourneyId = other.ClientTourneyId;
            Rating = other.Rating;
            RatingChange = other.RatingChange;
            // This is the last field, in the same order as DynamicCompare; keep the two lists
            // aligned when editing either one.
            ExchangeRateInfo_Common = other.ExchangeRateInfo_Common;
        }
    }
}
