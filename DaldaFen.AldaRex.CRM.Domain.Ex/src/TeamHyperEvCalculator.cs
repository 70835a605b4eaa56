/*
 * Computes the same per-tournament money and EV figures as a standard hyper calculator, but from
 * team report configs. Each config selects one multiplier setup of a tournament description and
 * supplies its own participation list. The constructor stores the accepted reservations, then
 * files wrappers under a hash of room, reservation, skin or brand, flags, speed, starting stack,
 * currency and buy-in. Each wrapper covers a bounded range of tournament numbers that ends where
 * the description's next setup begins. CanCalculateCore requires a number inside that range and an
 * equal rake. The Calculate methods then fetch the wrapper by hash and number and use it directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public class TeamHyperEvCalculator : HyperEvCalculator
    {
        /// <summary>
        /// Maps a tournament-type hash to wrappers in ascending FirstTournNumber order, holding
        /// only the setups whose Id matches the config; built in the constructor and only read
        /// afterwards.
        /// </summary>
        private readonly Dictionary<int, List<TournNumberSetupWrapper>> _setups = new Dictionary<int, List<TournNumberSetupWrapper>>();

        public TeamHyperEvCalculator(List<ScreenName> screenNames, List<TeamReportConfig> configs, List<PokerRoomReservationEnum> reservations)
        {
            // Reservations outside this list fall back to COM in the lookup methods.
            _reservations = reservations;

            // Skin key for iPoker names is the enum skin as text, or IPokerSkinOther when no enum
            // skin is set, trimmed and de-duplicated.
            var distinctIPokerScreenNames = screenNames
                .Where(x => x.PokerRoom == Domain.PokerRoomEnum.IPoker)
                .Select(x => (x.IPokerSkin?.ToString() ?? x.IPokerSkinOther)?.Trim())
                .Distinct()
                .ToList();

            var distinctGGPokerScreenNames = screenNames.Where(x => x.PokerRoom == PokerRoomEnum.GGPoker)
                .Select(x => x.GGNetworkBrandName?.Trim())
                .Distinct()
                .ToList();

            // Sorting ascending lets the next setup mark where the current one ends. With setups
            // at 100, 500 and 900 and the config selecting 500, toTourn is 899, and a selected
            // last setup is open-ended with long.MaxValue. Participation comes from the config,
            // and a SetupId matching nothing yields an empty list.
            List<TournNumberSetupWrapper> GetWrappers(TournamentDescription desc, TeamReportConfig config)
            {
                List<TournNumberSetupWrapper> wrappers = new List<TournNumberSetupWrapper>();

                var setups = desc.MultipliersSetups.OrderBy(x => x.FirstTournNumber).ToList();

                for (var i = 0; i < setups.Count; i++)
                {
                    if (setups[i].Id == config.SetupId)
                    {
                        var toTourn = i == setups.Count - 1 ? long.MaxValue : setups[i + 1].FirstTournNumber - 1;
                        var w = new TournNumberSetupWrapper(setups[i], desc, config.ParticipationList, toTourn);
                        wrappers.Add(w);
                    }
                }
                return wrappers;
            }

            // Add throws ArgumentException if two configs share a description's hashed fields and
            // skin, so only one config per tournament type and skin can be registered.
            foreach (var config in configs)
            {
                var desc = config.Setup.Description;
                if (desc.PokerRoom == Domain.PokerRoomEnum.IPoker)
                {
                    foreach (var skinScreenName in distinctIPokerScreenNames)
                    {
                        var hash = GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, skinScreenName, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);
                        // GetWrappers runs again for every skin, so each hash gets its own wrapper
                        // list.
                        _setups.Add(hash, GetWrappers(desc, config));
                    }

                    continue;
                }
                else if (desc.PokerRoom == PokerRoomEnum.GGPoker)
                {
                    foreach (var brand in distinctGGPokerScreenNames)
                    {
                        var hash = GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, brand, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);
                        _setups.Add(hash, GetWrappers(desc, config));
                    }

                    continue;
                }

                // Rooms other than iPoker and GGPoker are keyed with an empty skin string.
                var defaultHash = GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, string.Empty, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);
                _setups.Add(defaultHash, GetWrappers(desc, config));
            }
        }

        /// <summary>
        /// Checks both ends of a wrapper's range. A tournament numbered beyond the selected setup's
        /// range is therefore rejected even when the description has a later setup, and the rake
        /// must also equal the setup's RakeValue.
        /// </summary>
        public override bool CanCalculateCore(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;

            // A reservation not in _reservations is looked up as COM.
            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            if (_setups.ContainsKey(hash))
            {
                var setup = _setups[hash].FirstOrDefault(x => tourn.Number >= x.FromTournNumber && tourn.Number < x.ToTournNumber);
                if (setup != null && setup.RakeValue == rake)
                {
                    return true;
                }
            }

            return false;
        }

        protected override bool CanCalculateMoneyNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            // The chip result is required because CalculateMoneyNetWon uses its sign to pick the
            // won or lost table.
            if (!tourn.Summary.ChipNetWon.HasValue)
            {
                return false;
            }

            return CanCalculateCore(tourn, pokerRoom, reservation);
        }

        protected override bool CanCalculateHyperEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            if (!tourn.Summary.ChipEvWon.HasValue)
            {
                return false;
            }

            return CanCalculateCore(tourn, pokerRoom, reservation);
        }

        /// <summary>
        /// The share is 0.1 unless a Spin &amp; Go multiplier netWon / buyIn exactly matches a key
        /// in the won table (positive ChipNetWon) or the lost table (zero, negative or missing
        /// ChipNetWon). For example, netWon 50 on buyIn 25 gives 2. The share then scales the net
        /// won together with EvDeal.
        /// </summary>
        protected override decimal CalculateMoneyNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyIn = tourn.Buyin.TotalValue;
            var netWon = tourn.Summary.MoneyNetWon;

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);

            var setup = GetSetupWrapper(hash, tourn.Number);

            var part = 0.1m;
            if (tourn.Flags == TournamentFlagEnum.SpinAndGo)
            {
                var mult = netWon / buyIn;

                if (tourn.Summary.ChipNetWon.HasValue && tourn.Summary.ChipNetWon > 0 && setup.Participation.WonParticipation.Keys.Contains(mult))
                {
                    part = setup.Participation.GetParticipation(mult, true);
                }
                else if (!(tourn.Summary.ChipNetWon > 0) && setup.Participation.LostParticipation.Keys.Contains(mult))
                {
                    part = setup.Participation.GetParticipation(mult, false);
                }
            }

            return netWon * part * setup.EvDeal;
        }

        protected override decimal CalculateHyperEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyIn = tourn.Buyin.TotalValue;
            // .Value throws InvalidOperationException when ChipEvWon is null;
            // CanCalculateHyperEvWon checks HasValue first.
            var evWon = tourn.Summary.ChipEvWon.Value;

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);

            var setup = GetSetupWrapper(hash, tourn.Number);

            // For GGPoker a setup starting stack of 0 defers to the tournament's own stack.
            var ss = setup.StartingStackSize == 0 && pokerRoom == Domain.PokerRoomEnum.GGPoker ? tourn.StartingStackSize : setup.StartingStackSize;

            return HyperEvCore(ss, setup.TableSize, buyIn, evWon, setup.TBA, setup.TBAadjusted) * setup.EvDeal;
        }

        /// <summary>
        /// Differs from CalculateHyperEvWon only in passing the top-jack TBA pair to HyperEvCore.
        /// </summary>
        protected override decimal CalculateHyperEvWonWithTopJack(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyIn = tourn.Buyin.TotalValue;
            var evWon = tourn.Summary.ChipEvWon.Value;

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);

            var setup = GetSetupWrapper(hash, tourn.Number);

            var ss = setup.StartingStackSize == 0 && pokerRoom == Domain.PokerRoomEnum.GGPoker ? tourn.StartingStackSize : setup.StartingStackSize;

            return HyperEvCore(ss, setup.TableSize, buyIn, evWon, setup.TBAtopjack, setup.TBAadjustedTopjack) * setup.EvDeal;
        }

        /// <summary>
        /// A Spin &amp; Go uses the won table when the multiplier is one of its keys, else
        /// GetParticipation on the lost table, ignoring the chip result's sign; other formats use
        /// 0.1.
        /// </summary>
        protected override decimal RejectTopJack(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyIn = tourn.Buyin.TotalValue;
            var netWon = tourn.Summary.MoneyNetWon;

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);

            var setup = GetSetupWrapper(hash, tourn.Number);

            var part = 0.1m;
            if (tourn.Flags == TournamentFlagEnum.SpinAndGo)
            {
                var mult = netWon / buyIn;

                if (setup.Participation.WonParticipation.Keys.Contains(mult))
                {
                    part = setup.Participation.GetParticipation(mult, true);
                }
                else
                {
                    part = setup.Participation.GetParticipation(mult, false);
                }
            }
            else
            {
                part = 0.1m;
            }

            return netWon * part * setup.EvDeal;
        }

        protected override decimal CalculateBuyins(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyIn = tourn.Buyin.TotalValue;

            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number);

            // Example: buy-in 20 with EvDeal 0.5 returns 10.
            return buyIn * setup.EvDeal;
        }

        protected override decimal CalculateTBA(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyIn = tourn.Buyin.TotalValue;

            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number);

            // TBA is converted to decimal; buy-in 20, TBA 0.05 and EvDeal 1 give 1.
            return buyIn * (decimal)setup.TBA * setup.EvDeal;
        }

        /// <summary>
        /// Takes the recorded multiplier when present, else netWon / buyIn, and returns false below
        /// 100 before any lookup. At 100 or more, a Spin &amp; Go qualifies only with a nonzero
        /// WonParticipation share for that exact multiplier, while other formats always qualify.
        /// </summary>
        protected override bool CheckJackPot(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyIn = tourn.Buyin.TotalValue;
            var netWon = tourn.Summary.MoneyNetWon;
            var mult = tourn.Multiplier.HasValue ? (decimal)tourn.Multiplier.Value : (netWon / buyIn);

            if (mult < 100)
            {
                return false;
            }

            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number);

            var part = 0.0m;
            if (tourn.Flags == TournamentFlagEnum.SpinAndGo)
            {
                if (setup.Participation.WonParticipation.Keys.Contains(mult))
                {
                    part = setup.Participation.GetParticipation(mult, true);
                }
            }
            else
            {
                part = 0.1m;
            }

            return mult >= 100 && part != 0;
        }

        /// <summary>
        /// Only the lower bound is checked, so the first wrapper in ascending order that starts at
        /// or before the number is returned regardless of ToTournNumber. The indexer throws
        /// KeyNotFoundException for an unknown hash, and null comes back when no wrapper qualifies.
        /// </summary>
        public TournNumberSetupWrapper GetSetupWrapper(int tournHash, long tournNumber)
        {
            return _setups[tournHash].FirstOrDefault(x => tournNumber >= x.FromTournNumber);
        }

        /// <summary>
        /// Jackpot figures come only from a contract's jackpot participation, which these setups
        /// do not carry.
        /// </summary>
        public override bool CanCalculateJackpotEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            return false;
        }

        public override bool CanCalculateJackpotNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            return false;
        }

        public override decimal? CalculateJackpotEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            return null;
        }

        public override decimal? CalculateJackpotNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            return null;
        }
    }
}
