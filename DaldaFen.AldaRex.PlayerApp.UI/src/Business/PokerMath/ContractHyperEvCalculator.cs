/*
 * Turns pool contract data into money, EV and jackpot figures for single tournaments, on top of
 * HyperEvCalculator. The constructor indexes each contract tournament's multiplier setups into
 * _setups, which is only read after that. Each figure method hashes the tournament's type, picks a
 * setup threshold by tournament number, then picks the wrapper whose rake matches and whose date
 * range holds the first hand, and scales by that wrapper's participation and EvDeal.
 * GetSetupWrapper throws when nothing matches, so the matching CanCalculate check, which runs the
 * same tests through CanCalculateCore, has to pass before any Calculate method is called.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath {
    using CRM.Domain;
    using CRM.Domain.Ex.DTOs;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class ContractHyperEvCalculator : HyperEvCalculator {

        /// <summary>
        /// Three levels: tournament-type hash, then a setup's FirstTournNumber, then every wrapper
        /// filed under that threshold from any contract; lookups choose among them by rake and date
        /// range.
        /// </summary>
        private readonly Dictionary<int, Dictionary<Int64, List<DateRangeSetupWrapper>>> _setups = new Dictionary<int, Dictionary<long, List<DateRangeSetupWrapper>>>();
        public ContractHyperEvCalculator(List<PoolContractDTO> contracts) {
            foreach (var item in contracts) {
                foreach (var tourn in item.Tournaments) {
                    var tournDescr = tourn.Description;
                    var pokerRoomScreenName = tourn.ScreenName.PokerRoomSkin();
                    // Contract tournaments with equal values in these eight fields get the same
                    // hash, so their wrappers share one entry.
                    var hash = GetTournamentTypeHash(tournDescr.PokerRoom, tournDescr.Reservation, pokerRoomScreenName, tournDescr.Flags, tournDescr.Speed, tournDescr.StartingStackSize, tournDescr.BuyinCurrency, tournDescr.BuyinTotalValue);
                    // Keys are added from the highest FirstTournNumber down because lookups take
                    // the first key, in the dictionary's enumeration order, that is not above the
                    // tournament number. With keys added in the order 1000, 500, 0, tournament 750
                    // gets 500.
                    foreach (var setup in tournDescr.MultipliersSetups.OrderByDescending(x => x.FirstTournNumber).ToList()) {
                        if (!_setups.ContainsKey(hash)) {
                            _setups.Add(hash, new Dictionary<long, List<DateRangeSetupWrapper>>());
                        }
                        if (!_setups[hash].ContainsKey(setup.FirstTournNumber)) {
                            _setups[hash].Add(setup.FirstTournNumber, new List<DateRangeSetupWrapper>());
                        }
                        // The tournament's own participation list for this setup wins; with no
                        // match, or a null list, the setup's default list is used. SingleOrDefault
                        // throws if two participation setups point at the same setup Id.
                        var partListDTO = tourn.ParticipationSetups.SingleOrDefault(x => x.MultipliersSetup.Id == setup.Id)?.ParticipationList ?? setup.DefaultParticipationList;
                        // BeginDate and EndDate must be set; .Value throws
                        // InvalidOperationException on a null date.
                        var wrapper = new DateRangeSetupWrapper(setup, tournDescr, partListDTO, tourn.BeginDate.Value, tourn.EndDate.Value, (decimal)tourn.Involvement, item.Pool.Settings.ProfitRule, tourn.PoolFormula);
                        _setups[hash][setup.FirstTournNumber].Add(wrapper);
                    }
                }
            }
        }

        public override Boolean CanCalculateCore(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            var rake = tourn.Buyin.Rake;
            tourn.Buyin.TotalBuyin();
            var date = tourn.FirstHandDateTime;
            // Reservations not listed in _reservations are treated as Regular so they share the
            // Regular setups. Only this check, CheckJackPot and the jackpot figures remap; the
            // other Calculate methods hash the reservation as passed.
            if (!_reservations.Contains(reservation)) {
                reservation = PokerRoomReservationEnum.COM;
            }
            var key = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            // Runs the same tests as GetSetupWrapper: hash present, a threshold at or below the
            // number, and in that first threshold's list a wrapper with equal rake whose inclusive
            // date range holds the first hand. Only the first qualifying threshold is searched, so
            // a match under a lower threshold does not count.
            if (_setups.ContainsKey(key) && _setups[key].Any(x => tourn.Number >= x.Key) && _setups[key].First(z => tourn.Number >= z.Key).Value.Any(c => rake == c.RakeValue && date >= c.BeginDate && date <= c.EndDate)) {
                return true;
            }
            return false;
        }

        protected override bool CanCalculateMoneyNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            if (!tourn.Summary.ChipNetWon.HasValue) {
                return false;
            }
            else {
                return CanCalculateCore(tourn, pokerRoom, reservation);
            }
        }

        protected override bool CanCalculateHyperEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, decimal? chipEvWon) {
            if (!chipEvWon.HasValue) {
                return false;
            }
            else {
                return CanCalculateCore(tourn, pokerRoom, reservation);
            }
        }

        protected override decimal CalculateMoneyNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            var rake = tourn.Buyin.Rake;
            var buyin = tourn.Buyin.TotalBuyin();
            // Gross winnings, meaning net result plus buy-in: buy-in 10 and MoneyNetWon 30 give
            // 40, and a null MoneyNetWon gives 0.
            var netWon = (tourn.MoneyNetWon ?? -buyin) + buyin;
            var date = tourn.FirstHandDateTime;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number, rake, date);
            // The contract share of those winnings: participation from the wrapper's list, times
            // the EvDeal factor.
            return netWon * GetParticipation(tourn, setup) * setup.EvDeal;
        }

        protected override decimal CalculateHyperEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, decimal chipEvWon) {
            var rake = tourn.Buyin.Rake;
            var buyin = tourn.Buyin.TotalBuyin();
            var date = tourn.FirstHandDateTime;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number, rake, date);
            // Copies the setup's formula onto the tournament before branching, so the tournament
            // carries it even when the method throws.
            tourn.PoolFormula = setup.PoolFormula;
            // A null formula goes to HyperEvCore. MultEV, AverageEV and MultEV50 use a
            // three-player chip-share formula. Any other value throws NotImplementedException.
            if (setup.PoolFormula == null) {
                // A GGPoker setup with StartingStackSize 0 falls back to the tournament's own
                // starting stack.
                var stackSize = setup.StartingStackSize == 0 && pokerRoom == PokerRoomEnum.GGPoker ? tourn.StartingStackSize : setup.StartingStackSize;
                return HyperEvCore(stackSize, setup.TableSize, buyin, chipEvWon, setup.TBA, setup.TBAadjusted) * setup.EvDeal;
            }
            else if (setup.PoolFormula == PoolFormula.MultEV) {
                decimal multiplier = (decimal)tourn.Multiplier.Value;
                decimal currentParticipation = GetParticipation(tourn, setup);
                // (chipEvWon + S) / (3S) is the player's share of three equal starting stacks,
                // used as the chance of first place; the rest is split evenly between second and
                // third. With S 500 and chipEvWon 250 the share is 0.5. Multiplier must be set,
                // and FirstPlaceCount, SecindPlaceCount and ThirdPlaceCount must each hold it as a
                // key, or the indexers throw.
                return ((chipEvWon + tourn.StartingStackSize) / (3 * tourn.StartingStackSize) * setup.FirstPlaceCount[multiplier] * buyin * currentParticipation) +
                            ((1 - ((tourn.StartingStackSize + chipEvWon) / (3 * tourn.StartingStackSize))) * (setup.SecindPlaceCount[multiplier] * buyin + setup.ThirdPlaceCount[multiplier] * buyin) * currentParticipation / 2) - buyin;
            }
            else if (setup.PoolFormula == PoolFormula.AverageEV) {
                // Same shape as MultEV, but built on the setup's averages (SFt) and with no
                // participation factor. The second and third place pot is the whole prize pool
                // multiple minus the first place multiple.
                return ((setup.SFt.AvgStackSize + chipEvWon) / (3 * setup.SFt.AvgStackSize) * setup.SFt.AvgFirstPlaceMult * buyin) +
                            (1 - ((setup.SFt.AvgStackSize + chipEvWon) / (3 * setup.SFt.AvgStackSize))) * (setup.SFt.AvgPrizePoolMult * buyin - setup.SFt.AvgFirstPlaceMult * buyin) / 2 - buyin;
            }
            else if (setup.PoolFormula == PoolFormula.MultEV50) {
                // A null Multiplier makes this comparison false, so it takes the EVx50 averages
                // branch.
                if (tourn.Multiplier < 50) {
                    decimal multiplier = (decimal)tourn.Multiplier.Value;
                    decimal currentParticipation = GetParticipation(tourn, setup);
                    return ((chipEvWon + tourn.StartingStackSize) / (3 * tourn.StartingStackSize) * setup.FirstPlaceCount[multiplier] * buyin * currentParticipation) +
                                ((1 - ((tourn.StartingStackSize + chipEvWon) / (3 * tourn.StartingStackSize))) * (setup.SecindPlaceCount[multiplier] * buyin + setup.ThirdPlaceCount[multiplier] * buyin) * currentParticipation / 2) - buyin;
                }
                else {
                    return ((setup.EVx50.AvgStackSize + chipEvWon) / (3 * setup.EVx50.AvgStackSize) * (setup.EVx50.AvgFirstPlaceMult * buyin)) +
                            (1 - ((setup.EVx50.AvgStackSize + chipEvWon) / (3 * setup.EVx50.AvgStackSize))) * (setup.EVx50.AvgPrizePoolMult * buyin - setup.EVx50.AvgFirstPlaceMult * buyin) / 2 - buyin;
                }
            }
            else throw new NotImplementedException("Pool formula");
        }

        protected override decimal CalculateHyperEvWonWithTopJack(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, decimal chipEvWon) {
            var rake = tourn.Buyin.Rake;
            var buyin = tourn.Buyin.TotalBuyin();
            var date = tourn.FirstHandDateTime;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number, rake, date);
            var stackSize = setup.StartingStackSize == 0 && pokerRoom == PokerRoomEnum.GGPoker ? tourn.StartingStackSize : setup.StartingStackSize;
            // Same as the null-formula path of CalculateHyperEvWon, but with the top-jack TBA
            // values.
            return HyperEvCore(stackSize, setup.TableSize, buyin, chipEvWon, setup.TBAtopjack, setup.TBAadjustedTopjack) * setup.EvDeal;
        }

        protected override decimal RejectTopJack(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            var rake = tourn.Buyin.Rake;
            var buyin = tourn.Buyin.TotalBuyin();
            var netWon = (tourn.MoneyNetWon ?? -buyin) + buyin;
            var date = tourn.FirstHandDateTime;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number, rake, date);
            decimal participation = 0.0m;
            // Exact equality, so a flag value that combines SpinAndGo with other bits gets
            // participation 1.0 here.
            if (tourn.TournamentFlag == TournamentFlagEnum.SpinAndGo) {
                // The prize multiple of the buy-in. A zero buy-in throws DivideByZeroException.
                var mult = netWon / buyin;
                // Whether the multiple is a key of WonParticipation decides the flag passed to
                // GetParticipation.
                if (setup.Participation.WonParticipation.Keys.Contains(mult)) {
                    participation = setup.Participation.GetParticipation(mult, true);
                }
                else {
                    participation = setup.Participation.GetParticipation(mult, false);
                }
            }
            else {
                participation = 1.0m;
            }
            return netWon * participation * setup.EvDeal;
        }

        protected override decimal CalculateBuyins(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            var rake = tourn.Buyin.Rake;
            var buyin = tourn.Buyin.TotalBuyin();
            var date = tourn.FirstHandDateTime;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number, rake, date);
            return buyin * setup.EvDeal;
        }

        protected override decimal CalculateTBA(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            var rake = tourn.Buyin.Rake;
            var buyin = tourn.Buyin.TotalBuyin();
            var date = tourn.FirstHandDateTime;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number, rake, date);
            // TBA is given in buy-ins. Buy-in 10, TBA 1.5 and EvDeal 0.5 give 7.5.
            return buyin * (decimal)setup.TBA * setup.EvDeal;
        }

        protected override bool CheckJackPot(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            var rake = tourn.Buyin.Rake;
            var buyin = tourn.Buyin.TotalBuyin();
            var netWon = (tourn.MoneyNetWon ?? -buyin) + buyin;
            var date = tourn.FirstHandDateTime;
            // A recorded Multiplier wins. Without one, gross winnings over buy-in serve, so 1000
            // won on a 10 buy-in gives 100.
            var mult = tourn.Multiplier.HasValue ? (decimal)tourn.Multiplier.Value : netWon / buyin;
            // Returning here for multiples below 100 skips the setup lookup, so those tournaments
            // need no matching wrapper.
            if (mult < 100) {
                return false;
            }
            if (!_reservations.Contains(reservation)) {
                reservation = PokerRoomReservationEnum.COM;
            }
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number, rake, date);
            decimal participation = 0.0m;
            if (tourn.TournamentFlag == TournamentFlagEnum.SpinAndGo) {
                // For Spin&Go, a multiplier missing from WonParticipation leaves participation
                // at 0, so the method returns false.
                if (setup.Participation.WonParticipation.Keys.Contains(mult)) {
                    participation = setup.Participation.GetParticipation(mult, true);
                }
            }
            else {
                participation = 1.0m;
            }
            // Outside Spin&Go, any multiple of 100 or more counts once a wrapper is found.
            return mult >= 100 && participation != 0;
        }

        public DateRangeSetupWrapper GetSetupWrapper(int tournHash, Int64 tournNumber, decimal tournRake, DateTime dateTime) {
            // Throws KeyNotFoundException for an unknown hash and InvalidOperationException when
            // no threshold or wrapper matches; CanCalculateCore checks the same conditions.
            return _setups[tournHash].First(x => tournNumber >= x.Key).Value.First(c => tournRake == c.RakeValue && dateTime >= c.BeginDate && dateTime <= c.EndDate);
        }

        protected decimal GetParticipation(TournamentBase tourn, DateRangeSetupWrapper setupWrapper) {
            // Participation comes from the wrapper's participation list, not from the contract's
            // raw DTO.
            return ParticipationCalculator.GetContractParticipation(tourn, setupWrapper.Participation);
        }

        public override bool CanCalculateJackpotEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            // Jackpot figures apply only to Winamax Spin&Go tournaments.
            if (pokerRoom != PokerRoomEnum.Winamax || !tourn.TournamentFlag.HasFlag(TournamentFlagEnum.SpinAndGo))
                return false;

            if (!tourn.Summary.ChipEvWon.HasValue) {
                return false;
            }

            return CanCalculateCore(tourn, pokerRoom, reservation);
        }

        public override bool CanCalculateJackpotNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            if (pokerRoom != PokerRoomEnum.Winamax || !tourn.TournamentFlag.HasFlag(TournamentFlagEnum.SpinAndGo))
                return false;

            if (!tourn.Summary.ChipNetWon.HasValue) {
                return false;
            }

            return CanCalculateCore(tourn, pokerRoom, reservation);
        }

        public override decimal? CalculateJackpotEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            // Mapped as CanCalculateCore maps it, since callers pass the reservation unmapped.
            if (!_reservations.Contains(reservation)) {
                reservation = PokerRoomReservationEnum.COM;
            }
            var rake = tourn.Buyin.Rake;
            var date = tourn.FirstHandDateTime;

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number, rake, date);

            // A setup with no jackpot participation produces no jackpot figure, as opposed to a
            // zero one.
            if (!setup.JackpotMultParticipation01.HasValue)
                return null;

            var buyin = tourn.Buyin.TotalBuyin();
            var p = setup.JackpotMultParticipation01.Value;

            // The chance of this jackpot level is its frequency over the total frequency;
            // JackpotSetupTotalFrequency must be set or .Value throws.
            var ticketFreq = (decimal)setup.JackpotSetupItem01.Frequency;
            var totalTicketFreq = setup.JackpotSetupTotalFrequency.Value;

            // Set whenever CanCalculateJackpotEvWon passed.
            var chipEvWon = tourn.Summary.ChipEvWon.Value;

            // Unlike the HyperEv methods, there is no GGPoker fallback here; a StartingStackSize
            // of 0 makes the division below throw.
            var startingStackSize = setup.StartingStackSize;

            var fBuyInCount = (decimal)setup.JackpotSetupItem01.FirstPlaceBuyinsCount;
            var sBuyInCount = (decimal)setup.JackpotSetupItem01.SecondPlaceBuyinsCount;
            var tBuyInCount = (decimal)setup.JackpotSetupItem01.ThirdPlaceBuyinsCount;

            // Buy-in times participation times level chance times the expected prize multiple less
            // the buy-in. With S 500, chipEvWon 0, counts 10, 2 and 1: 10/3 + (2/3)(3/2) - 1 =
            // 3.33. A buy-in of 10, p 0.5 and frequency 1/100 then give about 0.167.
            var result = buyin * p * ticketFreq / totalTicketFreq *
                        ((chipEvWon + startingStackSize) / (startingStackSize * 3) * fBuyInCount +
                        (1 - (chipEvWon + startingStackSize) / (startingStackSize * 3)) * (sBuyInCount + tBuyInCount) / 2
                        - 1m);

            return result;
        }

        public override decimal? CalculateJackpotNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation) {
            if (!_reservations.Contains(reservation)) {
                reservation = PokerRoomReservationEnum.COM;
            }
            var rake = tourn.Buyin.Rake;
            var buyin = tourn.Buyin.TotalBuyin();
            var netWon = (tourn.MoneyNetWon ?? -buyin) + buyin;

            var date = tourn.FirstHandDateTime;

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number, rake, date);

            if (!setup.JackpotMultParticipation01.HasValue) {
                return null;
            }

            // A tournament that did not hit this jackpot item's multiplier scores 0. A null
            // Multiplier counts as different from any value.
            if (tourn.Multiplier != setup.JackpotSetupItem01.Multiplier()) {
                decimal result = default(decimal);
                return result;
            }

            // The player's contract share of gross winnings, with no EvDeal factor.
            return netWon * setup.JackpotMultParticipation01.Value;
        }
    }
}
