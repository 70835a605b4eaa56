/*
 * Defines the common entry point for per-tournament money, HyperEV, buyin, TBA and jackpot
 * calculations. A static factory loads the reservations found in tournament descriptions into a
 * field shared by all instances. It then builds either a standard calculator from screen names and
 * descriptions or a contract calculator from a player's pool contracts. Each public Try method
 * maps an unknown reservation to the enum default and runs the matching abstract check; only if
 * that check passes does it call the abstract calculation, and any exception becomes a false
 * result. HyperEvCore holds the shared formula that turns chip EV and TBA coefficients into money.
 */
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Core;
using DaldaFen.AldaRex.CRM.Domain.Persistence;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public abstract class HyperEvCalculator
    {
        /// <summary>
        /// Static and shared by every calculator, and each CreateCalculator call replaces it. The
        /// Try methods call Contains on it outside their try blocks, so a factory call must come
        /// before any of them.
        /// </summary>
        protected static List<PokerRoomReservationEnum> _reservations;

        #region Abstract Members
        /// <summary>
        /// Gate used by the TopJack rejection, buyin, TBA and jackpot-check Try methods.
        /// </summary>
        public abstract bool CanCalculateCore(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        protected abstract bool CanCalculateMoneyNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        protected abstract bool CanCalculateHyperEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        protected abstract decimal CalculateMoneyNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        protected abstract decimal CalculateHyperEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        protected abstract decimal CalculateHyperEvWonWithTopJack(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        protected abstract decimal RejectTopJack(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        protected abstract decimal CalculateBuyins(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        protected abstract decimal CalculateTBA(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        protected abstract bool CheckJackPot(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        public abstract bool CanCalculateJackpotEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        public abstract bool CanCalculateJackpotNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        public abstract decimal? CalculateJackpotEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);

        public abstract decimal? CalculateJackpotNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation);
        #endregion

        #region Static Members
        /// <summary>
        /// Joins the fields without separators and hashes the resulting string, so tournaments with
        /// the same values get the same key within a process. Both amounts are formatted with two
        /// decimals, so that values such as 1500 and 1500.0 produce the same text.
        /// </summary>
        public static int GetTournamentTypeHash(PokerRoomEnum pokerRoom, PokerRoomReservationEnum pokerRoomReservation, string pokerRoomSkin, TournamentFlagEnum flags, TournamentSpeedEnum speed, decimal startStack, CurrencyEnum buyinCurrency, decimal buyinTotal)
        {
            return string.Format("{0}{1}{2}{3}{4}{5}{6}{7}", pokerRoom, pokerRoomReservation, pokerRoomSkin, flags, speed, startStack.ToString("F2"), buyinCurrency, buyinTotal.ToString("F2")).GetHashCode();
        }

        /// <summary>
        /// Builds the same key from a recorded tournament, taking the skin from its screen name and
        /// the currency and total from its buyin.
        /// </summary>
        public static int GetTournamentTypeHash(Tournament tournament, PokerRoomEnum pokerRoom, PokerRoomReservationEnum pokerRoomReservation)
        {
            // GGPoker starting stacks are not compared with the descriptions', so zero is used to
            // keep such tournaments under one key whatever stack was recorded.
            decimal startackStack = pokerRoom == PokerRoomEnum.GGPoker ? decimal.Zero : tournament.StartingStackSize;
            return GetTournamentTypeHash(pokerRoom, pokerRoomReservation, tournament.ScreenName.PokerRoomSkin(), tournament.Flags, tournament.Speed, startackStack, tournament.Buyin.Currency, tournament.Buyin.TotalValue);
        }

        /// <summary>
        /// Returns null for any type other than Default and Contract. The reservation list is
        /// refreshed before the switch, so it changes even when null is returned.
        /// </summary>
        public static HyperEvCalculator CreateCalculator(
            IUnitOfWork unitOfWork, HyperEvCalculatorType type,
            int playerId, int poolId = 0)
        {
            _reservations = unitOfWork.TournDescriptions.GetAll(true).Select(x => x.Reservation).Distinct().ToList();
            switch (type)
            {
                case HyperEvCalculatorType.Default:
                    {
                        // Both lists are materialized with ToList before being handed to the
                        // calculator.
                        var screenNames = unitOfWork.ScreenNames.GetAll(true).ToList();
                        var tournamentDescriptions = unitOfWork.TournDescriptions.GetAll(true).ToList();
                        return new StandardHyperEvCalculator(screenNames, tournamentDescriptions);
                    }
                case HyperEvCalculatorType.Contract:
                    {
                        // A poolId of 0 means no pool filter, so null is passed for both pool
                        // arguments instead of 0.
                        int? _poolId = poolId == default(int) ? null : (int?)poolId;
                        var playerPoolContracts = unitOfWork.PokerPoolContracts.GetPlayerContracts(playerId, _poolId, _poolId, true, true).ToList();
                        return new ContractHyperEvCalculator(playerPoolContracts);
                    }
            }
            return null;
        }

        /// <summary>
        /// Opens its own unit of work and disposes it as soon as the calculator is built, so the
        /// calculator works only from the lists it already received.
        /// </summary>
        public static HyperEvCalculator CreateCalculator(HyperEvCalculatorType type, int playerId, int poolId = 0)
        {
            using (var unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                return CreateCalculator(unitOfWork, type, playerId, poolId);
            }
        }
        #endregion

        /// <summary>
        /// Returns false with result 0 when the check fails or when the check or the calculation
        /// throws; exceptions are never rethrown.
        /// </summary>
        public bool TryCalculateMoneyNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0M;

            // A reservation that no tournament description uses falls back to the enum default
            // before it reaches the abstract methods.
            if (!_reservations.Contains(reservation))
            {
                reservation = default(PokerRoomReservationEnum);
            }
            try
            {
                if (!CanCalculateMoneyNetWon(tourn, pokerRoom, reservation))
                {
                    return false;
                }
                result = CalculateMoneyNetWon(tourn, pokerRoom, reservation);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Gated by CanCalculateCore rather than by a dedicated check.
        /// </summary>
        public bool TryRejectTopJack(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0M;

            if (!_reservations.Contains(reservation))
            {
                reservation = default(PokerRoomReservationEnum);
            }
            try
            {
                if (!CanCalculateCore(tourn, pokerRoom, reservation))
                {
                    return false;
                }
                result = RejectTopJack(tourn, pokerRoom, reservation);
                return true;
            }
            catch { return false; }
        }

        public bool TryCalculateHyperEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0M;

            if (!_reservations.Contains(reservation))
            {
                reservation = default(PokerRoomReservationEnum);
            }
            try
            {
                if (!CanCalculateHyperEvWon(tourn, pokerRoom, reservation))
                {
                    return false;
                }
                result = CalculateHyperEvWon(tourn, pokerRoom, reservation);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// Shares the CanCalculateHyperEvWon gate with TryCalculateHyperEvWon; only the calculation
        /// it calls differs.
        /// </summary>
        public bool TryCalculateHyperEvWonWithTopJack(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0M;

            if (!_reservations.Contains(reservation))
            {
                reservation = default(PokerRoomReservationEnum);
            }
            try
            {
                if (!CanCalculateHyperEvWon(tourn, pokerRoom, reservation))
                {
                    return false;
                }
                result = CalculateHyperEvWonWithTopJack(tourn, pokerRoom, reservation);
                return true;
            }
            catch { return false; }
        }

        public bool TryCalculateBuyins(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0M;

            if (!_reservations.Contains(reservation))
            {
                reservation = default(PokerRoomReservationEnum);
            }
            try
            {
                if (!CanCalculateCore(tourn, pokerRoom, reservation))
                {
                    return false;
                }
                result = CalculateBuyins(tourn, pokerRoom, reservation);
                return true;
            }
            catch { return false; }
        }

        public bool TryCalculateTBA(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, out decimal result)
        {
            result = 0.0M;

            if (!_reservations.Contains(reservation))
            {
                reservation = default(PokerRoomReservationEnum);
            }
            try
            {
                if (!CanCalculateCore(tourn, pokerRoom, reservation))
                {
                    return false;
                }
                result = CalculateTBA(tourn, pokerRoom, reservation);
                return true;
            }
            catch { return false; }
        }

        /// <summary>
        /// False covers three cases: the core check fails, CheckJackPot returns false, or either
        /// one throws. Callers cannot tell these cases apart.
        /// </summary>
        public bool TryCheckJackPot(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            if (!_reservations.Contains(reservation))
            {
                reservation = default(PokerRoomReservationEnum);
            }
            try
            {
                if (!CanCalculateCore(tourn, pokerRoom, reservation))
                {
                    return false;
                }
                return CheckJackPot(tourn, pokerRoom, reservation);
            }
            catch { return false; }
        }

        #region Утилиты вычисления HyperEV
        /// <summary>
        /// Let S be the starting stack, N the table size and B the buyin. The result is the chip
        /// share (S+chipEv)/(S·N) times tbaAdjusted times B, plus the remaining share times half of
        /// (tba − tbaAdjusted) times B, minus B. Example: S 500, N 3, chipEv 0, B 10, tba 1.0 and
        /// tbaAdjusted 0.8 give 2.6667 + 0.6667 − 10 = −6.6667. A zero stack or table size throws
        /// DivideByZeroException.
        /// </summary>
        protected decimal HyperEvCore(decimal startingStackSize, int tableSize, decimal buyIn, decimal chipEv, double tba, double tbaAdjusted)
        {
            return ((startingStackSize + chipEv) / (startingStackSize * tableSize)) * (decimal)tbaAdjusted * buyIn +
                ((startingStackSize * tableSize - startingStackSize - chipEv) / (startingStackSize * tableSize)) * (decimal)(tba - tbaAdjusted) / 2 * buyIn - buyIn;
        }
        #endregion
    }
}
