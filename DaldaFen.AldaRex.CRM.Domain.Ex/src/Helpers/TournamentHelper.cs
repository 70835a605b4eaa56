/*
 * Recomputes a tournament's summary figures from two EV calculators, sorts the tournament into one
 * of ten algorithm modes, and then tries to work out its prize multiplier. UpdateTournData first
 * fills Buyins and, when asked, the EV, net-won and jackpot fields. It then chooses the mode from
 * the chip result, the money won, the IPoker split flag, the hand count and the audit and
 * hand-history sources. For that mode it writes paired values into AllCalcSummary and
 * ReliableCalcSummary and sets HHCalcVerification. UpdateMultiplier runs last because it reads
 * AlgorithmMode and MoneyNetWon. For modes 1 and 3 it matches the ratio of money won to buy-in
 * against the multiplier setups in the tournament descriptions.
 */
using DaldaFen.AldaRex.CRM.Domain.Ex.PokerMath;
using MoreLinq;
using System;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    public class TournamentHelper
    {
        /// <summary>
        /// Changes tourn in place and returns nothing. When recalculateEV is false, the EV fields,
        /// MoneyNetWonCustom and IsCalcError keep their stored values, and the winnings and mode
        /// logic below reads those values.
        /// </summary>
        public static void UpdateTournData(
            Tournament tourn,
            HyperEvCalculator defaultCalc,
            HyperEvCalculator contractCalc,
            PokerRoomEnum pokerRoom,
            PokerRoomReservationEnum reservation,
            bool recalculateEV)
        {
            decimal winnings = 0.0M;
            decimal buyins;
            // Uses the contract calculator's buy-in when it succeeds; otherwise falls back to the
            // tournament's own Buyin.TotalValue.
            tourn.Summary.Buyins = contractCalc.TryCalculateBuyins(tourn, pokerRoom, reservation, out buyins) ? buyins : tourn.Buyin.TotalValue;

            if (recalculateEV)
            {
                decimal ev = 0;
                // The default calculator supplies the standard EV and the contract calculator the
                // custom one. Each field becomes null when its calculation fails, rather than
                // holding a zero.
                tourn.Summary.HyperEvWon = defaultCalc.TryCalculateHyperEvWon(tourn, pokerRoom, reservation, out ev) ? (decimal?)ev : null;

                decimal hvCustom = 0;
                tourn.Summary.HyperEvWonCustom = contractCalc.TryCalculateHyperEvWon(tourn, pokerRoom, reservation, out hvCustom) ? (decimal?)hvCustom : null;
                
                decimal hvTopJack = 0;
                tourn.Summary.HyperEvWonWithTopJack = defaultCalc.TryCalculateHyperEvWonWithTopJack(tourn, pokerRoom, reservation, out hvTopJack) ? (decimal?)hvTopJack : null;

                // IsCalcError is false only when all three EV values were computed. If any one of
                // them is null, it is set to true.
                tourn.IsCalcError =
                    tourn.Summary.HyperEvWon != null &&
                    tourn.Summary.HyperEvWonCustom != null &&
                    tourn.Summary.HyperEvWonWithTopJack != null
                        ? false
                        : (bool?)true;

                decimal nw = 0;
                decimal topJackNw = 0;

                // Tries in order: contract net won, then the TopJack rejection amount, then zero.
                // The first attempt that succeeds supplies the value.
                tourn.Summary.MoneyNetWonCustom = 
                    contractCalc.TryCalculateMoneyNetWon(tourn, pokerRoom, reservation, out nw) ? nw :
                        contractCalc.TryRejectTopJack(tourn, pokerRoom, reservation, out topJackNw) ? topJackNw :
                        0.0M;

                // Both jackpot fields stay null unless the matching Can… check passes, so the
                // Calculate… methods are only called after that check.
                tourn.Summary.WinamaxJackpotEvWon =
                    contractCalc.CanCalculateJackpotEvWon(tourn, pokerRoom, reservation) ? contractCalc.CalculateJackpotEvWon(tourn, pokerRoom, reservation) : (decimal?)null;

                tourn.Summary.WinamaxJackpotNetWon = 
                    contractCalc.CanCalculateJackpotNetWon(tourn, pokerRoom, reservation) ? contractCalc.CalculateJackpotNetWon(tourn, pokerRoom, reservation) : (decimal?)null;
            }

            // Winnings.

            if (contractCalc != null && contractCalc.CanCalculateCore(tourn, pokerRoom, reservation))
                winnings = tourn.Summary.MoneyNetWonCustom;
            else
                winnings = tourn.Summary.Buyins;

            // HH Verification.

            tourn.Summary.HHCalcVerification = VerificationEnum.High;

            // A ChipNetWon equal to minus the starting stack means every chip was lost. For
            // example, a starting stack of 500 with ChipNetWon of -500 selects mode 1.
            if (tourn.Summary.ChipNetWon != null && tourn.Summary.ChipNetWon == -tourn.StartingStackSize)
            {
                tourn.Summary.AlgorithmMode = 1;
                tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                // For example, winnings of 30 against Buyins of 10 give a PoolNW of 20.
                tourn.Summary.AllCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                tourn.Summary.ReliableCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                // MoneyNetWon is not computed in this method; it is read as already stored on the
                // summary.
                tourn.Summary.AllCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                tourn.Summary.ReliableCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                // Hand-history verification below PokerRoom is reported as Normal, otherwise as
                // High.
                tourn.Summary.HHCalcVerification = tourn.HandHistoryVerification < ImportDataSource.PokerRoom ? VerificationEnum.Normal : VerificationEnum.High;
            }
            else if (tourn.Summary.ChipNetWon != null && tourn.Summary.ChipNetWon == tourn.StartingStackSize * (tourn.TableSize - 1))
            {
                // Reached when ChipNetWon equals the starting stack times (TableSize - 1), so the
                // player holds every other seat's chips. With 3 seats of 500, that is 1000. No
                // money won here selects mode 2; any money selects mode 3.
                if (tourn.Summary.MoneyNetWon == 0)
                {
                    tourn.Summary.AlgorithmMode = 2;
                    // Both TBA attempts run even if the first fails; each result is only used when
                    // its own call succeeded.
                    var calcTBA = contractCalc.TryCalculateTBA(tourn, pokerRoom, reservation, out var rightBuyins);
                    var defaultCalcTBA = defaultCalc.TryCalculateTBA(tourn, pokerRoom, reservation, out var defaultTBA);

                    // If the contract TBA fails, rightBuyins falls back to Summary.Buyins, so the
                    // PoolNW set below becomes exactly zero.
                    rightBuyins = calcTBA ? rightBuyins : tourn.Summary.Buyins;
                    defaultTBA = defaultCalcTBA ? defaultTBA : tourn.Buyin.TotalValue;

                    tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                    tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                    tourn.Summary.AllCalcSummary.PoolNW = rightBuyins - tourn.Summary.Buyins;
                    tourn.Summary.ReliableCalcSummary.PoolNW = rightBuyins - tourn.Summary.Buyins;
                    tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    // Mode 2 takes NetWon from the default TBA rather than from MoneyNetWon, which
                    // is zero in this branch.
                    tourn.Summary.AllCalcSummary.NetWon = (defaultTBA - tourn.Buyin.TotalValue);
                    tourn.Summary.ReliableCalcSummary.NetWon = (defaultTBA - tourn.Buyin.TotalValue);
                }
                else
                {
                    // Mode 3 fills the same fields as mode 1. Its money being nonzero is what lets
                    // UpdateMultiplier search first-place multipliers for it.
                    tourn.Summary.AlgorithmMode = 3;
                    tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                    tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                    tourn.Summary.AllCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                    tourn.Summary.ReliableCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                    tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    tourn.Summary.AllCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                    tourn.Summary.ReliableCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                }

                // Applies to modes 2 and 3 alike.
                tourn.Summary.HHCalcVerification = tourn.HandHistoryVerification < ImportDataSource.PokerRoom ? VerificationEnum.Normal : VerificationEnum.High;
            }
            else if (tourn.IPokerSplit == IPokerSplit.Yes || tourn.IPokerSplit == IPokerSplit.Maybe)
            {
                // Checked only after both chip cases, so a split tournament that ended in a full
                // loss or a full win is still given mode 1, 2 or 3.
                tourn.Summary.AlgorithmMode = 10;
                tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                tourn.Summary.AllCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                tourn.Summary.ReliableCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                tourn.Summary.AllCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                tourn.Summary.ReliableCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                tourn.Summary.HHCalcVerification = tourn.HandHistoryVerification < ImportDataSource.PokerRoom ? VerificationEnum.Normal : VerificationEnum.High;
            }
            else
            {
                // Computed once here and read by modes 4, 5 and 8.
                var jackVerification = contractCalc.TryCheckJackPot(tourn, pokerRoom, reservation);

                // With fewer than 2 hands, all EV-type fields are set to zero, and
                // HHCalcVerification ends as Low.
                if (tourn.Summary.Hands < 2)
                {
                    if (tourn.AuditHistoryVerification >= ImportDataSource.PokerRoom)
                    {
                        // Mode 4: the audit source is PokerRoom or above. AllCalcSummary always
                        // gets the money figures, while ReliableCalcSummary gets them only when
                        // the jackpot check passed and zero otherwise.
                        tourn.Summary.AlgorithmMode = 4;
                        tourn.Summary.AllCalcSummary.EvChips = 0.0M;
                        tourn.Summary.ReliableCalcSummary.EvChips = 0.0M;
                        tourn.Summary.AllCalcSummary.PoolEV = 0.0M;
                        tourn.Summary.ReliableCalcSummary.PoolEV = 0.0M;
                        tourn.Summary.AllCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                        tourn.Summary.ReliableCalcSummary.PoolNW = jackVerification ? winnings - tourn.Summary.Buyins : 0.0M;
                        tourn.Summary.AllCalcSummary.HyperEV = 0.0M;
                        tourn.Summary.ReliableCalcSummary.HyperEV = 0.0M;
                        tourn.Summary.AllCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                        tourn.Summary.ReliableCalcSummary.NetWon = jackVerification ? (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue) : 0.0M;
                    }
                    else
                    {
                        // Mode 5: the audit source is below PokerRoom, so both summaries need the
                        // jackpot check before the money figures are kept.
                        tourn.Summary.AlgorithmMode = 5;
                        tourn.Summary.AllCalcSummary.EvChips = 0.0M;
                        tourn.Summary.ReliableCalcSummary.EvChips = 0.0M;
                        tourn.Summary.AllCalcSummary.PoolEV = 0.0M;
                        tourn.Summary.ReliableCalcSummary.PoolEV = 0.0M;
                        tourn.Summary.AllCalcSummary.PoolNW = jackVerification ? winnings - tourn.Summary.Buyins : 0.0M;
                        tourn.Summary.ReliableCalcSummary.PoolNW = jackVerification ? winnings - tourn.Summary.Buyins : 0.0M;
                        tourn.Summary.AllCalcSummary.HyperEV = 0.0M;
                        tourn.Summary.ReliableCalcSummary.HyperEV = 0.0M;
                        tourn.Summary.AllCalcSummary.NetWon = jackVerification ? (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue) : 0.0M;
                        tourn.Summary.ReliableCalcSummary.NetWon = jackVerification ? (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue) : 0.0M;
                    }

                    tourn.Summary.HHCalcVerification = VerificationEnum.Low;
                }
                else if (tourn.AuditHistoryVerification >= ImportDataSource.PokerRoom)
                {
                    // Mode 6: there are at least 2 hands and the audit source is PokerRoom or
                    // above. Both summaries receive the full set of values.
                    tourn.Summary.AlgorithmMode = 6;
                    tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                    tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                    tourn.Summary.AllCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                    tourn.Summary.ReliableCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                    tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    tourn.Summary.AllCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                    tourn.Summary.ReliableCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                    tourn.Summary.HHCalcVerification = tourn.HandHistoryVerification < ImportDataSource.PokerRoom ? VerificationEnum.Normal : VerificationEnum.High;
                }
                else if (tourn.HandHistoryVerification >= ImportDataSource.PokerRoom)
                {
                    // Mode 7 leaves HHCalcVerification at High as set above.
                    tourn.Summary.AlgorithmMode = 7;
                    // Reached when the audit source is below PokerRoom but the hand-history source
                    // is PokerRoom or above. It writes the same values as mode 6.
                    tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                    tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                    tourn.Summary.AllCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                    tourn.Summary.ReliableCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                    tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    tourn.Summary.AllCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                    tourn.Summary.ReliableCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                }
                else
                {
                    // Neither source reaches PokerRoom. A known multiplier or a passed jackpot
                    // check gives mode 8, with full values; otherwise mode 9 applies.
                    if (tourn.Multiplier.HasValue || jackVerification)
                    {
                        tourn.Summary.AlgorithmMode = 8;
                        tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                        tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                        tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                        tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                        tourn.Summary.AllCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                        tourn.Summary.ReliableCalcSummary.PoolNW = winnings - tourn.Summary.Buyins;
                        tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                        tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                        tourn.Summary.AllCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                        tourn.Summary.ReliableCalcSummary.NetWon = (tourn.Summary.MoneyNetWon - tourn.Buyin.TotalValue);
                    }
                    else
                    {
                        // Mode 9 keeps the EV figures in AllCalcSummary only. All money figures,
                        // and every ReliableCalcSummary field, are zero.
                        tourn.Summary.AlgorithmMode = 9;
                        tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                        tourn.Summary.ReliableCalcSummary.EvChips = 0.0M;
                        tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.HyperEvWonCustom;
                        tourn.Summary.ReliableCalcSummary.PoolEV = 0.0M;
                        tourn.Summary.AllCalcSummary.PoolNW = 0.0M;
                        tourn.Summary.ReliableCalcSummary.PoolNW = 0.0M;
                        tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                        tourn.Summary.ReliableCalcSummary.HyperEV = 0.0M;
                        tourn.Summary.AllCalcSummary.NetWon = 0.0M;
                        tourn.Summary.ReliableCalcSummary.NetWon = 0.0M;
                    }

                    // Applies to modes 8 and 9.
                    tourn.Summary.HHCalcVerification = VerificationEnum.Normal;
                }
            }

            // Must follow the mode selection, because UpdateMultiplier reads AlgorithmMode.
            UpdateMultiplier(tourn, pokerRoom, reservation);
        }

        /// <summary>
        /// canThrow defaults to false, and the call above passes no value, so failures are recorded
        /// in MultiplierError and not rethrown.
        /// </summary>
        private static void UpdateMultiplier(
            Tournament tourn, 
            PokerRoomEnum pokerRoom, 
            PokerRoomReservationEnum pokerRoomReservation, 
            bool canThrow = false)
        {
            // For GGPoker and Winamax, an existing multiplier is kept. For IPoker it is kept only
            // for split Yes or Maybe. Every other case falls through to the recalculation.
            if (pokerRoom == PokerRoomEnum.GGPoker && tourn.Multiplier != null)
                return;

            if (pokerRoom == PokerRoomEnum.Winamax && tourn.Multiplier != null)
                return;

            if (pokerRoom == PokerRoomEnum.IPoker
                 && (tourn.IPokerSplit == IPokerSplit.Yes || tourn.IPokerSplit == IPokerSplit.Maybe)
                 && tourn.Multiplier != null)
                return;

            // This is overwritten with a specific code before each deliberate throw. Any other
            // exception, such as a decimal divide by zero when Buyin.TotalValue is 0, is recorded
            // as -199.
            var multiplierError = -199;

            try
            {
                // Only modes 1 and 3 with nonzero money are handled. In every other case,
                // Multiplier is left unchanged and no error is recorded.
                if (tourn.Summary.MoneyNetWon != 0.0M &&
                     (tourn.Summary.AlgorithmMode == 1 || tourn.Summary.AlgorithmMode == 3))
                {
                    var tournDescriptions = TournDescriptionHelper.FindDescription(tourn, pokerRoom, pokerRoomReservation, 60);

                    if (tournDescriptions.Count == 0)
                    {
                        multiplierError = -101;
                        throw new Exception(string.Format("Can't find any tournament description: {0}", tourn.Number));
                    }

                    var allMultipliersSetups = tournDescriptions.SelectMany(x => x.MultipliersSetups);
                    // Keeps only setups whose FirstTournNumber is at or below this tournament's
                    // number. If none remain, error -102 is recorded.
                    var multipliersSetups = allMultipliersSetups.Where(x => tourn.Number >= x.FirstTournNumber).ToList();

                    if (multipliersSetups.Count == 0)
                    {
                        multiplierError = -102;
                        throw new Exception(string.Format("Can't find any multiplier setup: {0}", tourn.Number));
                    }
                    
                    // The money won expressed as a count of buy-ins. For example, 100 won on a
                    // total buy-in of 10 gives 10.0. It is compared with == below, so an item must
                    // hold exactly this ratio to match.
                    var localMultiplier = (double)(tourn.Summary.MoneyNetWon / tourn.Buyin.TotalValue);
                    TournamentMultipliersSetup multipliersSetup = null;
                    TournamentMultipliersItem multiplierItem = null;

                    if (tourn.Summary.AlgorithmMode == 3)
                    {
                        // Mode 3 (all chips won) is matched against first-place counts. Among the
                        // matching setups, the one with the highest FirstTournNumber is chosen.
                        var setupsByFirstPlaceMultipliers = multipliersSetups.Where(x => x.Items.Any(i => i.FirstPlaceBuyinsCount == localMultiplier));
                        multipliersSetup = setupsByFirstPlaceMultipliers.Any() ? setupsByFirstPlaceMultipliers.MaxBy(x => x.FirstTournNumber) : null;
                    }
                    else if (tourn.Summary.AlgorithmMode == 1)
                    {
                        // Mode 1 (all chips lost, yet money won) is matched against second- or
                        // third-place counts. Among the matching setups, the one with the highest
                        // FirstTournNumber is chosen.
                        var setupsByOtherPlaceMultipliers = multipliersSetups.Where(x => x.Items.Any(i => i.SecondPlaceBuyinsCount == localMultiplier || i.ThirdPlaceBuyinsCount == localMultiplier));
                        multipliersSetup = setupsByOtherPlaceMultipliers.Any() ? setupsByOtherPlaceMultipliers.MaxBy(x => x.FirstTournNumber) : null;
                    }

                    if (multipliersSetup == null)
                    {
                        multiplierError = -103;
                        throw new Exception(string.Format("Can't find exact multiplier setup: {0}", tourn.Number));
                    }

                    if (tourn.Summary.AlgorithmMode == 3)
                    {
                        // Within the chosen setup, the first item with the same ratio supplies the
                        // multiplier. The setup was picked because such an item exists, so -104 is
                        // not expected on this path.
                        multiplierItem = multipliersSetup.Items.FirstOrDefault(x => x.FirstPlaceBuyinsCount == localMultiplier);
                    }
                    else if (tourn.Summary.AlgorithmMode == 1)
                    {
                        multiplierItem = multipliersSetup.Items.FirstOrDefault(x => x.SecondPlaceBuyinsCount == localMultiplier || x.ThirdPlaceBuyinsCount == localMultiplier);
                    }

                    if (multiplierItem == null)
                    {
                        multiplierError = -104;
                        throw new Exception(string.Format("Can't find exact multiplier item: {0}", tourn.Number));
                    }

                    // The multiplier is written only when it differs from the current value.
                    var multiplier = multiplierItem.Multiplier();

                    if (tourn.Multiplier != multiplier)
                        tourn.Multiplier = multiplier;
                }
            }
            catch
            {
                // Stores the code set before the failure; the exception is rethrown only when
                // canThrow is true.
                tourn.MultiplierError = multiplierError;

                if (canThrow)
                    throw;
            }
        }
    }
}
