/*
 * Builds a lookup of setup lists keyed by tournament-type hash, then uses the matching setup to
 * scale money results, hyper EV, buy-ins and TBA by its EvDeal. The constructor hashes each
 * description once per distinct iPoker skin or GGPoker brand found in the screen names, or once
 * with an empty string for other rooms. Each list is sorted by FirstTournNumber descending, and
 * lookups take the first entry whose FromTournNumber the tournament number reaches. The
 * CanCalculate checks confirm that a setup with the tournament's rake exists, while the Calculate
 * methods fetch the setup again through GetSetupWrapper, which does no such check. Jackpot figures
 * are never produced.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using System;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath
{
    public class StandardHyperEvCalculator : HyperEvCalculator
    {
        /// <summary>
        /// Maps a type hash to its setup wrappers in FirstTournNumber-descending order; only the
        /// constructor fills it, and every lookup afterwards only reads it.
        /// </summary>
        private readonly Dictionary<int, List<TournNumberSetupWrapper>> _setups =
            new Dictionary<int, List<TournNumberSetupWrapper>>();

        public StandardHyperEvCalculator(List<ScreenNameDTO> screenNames, List<TournamentDescriptionDTO> tournamentDescriptions)
        {
            // Distinct skin keys for iPoker names: the enum skin as text, else the trimmed
            // free-text skin. When both are null, a null key stays in the list.
            var iPokerSkins = screenNames.Where(x => x.PokerRoom == PokerRoomEnum.IPoker).Select(x =>
                x.IPokerSkin?.ToString() ?? x.IPokerSkinOther?.Trim()).Distinct().ToList();
            // GGPoker names contribute distinct trimmed brand names instead.
            var ggNetworkBrands = screenNames.Where(x => x.PokerRoom == PokerRoomEnum.GGPoker).Select(x => x.GGNetworkBrandName?.Trim()).Distinct().ToList();
            // Dictionary.Add throws ArgumentException whenever two additions produce the same
            // hash, so duplicate tournament types make construction fail.
            foreach (var desc in tournamentDescriptions)
            {
                if (desc.PokerRoom == PokerRoomEnum.IPoker)
                {
                    // With no iPoker screen names, this loop adds no setups for the description.
                    foreach (var i in iPokerSkins)
                    {
                        var hash = GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, i,
                            desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);

                        // Descending order lets the FirstOrDefault lookups stop at the first setup
                        // whose FromTournNumber the tournament number reaches.
                        _setups.Add(hash, desc.MultipliersSetups
                            .OrderByDescending(x => x.FirstTournNumber).Select(x =>
                                new TournNumberSetupWrapper(x, desc, x.DefaultParticipationList)).ToList());
                    }
                }
                else if (desc.PokerRoom == PokerRoomEnum.GGPoker)
                {
                    foreach (var i in ggNetworkBrands)
                    {
                        var hash = GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, i,
                            desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);

                        _setups.Add(hash, desc.MultipliersSetups
                            .OrderByDescending(x => x.FirstTournNumber).Select(x =>
                                new TournNumberSetupWrapper(x, desc, x.DefaultParticipationList)).ToList());
                    }
                }
                else
                {
                    var hash = GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, string.Empty,
                        desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);

                    _setups.Add(hash, desc.MultipliersSetups
                        .OrderByDescending(x => x.FirstTournNumber).Select(x =>
                            new TournNumberSetupWrapper(x, desc, x.DefaultParticipationList)).ToList());
                }
            }
        }

        /// <summary>
        /// Example: with setups starting at 1000 and 100, tournament 500 skips 1000 and takes 100.
        /// It passes only if that setup's RakeValue equals the tournament's rake. A number below
        /// every start leaves the setup null, which fails for a non-null rake.
        /// </summary>
        public override bool CanCalculateCore(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var rake = tourn.Buyin.Rake;
            // Reservations outside _reservations fall back to COM so they share the default
            // setup.
            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            // This check comes first because the indexer, like GetSetupWrapper's, throws
            // KeyNotFoundException for a missing hash.
            if (_setups.ContainsKey(hash))
            {
                var setup = _setups[hash].FirstOrDefault(x => tourn.Number >= x.FromTournNumber);
                if (setup?.RakeValue == rake)
                {
                    return true;
                }
            }

            return false;
        }

        protected override bool CanCalculateMoneyNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            // A missing ChipNetWon short-circuits before any setup lookup.
            return tourn.Summary.ChipNetWon.HasValue && CanCalculateCore(tourn, pokerRoom, reservation);
        }

        /// <summary>
        /// Requires a chip EV value as well as a matching setup.
        /// </summary>
        protected override bool CanCalculateHyperEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, decimal? chipEVWon)
        {
            return chipEVWon.HasValue && CanCalculateCore(tourn, pokerRoom, reservation);
        }

        protected override decimal CalculateMoneyNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyin = tourn.Buyin.TotalBuyin();
            // Gross return is net won plus buy-in, and a missing MoneyNetWon counts as losing the
            // buy-in, giving zero. For example, buy-in 10 and net won 50 give 60, which is
            // multiplier 6.
            var moneyNetWon = (tourn.MoneyNetWon ?? -buyin) + buyin;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number);
            var participation = 1.0M;
            if (tourn.TournamentFlag == TournamentFlagEnum.SpinAndGo)
            {
                // A zero buy-in throws DivideByZeroException here.
                var multiplier = moneyNetWon / buyin;
                // Winners read the won table and everyone else reads the lost table. A null
                // ChipNetWon counts as not won, since null > 0 is false. A multiplier absent from
                // its table keeps participation at 1.
                if (tourn.Summary.ChipNetWon > 0 &&
                    setupWrapper.Participation.WonParticipation.Keys.Contains(multiplier))
                {
                    participation = setupWrapper.Participation.GetParticipation(multiplier, true);
                }
                else if (!(tourn.Summary.ChipNetWon > 0) &&
                         setupWrapper.Participation.LostParticipation.Keys.Contains(multiplier))
                {
                    participation = setupWrapper.Participation.GetParticipation(multiplier, false);
                }
            }
            // For example, gross 60, participation 0.5 and EvDeal 0.9 give 27.
            return (moneyNetWon) * participation * setupWrapper.EvDeal;
        }

        protected override decimal CalculateHyperEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, decimal chipEvWon)
        {
            var buyin = tourn.Buyin.TotalBuyin();
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number);
            // GGPoker setups with a zero stack take the tournament's own starting stack; other
            // rooms use the setup value even when it is zero.
            var stackSize = setupWrapper.StartingStackSize == 0 && pokerRoom == PokerRoomEnum.GGPoker
                ? tourn.StartingStackSize
                : setupWrapper.StartingStackSize;
            return HyperEvCore(stackSize, setupWrapper.TableSize, buyin, chipEvWon, setupWrapper.TBA, setupWrapper.TBAadjusted) * setupWrapper.EvDeal;
        }
        /// <summary>
        /// Differs from CalculateHyperEvWon only in passing the top-jack TBA pair to HyperEvCore.
        /// </summary>
        protected override decimal CalculateHyperEvWonWithTopJack(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation, decimal chipEvWon)
        {
            var buyin = tourn.Buyin.TotalBuyin();
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number);
            var stackSize = setupWrapper.StartingStackSize == 0 && pokerRoom == PokerRoomEnum.GGPoker
                ? tourn.StartingStackSize
                : setupWrapper.StartingStackSize;
            return HyperEvCore(stackSize, setupWrapper.TableSize, buyin, chipEvWon, setupWrapper.TBAtopjack, setupWrapper.TBAadjustedTopjack) * setupWrapper.EvDeal;
        }
        protected override decimal RejectTopJack(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyin = tourn.Buyin.TotalBuyin();
            // Uses the same gross-return rule as CalculateMoneyNetWon, so a missing MoneyNetWon
            // yields zero.
            var moneyNetWon = (tourn.MoneyNetWon ?? -buyin) + buyin;
            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number);
            // Unlike CalculateMoneyNetWon, a Spin&Go tournament always gets a participation,
            // falling back to the lost table when the won table lacks the multiplier.
            var participation = 0.0M;
            if (tourn.TournamentFlag == TournamentFlagEnum.SpinAndGo)
            {
                var multiplier = moneyNetWon / buyin;
                if (setupWrapper.Participation.WonParticipation.Keys.Contains(multiplier))
                {
                    participation = setupWrapper.Participation.GetParticipation(multiplier, true);
                }
                else
                {
                    participation = setupWrapper.Participation.GetParticipation(multiplier, false);
                }
            }
            else
            {
                participation = 1.0M;
            }
            // For example, a non-Spin&Go gross return of 60 with EvDeal 0.5 gives 30.
            return moneyNetWon * participation * setupWrapper.EvDeal;
        }


        /// <summary>
        /// Scales the buy-in cost by EvDeal, using the same COM fallback as CanCalculateCore; for
        /// example, buy-in 10 and EvDeal 0.8 give 8.
        /// </summary>
        protected override decimal CalculateBuyins(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyin = tourn.Buyin.TotalBuyin();
            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number);
            return buyin * setupWrapper.EvDeal;
        }

        protected override decimal CalculateTBA(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyin = tourn.Buyin.TotalBuyin();
            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }


            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number);

            // TBA is cast to decimal before multiplying; for example, buy-in 10, TBA 0.05 and
            // EvDeal 1 give 0.5.
            return buyin * (decimal)setupWrapper.TBA * setupWrapper.EvDeal;
        }

        protected override bool CheckJackPot(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            var buyin = tourn.Buyin.TotalBuyin();
            var moneyNetWon = (tourn.MoneyNetWon ?? -buyin) + buyin;
            // The tournament's own Multiplier is used when present; otherwise it is gross return
            // over buy-in, so buy-in 2 and gross 200 give 100.
            var multiplier = tourn.Multiplier.HasValue
                                            ? (decimal)tourn.Multiplier.Value
                                            : moneyNetWon / buyin;

            // Returns before any setup lookup, so a missing setup only matters for multipliers of
            // 100 or more.
            if (multiplier < 100)
            {
                return false;
            }

            if (!_reservations.Contains(reservation))
            {
                reservation = PokerRoomReservationEnum.COM;
            }

            var hash = GetTournamentTypeHash(tourn, pokerRoom, reservation);
            var setupWrapper = GetSetupWrapper(hash, tourn.Number);
            var participation = 0.0M;
            // Spin&Go tournaments count only if the won table gives a non-zero participation for
            // this multiplier.
            if (tourn.TournamentFlag == TournamentFlagEnum.SpinAndGo)
            {
                if (setupWrapper.Participation.WonParticipation.Keys.Contains(multiplier))
                {
                    participation = setupWrapper.Participation.GetParticipation(multiplier, true);
                }
            }
            else
            {
                // Non-Spin&Go tournaments always count once the multiplier reaches 100.
                participation = 1.0M;
            }
            return (multiplier >= 100) && participation != 0M;
        }


        /// <summary>
        /// Returns the first newest-first setup whose FromTournNumber the number reaches. An
        /// unknown hash throws KeyNotFoundException, and a number before every setup returns null.
        /// </summary>
        public TournNumberSetupWrapper GetSetupWrapper(int tournHash, long tournNumber)
        {
            return _setups[tournHash].FirstOrDefault(x => tournNumber >= x.FromTournNumber);
        }

        /// <summary>
        /// Jackpot figures come only from a contract's jackpot participation, which these setups
        /// do not carry.
        /// </summary>
        public override bool CanCalculateJackpotEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            return false;
        }

        public override bool CanCalculateJackpotNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            return false;
        }

        /// <summary>
        /// Null results match the false answers of both CanCalculateJackpot methods.
        /// </summary>
        public override decimal? CalculateJackpotEvWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            return null;
        }

        public override decimal? CalculateJackpotNetWon(TournamentBase tourn, PokerRoomEnum pokerRoom, PokerRoomReservationEnum reservation)
        {
            return null;
        }
    }
}
