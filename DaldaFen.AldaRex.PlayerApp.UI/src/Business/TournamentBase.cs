/*
 * Holds one tournament's data for the player app: identity, buy-in, timing, hand counts and chip
 * or EV results. TournamentBase exposes most identity fields with protected setters, so only it
 * and derived types can set them. Its constructor builds a TournamentSummary, which in turn builds
 * its two TournCalcSummary records, so a new instance has the whole nested structure non-null.
 * TournamentChartPoint derives from TournamentBase, adds the chart values, and copies a source
 * tournament field by field into that already-built structure.
 */
using System;
using DaldaFen.AldaRex.CRM.Domain;
using HandHistories.Objects.GameDescription;

#region Business

namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    /// <summary>
    ///     Классы вынесены в отдельный файл специально для переноса/шаринга между проектами.
    /// </summary>
    public class TournamentBase
    {
        //правдивый ли у торнея самый первых the most valuable player стек в начале
        public virtual bool? IsReliable { get; set; } = false;

        /// <summary>
        /// Creating Summary here means every instance starts with a non-null Summary;
        /// TournamentChartPoint.Copy writes straight into it and depends on this.
        /// </summary>
        public TournamentBase()
        {
            Summary = new TournamentSummary();
        }

        /// <summary>
        ///     Ид турнира
        /// </summary>
        public virtual long Number { get; protected set; }

        /// <summary>
        /// Nullable, so a tournament with no session value keeps null rather than 0.
        /// </summary>
        public virtual long? SessionCode { get; protected set; }

        /// <summary>
        ///     screen name игрока за которого участвовал в турнире
        /// </summary>
        public virtual string ScreenName { get; protected set; }

        /// <summary>
        ///     Взнос
        /// </summary>
        public virtual Buyin Buyin { get; protected set; }

        /// <summary>
        ///     Покер рум
        /// </summary>
        public virtual SiteName PokerRoom { get; set; }

        /// <summary>
        ///     Время создания турнира
        /// </summary>
        public virtual DateTime FirstHandDateTime { get; protected set; }

        /// <summary>
        ///     Время окончания турнира (время последней руки)
        /// </summary>
        public virtual DateTime LastHandDateTime { get; protected set; }

        /// <summary>
        ///     Флаги турнира (hu, sng, reg)
        /// </summary>
        public virtual TournamentFlagEnum TournamentFlag { get; protected set; }

        /// <summary>
        ///     Скорость турнира.
        /// </summary>
        public virtual TournamentSpeedEnum TableSpeed { get; protected set; }

        /// <summary>
        /// Not nullable, so it reads as 0 until a derived type sets it.
        /// </summary>
        public virtual decimal StartingStackSize { get; protected set; }

        public virtual double? Multiplier { get; set; }

        public virtual int? MultiplierError { get; set; }

        public virtual long? LastHandNumber { get; protected set; }

        /// <summary>
        ///     Закончил ли принимать руки по турниру.
        /// </summary>
        public virtual bool IsComplete { get; set; }

        /// <summary>
        ///     Нужна чтобы отображать формулу, если есть отметчик на руку и диффЕВ по которой считался.
        /// </summary>
        public virtual PoolFormula? PoolFormula { get; set; }

        public virtual IPokerSplit? IPokerSplit { get; set; }

        /// <summary>
        ///     Кол-во рук по турниру.
        /// </summary>
        public virtual int HandsCount { get; protected set; }

        public virtual decimal? MoneyNetWon { get; set; }

        public virtual decimal? CustomNetWon { get; set; }

        /// <summary>
        /// The protected setter lets outside code change the summary's values but not swap the
        /// object; only this class or a subclass can replace it.
        /// </summary>
        public virtual TournamentSummary Summary { get; protected set; }

        public virtual VerificationEnum HHCalcVerification { get; set; }

        public virtual ImportDataSource HandHistoryVer { get; set; }

        public virtual ImportDataSource AuditVer { get; set; }

        public virtual string GameName { get; set; }

        /// <summary>
        /// Nullable with no initializer, so it starts as null, unlike IsReliable, which starts as
        /// false.
        /// </summary>
        public virtual bool? IsCalcError { get; set; }
    }

    /// <summary>
    ///     Summary запись по турнам.
    /// </summary>
    public class TournamentSummary
    {
        /// <summary>
        /// Both nested records are created up front, so code reading AllCalcSummary or
        /// ReliableCalcSummary on a new summary does not need a null check.
        /// </summary>
        public TournamentSummary()
        {
            AllCalcSummary = new TournCalcSummary();
            ReliableCalcSummary = new TournCalcSummary();
        }

        public int? AlgorithmMode { get; set; }


        /// <summary>
        /// All result values here are nullable, so "not calculated" stays null and is kept apart
        /// from a real result of 0.
        /// </summary>
        public virtual decimal? ChipNetWon { get; set; }
        public virtual decimal? ChipNetWonShowdown { get; set; }
        public virtual decimal? ChipNetWonNoShowdown { get; set; }
        public virtual decimal? ChipEvWon { get; set; }
        public virtual decimal? HyperEvWon { get; set; }

        public virtual decimal? HyperEvWonWithTopJack { get; set; }

        /// <summary>
        ///     От ton_CustomEV
        /// </summary>
        public virtual decimal? CustomEV { get; set; }

        /// <summary>
        /// The only non-nullable amount in the summary, so a missing value reads as 0.
        /// </summary>
        public virtual decimal Buyins { get; set; }

        public virtual decimal? WinamaxJackpotEvWon { get; set; }
        public virtual decimal? WinamaxJackpotNetWon { get; set; }


        /// <summary>
        /// Public setter: a caller can assign null here, and TournamentChartPoint.Copy would then
        /// throw a NullReferenceException when it reads this record from the source.
        /// </summary>
        public virtual TournCalcSummary AllCalcSummary { get; set; }

        /// <summary>
        ///     Доп информация для вывода. В расчете все рассчиталось по правдивому анте.
        ///     ! В данной записи WinamaxH2H+ и Sunday Million Shadow queue jackpot не отображается.
        /// </summary>
        public virtual TournCalcSummary ReliableCalcSummary { get; set; }
    }

    /// <summary>
    /// A plain set of five nullable values, used twice by TournamentSummary: once as AllCalcSummary
    /// and once as ReliableCalcSummary.
    /// </summary>
    public class TournCalcSummary
    {
        public virtual decimal? PoolNW { get; set; }
        public virtual decimal? PoolEV { get; set; }
        public virtual decimal? NetWon { get; set; }
        public virtual decimal? HyperEV { get; set; }
        public virtual decimal? EvChips { get; set; }
    }


    /// <summary>
    /// A chart point that is itself a full tournament, so chart code can read both the plotted
    /// values and the tournament fields from one object.
    /// </summary>
    public class TournamentChartPoint : TournamentBase, IRealValueChartPoint
    {
        /// <summary>
        /// The base constructor still runs, so Summary and its nested records exist even though no
        /// fields are copied.
        /// </summary>
        public TournamentChartPoint()
        {
        }

        /// <summary>
        /// The base constructor runs before this body, so Summary already exists when Copy writes
        /// into it; tourn must not be null.
        /// </summary>
        public TournamentChartPoint(TournamentBase tourn)
        {
            Copy(tourn);
        }

        /// <summary>
        /// Copy does not set ArgMember, ValueMember or RealValue, so they stay 0 until a caller
        /// assigns them.
        /// </summary>
        public double ArgMember { get; set; }

        public double ValueMember { get; set; }

        public double RealValue { get; set; }

        /// <summary>
        /// Values go into this instance's own Summary objects rather than sharing the source's, so
        /// later writes to tourn.Summary do not change this point. Members it does not assign keep
        /// their defaults: PoolFormula, IPokerSplit, HHCalcVerification, HandHistoryVer, AuditVer,
        /// GameName, IsCalcError and the two Winamax jackpot values.
        /// </summary>
        private void Copy(TournamentBase tourn)
        {
            Number = tourn.Number;
            SessionCode = tourn.SessionCode;
            HandsCount = tourn.HandsCount;
            Summary.Buyins = tourn.Summary.Buyins;
            ScreenName = tourn.ScreenName;
            Summary.AlgorithmMode = tourn.Summary.AlgorithmMode;
            Summary.ChipNetWon = tourn.Summary.ChipNetWon;
            Summary.ChipNetWonShowdown = tourn.Summary.ChipNetWonShowdown;
            Summary.ChipNetWonNoShowdown = tourn.Summary.ChipNetWonNoShowdown;
            Summary.ChipEvWon = tourn.Summary.ChipEvWon;
            Summary.HyperEvWon = tourn.Summary.HyperEvWon;
            Summary.HyperEvWonWithTopJack = tourn.Summary.HyperEvWonWithTopJack;
            MoneyNetWon = tourn.MoneyNetWon;
            PokerRoom = tourn.PokerRoom;
            Buyin = tourn.Buyin;
            TournamentFlag = tourn.TournamentFlag;
            TableSpeed = tourn.TableSpeed;
            StartingStackSize = tourn.StartingStackSize;
            FirstHandDateTime = tourn.FirstHandDateTime;
            LastHandDateTime = tourn.LastHandDateTime;

            Summary.CustomEV = tourn.Summary.CustomEV;
            CustomNetWon = tourn.CustomNetWon;
            IsReliable = tourn.IsReliable;

            LastHandNumber = tourn.LastHandNumber;

            Multiplier = tourn.Multiplier;
            MultiplierError = tourn.MultiplierError;
            IsComplete = tourn.IsComplete;
            // Reads the source's nested records directly, so tourn.Summary, AllCalcSummary and
            // ReliableCalcSummary must all be non-null.
            Summary.AllCalcSummary.EvChips = tourn.Summary.AllCalcSummary.EvChips;
            Summary.AllCalcSummary.PoolEV = tourn.Summary.AllCalcSummary.PoolEV;
            Summary.AllCalcSummary.PoolNW = tourn.Summary.AllCalcSummary.PoolNW;
            Summary.ReliableCalcSummary.EvChips = tourn.Summary.ReliableCalcSummary.EvChips;
            Summary.ReliableCalcSummary.PoolEV = tourn.Summary.ReliableCalcSummary.PoolEV;
            Summary.ReliableCalcSummary.PoolNW = tourn.Summary.ReliableCalcSummary.PoolNW;
            Summary.AllCalcSummary.HyperEV = tourn.Summary.AllCalcSummary.HyperEV;
            Summary.AllCalcSummary.NetWon = tourn.Summary.AllCalcSummary.NetWon;
            Summary.ReliableCalcSummary.HyperEV = tourn.Summary.ReliableCalcSummary.HyperEV;
            Summary.ReliableCalcSummary.NetWon = tourn.Summary.ReliableCalcSummary.NetWon;
        }
    }
}

#endregion
