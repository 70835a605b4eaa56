/*
 * Computes per-tournament money and EV figures for hyper and Spin & Go tournaments from a fixed
 * set of tournament descriptions, each carrying multiplier setups tied to tournament-number
 * ranges. The constructor files those setups under a hash of room, reservation, skin or brand,
 * flags, speed, starting stack, currency and buy-in. Every later method rebuilds the same hash
 * from a tournament to find its setup. CanCalculateCore confirms that a setup exists for the
 * tournament number and that its rake matches. The Calculate methods fetch and dereference the
 * setup without repeating those checks, so they need a tournament that passed it. Jackpot figures
 * are not produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex
{
    public class StandardHyperEvCalculator : HyperEvCalculator
    {
        /// <summary>
        /// Maps a tournament-type hash to that type's setup wrappers, sorted by FirstTournNumber
        /// from highest to lowest; it is filled in the constructor and only read afterwards.
        /// </summary>
        private readonly Dictionary<int, List<TournNumberSetupWrapper>> _setups = new Dictionary<int, List<TournNumberSetupWrapper>>();

        /// <summary>
        /// Each description is registered once per distinct skin or brand found among the given
        /// screen names, so a lookup matches whichever skin string the tournament's hash is built
        /// from.
        /// </summary>
        public StandardHyperEvCalculator(List<ScreenName> screenNames, List<TournamentDescription> tournamentDescriptions)
        {
            // Skin key for iPoker names is the enum skin as text, or IPokerSkinOther when no enum
            // skin is set, trimmed; Distinct collapses repeats so each skin yields one hash per
            // description.
            var distinctIPokerScreenNames = screenNames
                .Where(x => x.PokerRoom == Domain.PokerRoomEnum.IPoker)
                .Select(x => (x.IPokerSkin?.ToString() ?? x.IPokerSkinOther)?.Trim())
                .Distinct()
                .ToList();

            var distinctGGPokerScreenNames = screenNames.Where(x => x.PokerRoom == PokerRoomEnum.GGPoker)
                .Select(x => x.GGNetworkBrandName?.Trim())
                .Distinct()
                .ToList();

            // Dictionary.Add throws ArgumentException if two descriptions, or one description
            // under two skins, produce the same hash, so descriptions must differ in the hashed
            // fields.
            foreach (var desc in tournamentDescriptions)
            {
                if (desc.PokerRoom == Domain.PokerRoomEnum.IPoker)
                {
                    // With no iPoker screen names this loop adds nothing, and iPoker tournaments
                    // then find no setup.
                    foreach (var skinScreenName in distinctIPokerScreenNames)
                    {
                        var hash = GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, skinScreenName, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);
                        // Descending order means the FirstOrDefault lookups that test
                        // FromTournNumber see the latest setups first; each wrapper takes the
                        // setup's own default participation list.
                        _setups.Add(hash, desc.MultipliersSetups.OrderByDescending(x => x.FirstTournNumber).Select(x => new TournNumberSetupWrapper(x, desc, x.DefaultParticipationList)).ToList());
                    }

                    continue;
                }
                else if (desc.PokerRoom == PokerRoomEnum.GGPoker)
                {
                    foreach (var brand in distinctGGPokerScreenNames)
                    {
                        var hash = GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, brand, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);
                        _setups.Add(hash, desc.MultipliersSetups.OrderByDescending(x => x.FirstTournNumber).Select(x => new TournNumberSetupWrapper(x, desc, x.DefaultParticipationList)).ToList());
                    }

                    continue;
                }

                // Rooms other than iPoker and GGPoker have no skin dimension and are keyed with an
                // empty skin string.
                var defaultHash = GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, string.Empty, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);
                _setups.Add(defaultHash, desc.MultipliersSetups.OrderByDescending(x => x.FirstTournNumber).Select(x => new TournNumberSetupWrapper(x, desc, x.DefaultParticipationList)).ToList());
            }
        }

        /// <summary>
        /// True only when the hash is known, a setup starts at or before the tournament number, and
        /// that setup's RakeValue equals the tournament's rake exactly; otherwise no figures are
        /// produced.
        /// </summary>
        public override bool CanCalculateCore(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.RakeValue;

            // A reservation not listed in _reservations is treated as COM, so it shares the COM
            // setups.
            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            if (_setups.ContainsKey(hash))
            {
                var setup = _setups[hash].FirstOrDefault(x => tourn.Number >= x.FromTournNumber);
                if (setup != null && setup.RakeValue == rake)
                {
                    return true;
                }
            }

            return false;
        }

        protected override bool CanCalculateMoneyNetWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            // Net-won figures need the chip result, which CalculateMoneyNetWon reads to choose the
            // won or lost participation table.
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
        /// Returns money net won times a participation share times EvDeal. The share is 0.1 unless
        /// a Spin &amp; Go multiplier netWon / buyIn exactly matches a key in the table for its
        /// outcome: netWon 20 on buyIn 10 gives 2, and with positive ChipNetWon and key 2 in
        /// WonParticipation the share is GetParticipation(2, true).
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

        /// <summary>
        /// .Value throws InvalidOperationException when ChipEvWon is null; CanCalculateHyperEvWon
        /// checks HasValue before CanCalculateCore.
        /// </summary>
        protected override decimal CalculateHyperEvWon(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyIn = tourn.Buyin.TotalValue;
            var evWon = tourn.Summary.ChipEvWon.Value;

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);

            var setup = GetSetupWrapper(hash, tourn.Number);

            // For GGPoker a setup starting stack of 0 means the tournament's own stack is used;
            // other rooms always use the setup's value.
            var ss = setup.StartingStackSize == 0 && pokerRoom == Domain.PokerRoomEnum.GGPoker ? tourn.StartingStackSize : setup.StartingStackSize;

            return HyperEvCore(ss, setup.TableSize, buyIn, evWon, setup.TBA, setup.TBAadjusted) * setup.EvDeal;
        }

        /// <summary>
        /// Same path as CalculateHyperEvWon, but HyperEvCore receives the top-jack TBA pair instead
        /// of the plain one.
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
        /// The Spin &amp; Go share comes from the won table when the multiplier is one of its keys,
        /// and otherwise from GetParticipation on the lost table; the chip result's sign is not
        /// consulted. Other formats use 0.1.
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

        /// <summary>
        /// Example: buy-in 10 with EvDeal 0.5 returns 5.
        /// </summary>
        protected override decimal CalculateBuyins(Tournament tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyIn = tourn.Buyin.TotalValue;

            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setup = GetSetupWrapper(hash, tourn.Number);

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

            // TBA is converted to decimal before multiplying; buy-in 10, TBA 0.05 and EvDeal 1
            // give 0.5.
            return buyIn * (decimal)setup.TBA * setup.EvDeal;
        }

        /// <summary>
        /// Uses the recorded multiplier when present, else netWon / buyIn, and returns false below
        /// 100 before any setup lookup. At 100 or more, a Spin &amp; Go qualifies only if its
        /// multiplier is a WonParticipation key with a nonzero share, while any other format
        /// qualifies.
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

            // Here mult is already at least 100, so the result is decided by part alone.
            return mult >= 100 && part != 0;
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unknown hash; FirstOrDefault returns null
        /// when no wrapper has FromTournNumber at or below the number.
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
