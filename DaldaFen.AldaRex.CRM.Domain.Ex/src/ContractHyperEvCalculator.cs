/*
 * Computes contract-adjusted results for a tournament by finding the contract setup that applies
 * to it: money net won, hyper EV, buy-ins, TBA, and jackpot EV and net values. The constructor
 * flattens the contracts into _setups. _setups is keyed first by a tournament type hash, then by
 * the first tournament number a multipliers setup applies from, and each entry holds date-ranged
 * wrappers. The CanCalculate methods test whether a matching wrapper exists. The Calculate methods
 * then fetch that wrapper through GetSetupWrapper with the same key values and scale the
 * tournament's figures by its participation, EvDeal, TBA or pool formula.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public class ContractHyperEvCalculator : HyperEvCalculator
    {
        /// <summary>
        /// Maps type hash to first tournament number to wrappers. Contracts whose tournaments share
        /// a hash and starting number append to the same list, and lookups take the first wrapper
        /// in it whose rake and date match.
        /// </summary>
        private readonly Dictionary<int, Dictionary<long, List<DateRangeSetupWrapper>>> _setups = new Dictionary<int, Dictionary<long, List<DateRangeSetupWrapper>>>();
        public ContractHyperEvCalculator(List<PokerPoolContract> contracts)
        {
            foreach (var contr in contracts)
            {
                // Each contract is cast to PokerContract, so any other PokerPoolContract subtype
                // throws InvalidCastException here.
                foreach (var contrTourn in ((PokerContract)contr).Tournaments)
                {
                    var tourn = contrTourn.Description;
                    var skin = contrTourn.ScreenName.PokerRoomSkin();
                    // The hash combines the description's room, reservation, flags, speed, stack,
                    // currency and buy-in with the skin taken from the screen name; lookups must
                    // derive the same value from a Tournament to find these setups.
                    var hash = GetTournamentTypeHash(tourn.PokerRoom, tourn.Reservation, skin, tourn.Flags, tourn.Speed, tourn.StartingStackSize, tourn.BuyinCurrency, tourn.BuyinTotalValue);
                    // Setups are visited from the highest FirstTournNumber down, so keys are added
                    // in that order. Lookups take the first key, in enumeration order, that is not
                    // above the tournament number. For example, with keys added as 500 then 100,
                    // tournament 300 skips 500 and matches 100.
                    foreach (var setup in tourn.MultipliersSetups.OrderByDescending(x => x.FirstTournNumber))
                    {
                        if (!_setups.ContainsKey(hash))
                        {
                            _setups.Add(hash, new Dictionary<long, List<DateRangeSetupWrapper>>());
                        }
                        if (!_setups[hash].ContainsKey(setup.FirstTournNumber))
                        {
                            _setups[hash].Add(setup.FirstTournNumber, new List<DateRangeSetupWrapper>());
                        }
                        // The contract tournament's own participation list for this setup is
                        // preferred over the setup's default; SingleOrDefault throws if the
                        // contract holds more than one entry for the same setup.
                        var mlist = contrTourn.ParticipationSetups.SingleOrDefault(x => x.MultipliersSetup.Id == setup.Id)?.ParticipationList ?? setup.DefaultParticipationList;
                        // BeginDate and EndDate are read with .Value, so a contract tournament
                        // lacking either date throws InvalidOperationException during
                        // construction.
                        var wrapper = new DateRangeSetupWrapper(
                            setup,
                            tourn,
                            mlist,
                            contrTourn.BeginDate.Value,
                            contrTourn.EndDate.Value,
                            (decimal)contrTourn.Involvement,
                            contr.Pool.Settings.ProfitRule,
                            contrTourn.PoolFormula);
                        _setups[hash][setup.FirstTournNumber].Add(wrapper);
                    }
                }
            }
        }

        public override bool CanCalculateCore(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;
            var buyin = tourn.Buyin.TotalValue;
            var date = tourn.DateTimeRegister;
            // Reservations outside _reservations are keyed as COM, the same substitution the
            // jackpot calculations make.
            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            // Only the first bucket whose starting number is not above tourn.Number is tested; an
            // earlier bucket is never consulted when that one has no rake or date match.
            if (_setups.ContainsKey(hash) && _setups[hash].Any(x => tourn.Number >= x.Key))
            {
                var value = _setups[hash].First(x => tourn.Number >= x.Key).Value;
                // Rake must match exactly and the registration date must fall inclusively in the
                // range; a null DateTimeRegister makes both lifted comparisons false, so such a
                // tournament returns false.
                if (value.Any(x => rake == x.RakeValue && date >= x.BeginDate && date <= x.EndDate))
                {
                    return true;
                }
            }
            return false;
        }

        protected override bool CanCalculateMoneyNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            // A missing chip net result rules the tournament out before any setup lookup.
            if (tourn.Summary.ChipNetWon == null)
            {
                return false;
            }
            return CanCalculateCore(tourn, pokerRoom, reservation);
        }

        protected override bool CanCalculateHyperEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            // A missing chip EV result rules the tournament out, since CalculateHyperEvWon reads
            // it with .Value.
            if (tourn.Summary.ChipEvWon == null)
            {
                return false;
            }
            return CanCalculateCore(tourn, pokerRoom, reservation);
        }

        protected override decimal CalculateMoneyNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;
            var moneyNetWon = tourn.Summary.MoneyNetWon;
            var date = tourn.DateTimeRegister.Value;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            // GetSetupWrapper throws when nothing matches, so this depends on
            // CanCalculateMoneyNetWon having passed.
            var setupWrapper = GetSetupWrapper(hash, tourn.Number, rake, date);

            var multiplierCoef = GetParticipation(tourn, setupWrapper);
            var contractEvk = setupWrapper.EvDeal;
            // E.g. money net won 10, participation 0.5 and EvDeal 0.8 give 10 × 0.5 × 0.8 = 4.
            return (moneyNetWon * multiplierCoef) * contractEvk;
        }

        protected override decimal CalculateHyperEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;
            var buyin = tourn.Buyin.TotalValue;
            var date = tourn.DateTimeRegister.Value;
            var chipEvWon = tourn.Summary.ChipEvWon.Value;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number, rake, date);
            // The chosen pool formula, null included, is written back to the tournament as a side
            // effect.
            tourn.PoolFormula = setupWrapper.PoolFormula;
            if (setupWrapper.PoolFormula == null)
            {
                // A GGPoker setup with stack size 0 takes the tournament's own starting stack;
                // other rooms keep the setup value even when it is 0.
                var startingStack = setupWrapper.StartingStackSize == 0 && pokerRoom == PokerRoomEnum.GGPoker ? tourn.StartingStackSize : setupWrapper.StartingStackSize;
                return HyperEvCore(startingStack, setupWrapper.TableSize, buyin, chipEvWon, setupWrapper.TBA, setupWrapper.TBAadjusted) * setupWrapper.EvDeal;
            }

            if (setupWrapper.PoolFormula == PoolFormula.MultEV)
            {
                // tourn.Multiplier.Value throws when the multiplier is null; m indexes the setup's
                // per-multiplier place counts.
                var m = (decimal)tourn.Multiplier.Value;
                var p = GetParticipation(tourn, setupWrapper);
                // The share (chipEvWon + S) / (3S) is 1/3 at zero chip EV and weights first place;
                // the remaining share is split evenly over second and third. E.g. S 500, chipEvWon
                // 250, buyin 10, p 1, counts 2, 0.5 and 0.5 give 0.5×2×10 = 10, plus 0.5×(5+5)/2 =
                // 2.5, minus 10 = 2.5.
                var firstPlaceCalc = (chipEvWon + tourn.StartingStackSize) / (3 * tourn.StartingStackSize) * setupWrapper.FirstPlaceCount[m] * buyin * p;
                var othrPlaceCalc = (1 - ((tourn.StartingStackSize + chipEvWon) / (3 * tourn.StartingStackSize))) * ((setupWrapper.SecindPlaceCount[m] * buyin + setupWrapper.ThirdPlaceCount[m] * buyin) * p) / 2;
                var rejtopjcalc = firstPlaceCalc + othrPlaceCalc;
                return rejtopjcalc - buyin;
            }

            if (setupWrapper.PoolFormula == PoolFormula.AverageEV)
            {
                // Uses the SFt averages instead of the tournament's multiplier. The average stack
                // gives the share, first place gets the average first-place multiple, and the
                // prize pool minus first place is split over the other two places. Neither
                // participation nor EvDeal is applied.
                return (setupWrapper.SFt.AvgStackSize + chipEvWon) / (3 * setupWrapper.SFt.AvgStackSize)
                    * setupWrapper.SFt.AvgFirstPlaceMult * buyin
                    + (1 - ((setupWrapper.SFt.AvgStackSize + chipEvWon) / (3 * setupWrapper.SFt.AvgStackSize)))
                    * (setupWrapper.SFt.AvgPrizePoolMult * buyin - setupWrapper.SFt.AvgFirstPlaceMult * buyin)
                    / 2 - buyin;
            }

            if (setupWrapper.PoolFormula == PoolFormula.MultEV50)
            {
                // Multipliers below 50 use the MultEV formula. Multipliers of 50 and above use the
                // EVx50 averages as AverageEV uses SFt, and so does a null Multiplier, because the
                // lifted comparison is false.
                if (tourn.Multiplier < 50)
                {
                    var m = (decimal)tourn.Multiplier.Value;
                    var p = GetParticipation(tourn, setupWrapper);
                    var firstPlaceCalc = (chipEvWon + tourn.StartingStackSize) / (3 * tourn.StartingStackSize) * setupWrapper.FirstPlaceCount[m] * buyin * p;
                    var othrPlaceCalc = (1 - ((tourn.StartingStackSize + chipEvWon) / (3 * tourn.StartingStackSize))) * ((setupWrapper.SecindPlaceCount[m] * buyin + setupWrapper.ThirdPlaceCount[m] * buyin) * p) / 2;
                    var rejtopjcalc = firstPlaceCalc + othrPlaceCalc;
                    return rejtopjcalc - buyin;
                }
                else
                {
                    return (setupWrapper.EVx50.AvgStackSize + chipEvWon) / (3 * setupWrapper.EVx50.AvgStackSize) * (setupWrapper.EVx50.AvgFirstPlaceMult * buyin) + (1 - ((setupWrapper.EVx50.AvgStackSize + chipEvWon) / (3 * setupWrapper.EVx50.AvgStackSize))) * (setupWrapper.EVx50.AvgPrizePoolMult * buyin - setupWrapper.EVx50.AvgFirstPlaceMult * buyin) / 2 - buyin;
                }
            }
            // Any other PoolFormula value reaches this throw.
            throw new NotImplementedException("Pool formula");
        }

        protected override decimal CalculateHyperEvWonWithTopJack(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;
            var buyin = tourn.Buyin.TotalValue;
            var date = tourn.DateTimeRegister.Value;
            var chipEvWon = tourn.Summary.ChipEvWon.Value;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number, rake, date);
            // Follows the null-formula path of CalculateHyperEvWon but with the top-jack TBA pair,
            // whatever the setup's pool formula, and leaves tourn.PoolFormula untouched.
            var startingStack = setupWrapper.StartingStackSize == 0 && pokerRoom == PokerRoomEnum.GGPoker ? tourn.StartingStackSize : setupWrapper.StartingStackSize;
            return HyperEvCore(startingStack, setupWrapper.TableSize, buyin, chipEvWon, setupWrapper.TBAtopjack, setupWrapper.TBAadjustedTopjack) * setupWrapper.EvDeal;
        }

        protected override decimal RejectTopJack(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;
            var buyin = tourn.Buyin.TotalValue;
            var moneyNetWon = tourn.Summary.MoneyNetWon;
            var date = tourn.DateTimeRegister.Value;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number, rake, date);
            decimal mList = 0.0m;
            // Only a Flags value exactly equal to SpinAndGo takes this branch; flags combined with
            // others get a participation of 1.
            if (tourn.Flags == TournamentFlagEnum.SpinAndGo)
            {
                // The achieved multiplier is net won over buy-in, e.g. 20 / 10 = 2, and a zero
                // buy-in throws DivideByZeroException. Whether it is a WonParticipation key
                // selects the true or false form of GetParticipation.
                var mult = moneyNetWon / buyin;
                if (setupWrapper.Participation.WonParticipation.Keys.Contains(mult))
                {
                    mList = setupWrapper.Participation.GetParticipation(mult, true);
                }
                else
                {
                    mList = setupWrapper.Participation.GetParticipation(mult, false);
                }
            }
            else
            {
                mList = 1.0m;
            }
            var contractEvk = setupWrapper.EvDeal;
            return (moneyNetWon * mList) * contractEvk;
        }

        protected override decimal CalculateBuyins(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;
            var buyin = tourn.Buyin.TotalValue;
            var date = tourn.DateTimeRegister.Value;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number, rake, date);
            return buyin * setupWrapper.EvDeal;
        }

        protected override decimal CalculateTBA(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;
            var buyin = tourn.Buyin.TotalValue;
            var date = tourn.DateTimeRegister.Value;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number, rake, date);
            // TBA is converted to decimal and scaled like the buy-in count: buyin 10, TBA 0.05 and
            // EvDeal 0.8 give 0.4.
            return buyin * (decimal)setupWrapper.TBA * setupWrapper.EvDeal;
        }

        protected override bool CheckJackPot(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;
            var buyin = tourn.Buyin.TotalValue;
            var moneyNetWon = tourn.Summary.MoneyNetWon;
            var date = tourn.DateTimeRegister.Value;
            // A recorded multiplier is preferred; otherwise it is net won over buy-in, e.g. 1000 /
            // 10 = 100.
            var multiplier = tourn.Multiplier.HasValue ? (decimal)tourn.Multiplier.Value : moneyNetWon / buyin;
            // Below 100 the method returns before any setup lookup, so no matching setup is needed
            // in that case.
            if (multiplier < 100)
            {
                return false;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number, rake, date);
            decimal k = 0.0m;
            // For a Spin & Go, only a multiplier that is a WonParticipation key with non-zero
            // participation counts; any other leaves k at 0 and returns false. Other tournaments
            // reaching 100 return true.
            if (tourn.Flags == TournamentFlagEnum.SpinAndGo)
            {
                if (setupWrapper.Participation.WonParticipation.Keys.Contains(multiplier))
                {
                    k = setupWrapper.Participation.GetParticipation(multiplier, true);
                }
            }
            else
            {
                k = 1.0m;
            }

            return multiplier >= 100 && k != 0.0m;
        }

        public DateRangeSetupWrapper GetSetupWrapper(int tournHash, long tournNumber, decimal tournRake, DateTime dateTime)
        {
            // Bucket choice and the rake and date test mirror CanCalculateCore. It throws
            // KeyNotFoundException for an unknown hash and InvalidOperationException when no
            // bucket or wrapper matches.
            return _setups[tournHash].First(x => tournNumber >= x.Key).Value.First(x => tournRake == x.RakeValue && dateTime >= x.BeginDate && dateTime <= x.EndDate);
        }

        protected decimal GetParticipation(Tournament tourn, DateRangeSetupWrapper setupWrapper)
        {
            return ParticipationCalculator.GetContractParticipation(tourn, setupWrapper.Participation);
        }

        public override bool CanCalculateJackpotEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            // Jackpot values exist only for Winamax Spin & Go tournaments.
            if (pokerRoom != PokerRoomEnum.Winamax || !tourn.Flags.HasFlag(TournamentFlagEnum.SpinAndGo))
            {
                return false;
            }

            // Chip EV is read with .Value in CalculateJackpotEvWon, so a null value is rejected
            // here.
            if (tourn.Summary.ChipEvWon == null)
            {
                return false;
            }
            return CanCalculateCore(tourn, pokerRoom, reservation);
        }

        public override bool CanCalculateJackpotNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            // Same Winamax Spin & Go gate as CanCalculateJackpotEvWon, followed by a recorded chip
            // net result and a matching setup.
            if (pokerRoom != PokerRoomEnum.Winamax || !tourn.Flags.HasFlag(TournamentFlagEnum.SpinAndGo))
            {
                return false;
            }

            if (tourn.Summary.ChipNetWon == null)
            {
                return false;
            }
            return CanCalculateCore(tourn, pokerRoom, reservation);
        }

        public override decimal? CalculateJackpotEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            // Mapped as CanCalculateCore maps it, since callers pass the reservation unmapped.
            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }
            var rake = tourn.Buyin.RakeValue;
            var date = tourn.DateTimeRegister.Value;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number, rake, date);
            // Returns null, not 0, when the setup has no first jackpot participation.
            if (setupWrapper.JackpotMultParticipation01 == null)
            {
                return null;
            }

            var buyIn = tourn.Buyin.TotalValue;
            var participation = setupWrapper.JackpotMultParticipation01.Value;
            var frequency = (decimal)setupWrapper.JackpotSetupItem01.Frequency;
            var opFrequency = setupWrapper.JackpotSetupTotalFrequency.Value;
            var chipEvWon = tourn.Summary.ChipEvWon.Value;
            var startingStackSize = setupWrapper.StartingStackSize;
            var firstPlaceBuyins = (decimal)setupWrapper.JackpotSetupItem01.FirstPlaceBuyinsCount;
            var secondPlaceBuyins = (decimal)setupWrapper.JackpotSetupItem01.SecondPlaceBuyinsCount;
            var thirdPlaceBuyins = (decimal)setupWrapper.JackpotSetupItem01.ThirdPlaceBuyinsCount;
            // Computes buy-in × participation × this item's share of total frequency × (share ×
            // first-place buy-ins + remaining share × average of second and third − 1). E.g. buyin
            // 10, participation 0.5, frequency 1 of 100, S 500, chipEvWon 0, counts 1000, 0 and 0
            // give 333.33 − 1 = 332.33, times 0.05 ≈ 16.62. A zero stack or total frequency throws
            // DivideByZeroException.
            return buyIn * participation * frequency / opFrequency
                * ((chipEvWon + startingStackSize) / (startingStackSize * 3) * firstPlaceBuyins + (decimal.One - (chipEvWon + startingStackSize) / (startingStackSize * 3)) * (secondPlaceBuyins + thirdPlaceBuyins) / 2 - decimal.One);
        }

        public override decimal? CalculateJackpotNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }
            var rake = tourn.Buyin.RakeValue;
            var moneyNetWon = tourn.Summary.MoneyNetWon;
            var date = tourn.DateTimeRegister.Value;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number, rake, date);

            if (setupWrapper.JackpotMultParticipation01 == null)
            {
                return null;
            }

            // Only a tournament whose multiplier equals the first jackpot item's multiplier earns
            // the share of net won; others, including a null Multiplier, give 0.
            if (tourn.Multiplier == setupWrapper.JackpotSetupItem01.Multiplier())
            {
                return moneyNetWon * setupWrapper.JackpotMultParticipation01.Value;
            }

            return 0m;
        }
    }
}
