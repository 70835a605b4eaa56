/*
 * Defines the common shape of HyperEV calculators and the static setup they share.
 * CreateCalculator fills a static map from normalized screen names to skins and a list of known
 * reservations, then returns the concrete calculator for the requested type. Callers then use the
 * Try methods: each folds an unknown reservation into COM, runs a capability check, calls the
 * abstract calculation and turns any exception into false. GetTournamentTypeHash turns tournament
 * attributes and the skin into an integer key, and HyperEvCore is the payout formula that
 * subclasses share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Extensions;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath
{
    public abstract class HyperEvCalculator
    {
        /// <summary>
        /// Both fields are static, so every calculator instance shares them. Each CreateCalculator
        /// call replaces both, which changes what calculators created earlier see.
        /// </summary>
        protected static List<PokerRoomReservationEnum> _reservations;
        protected static Dictionary<string, string> _skins;

        /// <summary>
        /// The Try methods for buy-ins, TBA, top-jack rejection and the jackpot check use this as
        /// their gate, while money net won and HyperEV use their own checks.
        /// </summary>
        public abstract bool CanCalculateCore(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        #region Common methodonly for standard way
        protected abstract bool CanCalculateMoneyNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        protected abstract bool CanCalculateHyperEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, decimal? chipEVWon);
        protected abstract decimal CalculateMoneyNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        protected abstract decimal CalculateHyperEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, decimal chipEVWon);
        protected abstract decimal CalculateHyperEvWonWithTopJack(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, decimal chipEVWon);
        protected abstract decimal RejectTopJack(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        protected abstract decimal CalculateBuyins(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        protected abstract decimal CalculateTBA(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        protected abstract bool CheckJackPot(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        #region Jackpot methods
        public abstract bool CanCalculateJackpotEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        public abstract bool CanCalculateJackpotNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        public abstract decimal? CalculateJackpotEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        public abstract decimal? CalculateJackpotNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        #endregion
        #endregion
        #region Creators
        /// <summary>
        /// Joins the fields into one string and hashes it. Both decimals are formatted with two
        /// places, so 1500 and 1500.00 give the same key.
        /// </summary>
        public static int GetTournamentTypeHash(
            PokerRoomEnum pokerRoom,
            PokerRoomReservationEnum pokerRoomReservation,
            string pokerRoomSkin,
            TournamentFlagEnum flags,
            TournamentSpeedEnum speed,
            decimal startStack,
            CurrencyEnum buyinCurrency,
            decimal buyinTotal)
        {
            return $"{pokerRoom}{pokerRoomReservation}{pokerRoomSkin}{flags}{speed}{startStack:F2}{buyinCurrency}{buyinTotal:F2}".GetHashCode();
        }
        public static int GetTournamentTypeHash(TournamentBase tournament, PokerRoomEnum pokerRoom, PokerRoomReservationEnum pokerRoomReservation)
        {
            // Normalized the same way as the keys built in CreateCalculator (trimmed and lower
            // case), so case and outer spaces don't affect the lookup. A screen name with no known
            // skin hashes with an empty skin.
            string name = tournament.ScreenName.Trim().ToLower();
            string skin = (_skins.ContainsKey(name)) ? _skins[name] : string.Empty;
            // For GGPoker the starting stack is left out of the key, so GGPoker tournaments that
            // differ only in stack hash alike.
            decimal ss = (pokerRoom == PokerRoomEnum.GGPoker) ? decimal.Zero : tournament.StartingStackSize;

            return GetTournamentTypeHash(pokerRoom, pokerRoomReservation, skin, tournament.TournamentFlag, tournament.TableSpeed, ss, tournament.Buyin.Currency.ToDomainCurrency(), tournament.Buyin.TotalBuyin());
        }
        /// <summary>
        /// Rebuilds the static skin map and reservation list before creating the calculator, so it
        /// must run before any Try method or the second hash overload. An unrecognized type returns
        /// null.
        /// </summary>
        public static HyperEvCalculator CreateCalculator(HyperEvCalculatorType type, List<ScreenNameDTO> screenNames, List<PoolContractDTO> poolContracts, List<TournamentDescriptionDTO> tournamentDescriptions)
        {
            _skins = new Dictionary<string, string>();
            // Maps each screen name's current name and up to three old names to its skin. Screen
            // names with a null or empty skin are skipped, and when names collide the first one
            // added keeps its skin.
            foreach (var x in screenNames)
            {
                string skin = x.PokerRoomSkin();
                if (string.IsNullOrEmpty(skin)) continue;

                string currentSN = x.Name.Trim().ToLower();
                if (!_skins.ContainsKey(currentSN))
                {
                    _skins.Add(currentSN, skin);
                }
                if (x.OldName != null)
                {
                    string old1SN = x.OldName.Trim().ToLower();
                    if (!_skins.ContainsKey(old1SN))
                    {
                        _skins.Add(old1SN, skin);
                    }
                }
                if (x.OldName2 != null)
                {
                    string old2SN = x.OldName2.Trim().ToLower();
                    if (!_skins.ContainsKey(old2SN))
                    {
                        _skins.Add(old2SN, skin);
                    }
                }
                if (x.OldName3 != null)
                {
                    string old3SN = x.OldName3.Trim().ToLower();
                    if (!_skins.ContainsKey(old3SN))
                    {
                        _skins.Add(old3SN, skin);
                    }
                }
            }

            // Only reservations that appear in some tournament description are honoured. The Try
            // methods map every other reservation to COM.
            _reservations = tournamentDescriptions.Select(x => x.Reservation).Distinct().ToList();

            switch (type)
            {
                case HyperEvCalculatorType.Default:
                    return new StandardHyperEvCalculator(screenNames, tournamentDescriptions);
                case HyperEvCalculatorType.Contract:
                    return new ContractHyperEvCalculator(poolContracts);
                default:
                    return null;
            }
        }
        #endregion
        #region Try
        /// <summary>
        /// All Try methods share one pattern. An unknown reservation becomes COM, a failed Can
        /// check returns false, and any exception is swallowed and reported as false with result 0.
        /// They throw if CreateCalculator has not run, because the static reservation list is still
        /// null.
        /// </summary>
        public bool TryCalculateMoneyNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0m;
            if (!_reservations.Contains(reservation)) reservation = PokerRoomReservationEnum.COM;
            try
            {
                if (!CanCalculateMoneyNetWon(tourn, pokerRoom, reservation)) return false;
                result = CalculateMoneyNetWon(tourn, pokerRoom, reservation);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool TryRejectTopJack(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0m;
            if (!_reservations.Contains(reservation)) reservation = PokerRoomReservationEnum.COM;
            try
            {
                // No dedicated check exists for top-jack rejection, so the core check gates it.
                if (!CanCalculateCore(tourn, pokerRoom, reservation)) return false;
                result = RejectTopJack(tourn, pokerRoom, reservation);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool TryCalculateHyperEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result, decimal? chipEVWon)
        {
            result = 0.0m;
            if (!_reservations.Contains(reservation)) reservation = PokerRoomReservationEnum.COM;
            try
            {
                if (!CanCalculateHyperEvWon(tourn, pokerRoom, reservation, chipEVWon)) return false;
                // Value throws InvalidOperationException for a null chip EV unless
                // CanCalculateHyperEvWon has already returned false, and the catch turns that
                // exception into false.
                result = CalculateHyperEvWon(tourn, pokerRoom, reservation, chipEVWon.Value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool TryCalculateHyperEvWonWithTopJack(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result, decimal? chipEVWon)
        {
            result = 0.0m;
            if (!_reservations.Contains(reservation)) reservation = PokerRoomReservationEnum.COM;
            try
            {
                // Uses the same check as TryCalculateHyperEvWon, and only the calculation called
                // afterwards differs.
                if (!CanCalculateHyperEvWon(tourn, pokerRoom, reservation, chipEVWon)) return false;
                result = CalculateHyperEvWonWithTopJack(tourn, pokerRoom, reservation, chipEVWon.Value);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool TryCalculateBuyins(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0m;
            if (!_reservations.Contains(reservation)) reservation = PokerRoomReservationEnum.COM;
            try
            {
                if (!CanCalculateCore(tourn, pokerRoom, reservation)) return false;
                result = CalculateBuyins(tourn, pokerRoom, reservation);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public bool TryCalculateTBA(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0m;
            if (!_reservations.Contains(reservation)) reservation = PokerRoomReservationEnum.COM;
            try
            {
                if (!CanCalculateCore(tourn, pokerRoom, reservation)) return false;
                result = CalculateTBA(tourn, pokerRoom, reservation);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// There is no out result here, so false covers a failed check, a thrown exception and a
        /// jackpot check that came back negative, and callers cannot tell these cases apart.
        /// </summary>
        public bool TryCheckJackPot(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            if (!_reservations.Contains(reservation)) reservation = PokerRoomReservationEnum.COM;
            try
            {
                if (!CanCalculateCore(tourn, pokerRoom, reservation)) return false;
                return CheckJackPot(tourn, pokerRoom, reservation);
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region HyperEvCore
        /// <summary>
        /// Calculates HyperEV using a standard algorithm.
        /// </summary>
        /// <param name="startingStackSize">Table starting stack</param>
        /// <param name="tableSize">Number of players per table</param>
        /// <param name="buyIn">Tournament buy-in cost</param>
        /// <param name="chipEv">Won chip equity</param>
        /// <param name="tba">Number of places paid in tournament</param>
        /// <param name="tbaAdjusted">Number of places paid in tournament adjusted to the top jack</param>
        /// <returns>HyperEV</returns>
        protected decimal HyperEvCore(decimal startingStackSize, int tableSize, decimal buyIn, decimal chipEv, double tba, double tbaAdjusted)
        {
            // The player's chip share after chipEv, (stack + chipEv) / (stack · tableSize), is
            // paid tbaAdjusted buy-ins, and the rest of the table's chips are paid half of (tba −
            // tbaAdjusted) buy-ins; the buy-in is then subtracted. Example: stack 500, table 3,
            // buy-in 10, chipEv 100, tba 3 and tbaAdjusted 2.5 give 600/1500·2.5·10 +
            // 900/1500·0.5/2·10 − 10 = 10 + 1.5 − 10 = 1.5. A zero stack or table size divides by
            // zero.
            return (startingStackSize + chipEv) / (startingStackSize * tableSize) * (decimal)tbaAdjusted * buyIn
                + (startingStackSize * tableSize - startingStackSize - chipEv) / (startingStackSize * tableSize) *
                (decimal)(tba - tbaAdjusted) / 2 * buyIn - buyIn;
        }
        #endregion
    }
}
