/*
 * Estimates a player's share of a pool period's payout and the resulting transaction amount from
 * hyper EV, buy-ins and pool totals. Instances come from Create, which wraps the class in a
 * DevExpress POCO proxy, so setting an annotated property runs UpdateRoom, RefreshStakeList,
 * OnPoolDataChanged, CheckEuroCurrency or Calculate. With no room selected, UpdateRoom fills in
 * tournament count, chip EV, net won, hyper EV and buy-ins. It takes them from the player's own
 * tournaments or from the cached contract tournaments of the selected period. With a room and
 * stake chosen, Calculate derives hyper EV from the stake instead, and every path ends in
 * Calculate combining the figures into Profit and Transaction in the display currency.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Helpers;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.Business.AutoMap;
using DaldaFen.AldaRex.PlayerApp.UI.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels
{
    public class PoolProfitCalculatorViewModel
    {
        /// <summary>
        /// The player's own tournaments passed to Create; UpdateRoom aggregates them when the
        /// Session result is chosen or the selected pool has no contract tournaments.
        /// </summary>
        private List<TournamentBase> _tourns;
        /// <summary>
        /// Every known tournament description, loaded once in the constructor; the reservation
        /// choices come from it and RefreshStakeList filters it per room.
        /// </summary>
        private List<TournamentDescriptionDTO> _allStakes;
        /// <summary>
        /// Set by SetPoolData while it writes several Calculate-bound pool properties, so Calculate
        /// returns at once instead of running on half-updated pool figures.
        /// </summary>
        private bool _skipUpdate;
        /// <summary>
        /// Builds a log prefix of class, method and managed thread id, used when loading pool
        /// periods fails.
        /// </summary>
        private string Tag(string funcName) => $"[{nameof(PoolProfitCalculatorViewModel)}.{funcName}] [Thread id: {Thread.CurrentThread.ManagedThreadId}]";
        /// <summary>
        /// The current pool period and the five before it, or empty when loading failed;
        /// OnSelectedPeriodChanged looks periods up here by name.
        /// </summary>
        private List<PoolPeriodDTO> _poolPeriods { get; set; }

        public static PoolProfitCalculatorViewModel Create(List<TournamentBase> tourns, bool useEuroCurrency)
        {
            // ViewModelSource.Create builds the DevExpress POCO subclass whose virtual properties
            // raise change notifications and run the BindableProperty and On...Changed callbacks;
            // a plain instance would have none of that behaviour.
            return ViewModelSource.Create(() => new PoolProfitCalculatorViewModel(tourns, useEuroCurrency));
        }
        public virtual String EvToolTip { get; set; } = "EV without top jackpot with multiplier's setting";
        /// <summary>
        /// Dollars per euro: euro amounts are multiplied by it to get dollars and dollar amounts
        /// divided by it to get euros, so at 1.25 a 10 EUR buy-in counts as 12.50 USD. It stays 1
        /// until a pool period supplies a non-zero rate.
        /// </summary>
        public virtual Decimal EurRate { get; set; } = 1M;
        protected PoolProfitCalculatorViewModel(List<TournamentBase> tourns, bool useEuroCurrency)
        {
            _tourns = tourns;
            _poolPeriods = GetPoolPeriods();

            // Custom always comes first, so index 1 is the newest pool period when any were
            // loaded; with none the selection falls back to Custom and the pool figures are left
            // for the user to enter.
            var periodsNames = new List<string> {"Custom"};
            periodsNames.AddRange(_poolPeriods.Select(x => x.Name));
            PoolPeriods = periodsNames.ToList();
            SelectedPeriod = PoolPeriods.Count > 1 ? PoolPeriods[1] : PoolPeriods.First();

            Rooms = new List<PokerRoomEnum> { PokerRoomEnum.PokerStars, PokerRoomEnum.PartyPoker, PokerRoomEnum.Winamax };
            _allStakes = DomainTournamentHelper.DomainTournamentDescriptions.ToList();

            // Reservations are the distinct values found among all stakes; First throws unless at
            // least one stake has the COM reservation.
            Reservation = _allStakes.Select(x => x.Reservation).Distinct().ToList();
            SelectedReservation = Reservation.First(x => x == PokerRoomReservationEnum.COM);
            UseEuroCurrency = useEuroCurrency;
            // SelectedRoom is still null here, so this fills the initial figures from session or
            // contract data rather than from a stake.
            UpdateRoom();
        }
        public virtual List<PokerRoomEnum> Rooms { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(UpdateRoom))]
        public virtual PokerRoomEnum? SelectedRoom { get; set; }

        public virtual List<PokerRoomReservationEnum> Reservation { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(RefreshStakeList))]
        public virtual PokerRoomReservationEnum SelectedReservation { get; set; }

        public virtual List<string> PoolPeriods { get; set; }
        public virtual string SelectedPeriod { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = nameof(OnPoolDataChanged))]
        public virtual PoolPeriodDTO SelectedPoolPeriod { get; set; }

        public virtual List<TournamentDescriptionDTO> Stakes { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(CheckEuroCurrency))]
        public virtual TournamentDescriptionDTO SelectedStake { get; set; }
        public virtual ResultEnum SelectedResult { get; set; }
        public virtual bool IsSelectedPoolClosed { get; set; }

        [BindableProperty(OnPropertyChangedMethodName = nameof(Calculate))]
        public virtual int TourneysCount { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(Calculate))]
        public virtual decimal ChipEV { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(Calculate))]
        public virtual decimal NetWon { get; set; }
        public virtual decimal NetWonUsd { get; set; }

        public virtual decimal BuyinsUSD { get; set; }
        public virtual decimal HyperEV { get; set; }
        public virtual decimal HyperEvUSD { get; set; }
        public virtual decimal Profit { get; set; }
        public virtual decimal Transaction { get; set; }
        public virtual bool UseEuroCurrency { get; set; }

        /// <summary>
        /// Inverse rate rounded to four places, e.g. EurRate 1.08 gives 0.9259; an EurRate of zero
        /// would throw DivideByZeroException.
        /// </summary>
        public virtual decimal UsdRate => Math.Round(1 / EurRate, 4);

        [BindableProperty(OnPropertyChangedMethodName = nameof(Calculate))]
        public virtual decimal PoolBuyin { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(Calculate))]
        public virtual decimal PoolEvWinnings { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(Calculate))]
        public virtual decimal PoolEV { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(Calculate))]
        public virtual decimal PoolProfit { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(Calculate))]
        public virtual decimal PoolScam { get; set; }
        [BindableProperty(OnPropertyChangedMethodName = nameof(Calculate))]
        public virtual decimal PoolAddedCash { get; set; }

        /// <summary>
        /// Both return null here; the POCO proxy can supply the services, and callers use
        /// null-conditional access so nothing is shown when they are absent.
        /// </summary>
        protected virtual IMessageBoxService MessageBoxService { get { return null; } }
        protected virtual IDispatcherService DispatcherService { get { return null; } }

        /// <summary>
        /// Calculate on-the-fly - fired when user changes data
        /// </summary>
        public void Calculate()
        {
            // The pool-figure setters call back into Calculate, so this guard lets SetPoolData
            // assign them as one batch.
            if (_skipUpdate) return;
            // Without both a room and a stake, HyperEV, BuyinsUSD and NetWonUsd keep the values
            // UpdateRoom last set, and only the pool formula below runs.
            if (SelectedRoom != null && SelectedStake != null)
            {
                // A tournament built from the stake's last multiplier setup and carrying the
                // entered chip EV is what the two hyper EV calculators are given.
                var tournament = new TournamentDTO
                {
                    Number = SelectedStake.MultipliersSetups.Last().FirstTournNumber,
                    Flags = SelectedStake.Flags,
                    Speed = SelectedStake.Speed,
                    Buyin = new BuyinDTO
                    {
                        PrizePoolValue = SelectedStake.BuyinPrizePool(SelectedStake.MultipliersSetups.Last().FirstTournNumber),
                        RakeValue = SelectedStake.BuyinRake(SelectedStake.MultipliersSetups.Last().FirstTournNumber),
                        Currency = SelectedStake.BuyinCurrency,
                    },
                    Summary = new TournSummaryDTO
                    {
                        ChipEvWon = ChipEV
                    },
                    ScreenName = new ScreenNameDTO
                    {
                        Name = "",
                        PokerRoom = SelectedStake.PokerRoom,
                        PokerRoomReservation = SelectedStake.Reservation
                    },
                    StartingStackSize = SelectedStake.StartingStackSize
                };

                decimal evDd;
                // The default calculator's result is only a fallback: the contract calculator is
                // tried first, and when both fail the hyper EV counts as zero.
                decimal? zachowawczyDd = SettingsViewModel.DefaultCalculator.TryCalculateHyperEvWon(tournament.ToDomain(), SelectedStake.PokerRoom, SelectedStake.Reservation, out evDd, ChipEV) ? (decimal?)evDd : null;
                decimal evCd;
                var hyper = SettingsViewModel.ContractCalculator.TryCalculateHyperEvWon(tournament.ToDomain(), SelectedStake.PokerRoom, SelectedStake.Reservation, out evCd, ChipEV) ? (decimal?)evCd : zachowawczyDd;
                // Per-tournament EV is scaled by the tournament count and brought into the display
                // currency, e.g. 0.40 USD EV over 500 tournaments shown in euros at EurRate 1.25
                // gives 160.
                HyperEV = (hyper ?? 0.0M) * TourneysCount * DisplayCurrencyRate(SelectedStake.BuyinCurrency);

                // Buy-ins are always summed in dollars: prize pool plus rake per tournament times
                // the count, multiplied by EurRate for euro stakes.
                BuyinsUSD = (SelectedStake.BuyinPrizePool(SelectedStake.MultipliersSetups.Last().FirstTournNumber) + SelectedStake.BuyinRake(SelectedStake.MultipliersSetups.Last().FirstTournNumber)) * TourneysCount * (SelectedStake.BuyinCurrency == CurrencyEnum.EUR ? EurRate : 1.0M);
                // NetWon is treated as being in the stake's currency here and converted to
                // dollars.
                NetWonUsd = NetWon * (SelectedStake.BuyinCurrency == CurrencyEnum.EUR ? EurRate : 1M);
            }

            // HyperEV is held in the display currency, so it is turned back into dollars before
            // entering the pool formula.
            HyperEvUSD = HyperEV * (UseEuroCurrency ? EurRate : 1M);
            // The player's share is their EV winnings (hyper EV plus buy-ins) over the pool's EV
            // winnings, applied to the pool payout total (profit, buy-ins, added cash, scam),
            // minus buy-ins. E.g. 1050 over 10500 is 0.1; times 11000 is 1100; minus 1000 gives
            // Profit 100, and with NetWonUsd 60 Transaction is 40. A zero PoolEvWinnings yields
            // zeros instead of dividing by zero.
            if (PoolEvWinnings != 0)
            {
                Profit = ((HyperEvUSD + BuyinsUSD) / PoolEvWinnings) * (PoolProfit + PoolBuyin + PoolAddedCash + PoolScam) - BuyinsUSD;
                Transaction = Profit - NetWonUsd;
            }
            else
            {
                Profit = 0.0M;
                Transaction = 0.0M;
            }

            // Profit and Transaction are computed in dollars and shown in euros when
            // UseEuroCurrency is set, e.g. 100 at EurRate 1.25 becomes 80.
            Profit = Profit * (UseEuroCurrency ? (1 / EurRate) : 1M);
            Transaction = Transaction * (UseEuroCurrency ? (1 / EurRate) : 1M);
        }

        public void UpdateRoom()
        {
            // One room gets a tooltip naming its excluded multipliers; every other room, and no
            // room, gets the generic text.
            if (SelectedRoom == PokerRoomEnum.Winamax)
            {
                EvToolTip = "EV without x1000, x10000 with multiplier's setting";
            }
            else
            {
                EvToolTip = "EV without top jackpot with multiplier's setting";
            }
            // With a room chosen the figures come from the stake and user input, so only the stake
            // list is refreshed; Calculate runs once a stake is picked.
            if (SelectedRoom != null)
            {
                RefreshStakeList();
                return;
            }

            // Contract tournaments of the selected period from the cached contracts. The query is
            // lazy, so each Count and Sum below reads the cache again.
            var tourns = PlayerProfile.Instance.GetCachedPlayerPoolContracts().Where(x => x.PoolId == SelectedPoolPeriod?.Id).SelectMany(x => x.Tournaments);
            // Falls back to the player's own tournaments when the Session result is selected or
            // when the selected pool has no contract tournaments.
            if (SelectedResult == ResultEnum.Session || tourns.Count() == 0)
            {
                // Each setter of TourneysCount, ChipEV and NetWon triggers Calculate on partly
                // updated values; the Calculate call at the end of this method produces the final
                // figures.
                TourneysCount = _tourns.Count;
                // Average chip EV per tournament, missing values counted as zero and an empty list
                // giving zero.
                ChipEV = TourneysCount != 0 ? _tourns.Sum(x => x.Summary.ReliableCalcSummary.EvChips ?? 0.0M) / TourneysCount : 0.0M;
                // Once the player has any cached pool contract, the pool-specific net won and EV
                // are summed; otherwise the plain net won and hyper EV are.
                if (PlayerProfile.Instance.GetCachedPlayerPoolContracts().Count > 0)
                {
                    NetWon = _tourns.Sum(x =>
                    {
                        var value = x.Summary.ReliableCalcSummary.PoolNW ?? 0.0M;
                        decimal crr = 1M;
                        // Each amount is converted to the display currency: a dollar result shown
                        // in euros is divided by EurRate, a euro result shown in dollars is
                        // multiplied, e.g. 10 USD at 1.25 becomes 8 EUR.
                        if (UseEuroCurrency && x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.USD) crr = (1 / EurRate);
                        if (!UseEuroCurrency && x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.EURO) crr = EurRate;
                        return value * crr;

                    });
                    HyperEV = _tourns.Sum(x =>
                    {
                        var value = x.Summary.ReliableCalcSummary.PoolEV ?? 0.0M;
                        decimal crr = 1M;
                        if (UseEuroCurrency && x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.USD) crr = (1 / EurRate);
                        if (!UseEuroCurrency && x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.EURO) crr = EurRate;
                        return value * crr;
                    });
                }
                else
                {
                    NetWon = _tourns.Sum(x =>
                    {
                        var value = x.Summary.ReliableCalcSummary.NetWon ?? 0.0M;
                        decimal crr = 1M;
                        if (UseEuroCurrency && x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.USD) crr = (1 / EurRate);
                        if (!UseEuroCurrency && x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.EURO) crr = EurRate;
                        return value * crr;

                    });
                    HyperEV = _tourns.Sum(x =>
                    {
                        var value = x.Summary.ReliableCalcSummary.HyperEV ?? 0.0M;
                        decimal crr = 1M;
                        if (UseEuroCurrency && x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.USD) crr = (1 / EurRate);
                        if (!UseEuroCurrency && x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.EURO) crr = EurRate;
                        return value * crr;
                    });
                }

                // Buy-ins stay in dollars whatever the display currency, since the pool formula in
                // Calculate works in dollars.
                BuyinsUSD = _tourns.Sum(x => x.Buyin.TotalBuyin() * (x.Buyin.Currency == HandHistories.Objects.GameDescription.Currency.EURO ? EurRate : 1.0M));
                // NetWon holds display-currency amounts at this point, so only euro display needs
                // conversion back to dollars.
                NetWonUsd = NetWon * (UseEuroCurrency ? EurRate : 1M);
            }
            else
            {
                // A closed pool reads ClosedPoolContractDetails and an open one
                // PoolContractDetails; every figure below makes the same choice.
                TourneysCount = IsSelectedPoolClosed ?
                    tourns.Sum(x=>x.ClosedPoolContractDetails.GamesCount) :
                    tourns.Sum(x => x.PoolContractDetails.GamesCount);
                var chipEvWon = IsSelectedPoolClosed ?
                    tourns.Sum(x => x.ClosedPoolContractDetails.ChipEvWon) :
                    tourns.Sum(x => x.PoolContractDetails.ChipEvWon);
                // Chip EV per game, e.g. 3000 chips over 60 games gives 50; zero games gives zero.
                ChipEV = TourneysCount != 0 ? chipEvWon / TourneysCount : 0.0M;
                // Hyper EV is converted to the display currency per tournament by its own buy-in
                // currency, while NetWon below is summed as stored.
                HyperEV = IsSelectedPoolClosed ?
                    tourns.Sum(x => x.ClosedPoolContractDetails.EvDealHyperEvWonCustom * DisplayCurrencyRate(x.Description.BuyinCurrency)) :
                    tourns.Sum(x => x.PoolContractDetails.EvDealHyperEvWonCustom * DisplayCurrencyRate(x.Description.BuyinCurrency));
                NetWon = IsSelectedPoolClosed ? 
                    tourns.Sum(x => x.ClosedPoolContractDetails.EvDealMoneyNetWonCustom) :
                    tourns.Sum(x => x.PoolContractDetails.EvDealMoneyNetWonCustom);

                // Buy-ins and net won are brought to dollars per tournament, euro stakes
                // multiplied by EurRate.
                BuyinsUSD = IsSelectedPoolClosed ? 
                    tourns.Sum(x => x.ClosedPoolContractDetails.Buyins * (x.Description.BuyinCurrency == CurrencyEnum.EUR ? EurRate : 1.0M)) :
                    tourns.Sum(x => x.PoolContractDetails.Buyins * (x.Description.BuyinCurrency == CurrencyEnum.EUR ? EurRate : 1.0M));

                NetWonUsd = IsSelectedPoolClosed ? 
                    tourns.Sum(x => x.ClosedPoolContractDetails.EvDealMoneyNetWonCustom * (x.Description.BuyinCurrency == CurrencyEnum.EUR ? EurRate : 1.0M)) :
                    tourns.Sum(x => x.PoolContractDetails.EvDealMoneyNetWonCustom * (x.Description.BuyinCurrency == CurrencyEnum.EUR ? EurRate : 1.0M));
            }

            // Runs the pool formula once on the complete set of figures.
            Calculate();
        }

        public void RefreshStakeList()
        {
            // Without a room no stake list is built, and the previous Stakes list is left as it
            // was.
            if (SelectedRoom == null) return;

            // Only SpinAndGo-flagged descriptions of the chosen room are offered.
            var stakes = _allStakes.Where(x => x.PokerRoom == SelectedRoom && x.Flags == TournamentFlagEnum.SpinAndGo);

            // Reservation narrows the list only for the room checked here; other rooms list stakes
            // of every reservation.
            if (SelectedRoom == PokerRoomEnum.PokerStars)
            {
                if (SelectedReservation == PokerRoomReservationEnum.COM)
                {
                    // For PokerStars COM, only dollar stakes are listed.
                    stakes = stakes.Where(x => x.Reservation == PokerRoomReservationEnum.COM && x.BuyinCurrency == CurrencyEnum.USD);
                }
                else
                {
                    stakes = stakes.Where(x => x.Reservation == SelectedReservation);

                }
            }
            // Cheapest stakes first by total buy-in. SelectedStake is not cleared here, so it may
            // not be in the new list.
            Stakes = stakes.OrderBy(x => x.BuyinTotalValue).ToList();
        }

        public void OnUseEuroCurrencyChanged()
        {
            // Called by the POCO naming convention when UseEuroCurrency changes. Without a room
            // the aggregated figures depend on the display currency and are rebuilt first; with a
            // room Calculate alone applies the new currency.
            if (SelectedRoom == null) UpdateRoom();
            Calculate();
        }
        public void OnPoolDataChanged()
        {
            // The Custom period sets SelectedPoolPeriod to null, and the pool figures then stay as
            // the user entered them.
            if (SelectedPoolPeriod == null) return;

            // A zero rate in the settings is ignored, keeping the previous EurRate so UsdRate and
            // the euro conversions never divide by zero from this source.
            if (SelectedPoolPeriod.Settings.ExchangeRateEURUSD != 0) EurRate = (decimal)SelectedPoolPeriod.Settings.ExchangeRateEURUSD;

            // Pool figures are loaded before UpdateRoom and Calculate, which both read them;
            // UpdateRoom is needed only without a room, because contract tournaments are filtered
            // by this period's id.
            SetPoolData();
            if (SelectedRoom == null) UpdateRoom();
            Calculate();
        }

        public void CheckEuroCurrency()
        {
            // A stake sets the display currency to its own buy-in currency; a null stake or any
            // other currency leaves UseEuroCurrency unchanged.
            if (SelectedStake != null)
            {
                if (SelectedStake.BuyinCurrency == CurrencyEnum.EUR) UseEuroCurrency = true;
                if (SelectedStake.BuyinCurrency == CurrencyEnum.USD) UseEuroCurrency = false;
            }
            Calculate();
        }

        public void SetPoolData()
        {
            // Requires a non-null SelectedPoolPeriod. Each of the six pool setters calls
            // Calculate, which the flag suppresses; callers recalculate afterwards.
            _skipUpdate = true;
            if (IsSelectedPoolClosed)
            {
                PoolBuyin = SelectedPoolPeriod.ClosedResult.ReliableBuyin;
                PoolEV = SelectedPoolPeriod.ClosedResult.ReliableEV;
                PoolProfit = SelectedPoolPeriod.ClosedResult.ReliableProfit;
                PoolEvWinnings = SelectedPoolPeriod.ClosedResult.ReliableEvWinnings;
            }
            else
            {
                PoolBuyin = SelectedPoolPeriod.Result.ReliableBuyin;
                PoolEV = SelectedPoolPeriod.Result.ReliableEV;
                PoolProfit = SelectedPoolPeriod.Result.ReliableProfit;
                PoolEvWinnings = SelectedPoolPeriod.Result.ReliableEvWinnings;
            }
            // Scam and added cash come from the period settings whether the pool is closed or not.
            PoolScam = SelectedPoolPeriod.Settings.Scam;
            PoolAddedCash = SelectedPoolPeriod.Settings.NetWonAddOn;
            _skipUpdate = false;
        }

        public void OnSelectedPeriodChanged()
        {
            // IsSelectedPoolClosed is set before SelectedPoolPeriod because assigning the period
            // runs OnPoolDataChanged, whose SetPoolData reads it to choose between the closed and
            // open results. A period counts as closed once its ClosedResult has a calculation
            // date.
            if (SelectedPeriod != "Custom")
            {
                var poolPeriodSelected = _poolPeriods.FirstOrDefault(x => x.Name == SelectedPeriod);
                IsSelectedPoolClosed = poolPeriodSelected.ClosedResult.LastCalculatedDate.HasValue;
                SelectedPoolPeriod = poolPeriodSelected;
            }
            else
            {
                // Custom clears the period, so OnPoolDataChanged returns early and the pool
                // figures are left for manual entry.
                IsSelectedPoolClosed = false;
                SelectedPoolPeriod = null;
            }
        }

        public void OnSelectedResultChanged()
        {
            // Clearing stake and room returns the view to aggregated figures; UpdateRoom is called
            // explicitly because the SelectedRoom callback may not fire when the room was already
            // null.
            SelectedStake = null;
            SelectedRoom = null;
            UpdateRoom();
        }

        /// <summary>
        /// The factor that brings an amount in a stake's currency into the display currency: a euro
        /// amount shown in dollars is multiplied by EurRate, a dollar amount shown in euro is
        /// divided by it, and any other pairing is left as it is.
        /// </summary>
        private decimal DisplayCurrencyRate(CurrencyEnum stakeCurrency)
        {
            return stakeCurrency == CurrencyEnum.EUR && !UseEuroCurrency ? EurRate : stakeCurrency == CurrencyEnum.USD && UseEuroCurrency ? (1 / EurRate) : 1M;
        }

        private List<PoolPeriodDTO> GetPoolPeriods()
        {
            List<PoolPeriodDTO> poolPeriods = new List<PoolPeriodDTO>();
            try
            {
                // Offsets 0 to -5 select the current pool period and the five before it, kept
                // newest first.
                var curr = PlayerProfile.Instance.GetPoolPeriod(0);
                var one = PlayerProfile.Instance.GetPoolPeriod(-1);
                var two = PlayerProfile.Instance.GetPoolPeriod(-2);
                var three = PlayerProfile.Instance.GetPoolPeriod(-3);
                var four = PlayerProfile.Instance.GetPoolPeriod(-4);
                var five = PlayerProfile.Instance.GetPoolPeriod(-5);

                // The list is assigned only after all six calls return, so a failure in any of
                // them leaves it empty.
                poolPeriods = new List<PoolPeriodDTO> { curr, one, two, three, four, five };

                PlayerProfile.Instance.GetPlayerPoolContracts(0);
            }
            catch (Exception ex)
            {
                // The error is logged and shown through the dispatcher, and construction continues
                // with only the Custom period.
                _logger.Error(ex, Tag(nameof(GetPoolPeriods)) + " Failed to get pool periods.");
                DispatcherService?.BeginInvoke(() => MessageBoxService?.ShowMessage(ex.Message, "Ouch, error!"));
            }
            return poolPeriods;
        }
        /// <summary>
        /// Shared logger for the class, used when loading pool periods fails.
        /// </summary>
        static HTLogger _logger = AppGlobal.Loggers.BaseLogger;

    }
}
