/*
 * Fills a tournament view model's summary from two HyperEvCalculator instances, a default one and
 * a contract one. It first sets the buy-in figure. When asked, it also recomputes the EV, net-won
 * and jackpot figures. It then picks an AlgorithmMode from 1 to 10 from how the chips ended and
 * which import sources reached PokerRoom. Each mode copies its figures into both AllCalcSummary
 * and ReliableCalcSummary and sets HHCalcVerification. UpdateMultiplier runs last and reads the
 * chosen mode, which decides whether a multiplier is looked up in the tournament descriptions.
 * Order matters: Summary.Buyins feeds the pool and every PoolNW, and CustomNetWon feeds the pool.
 */
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using MoreLinq;
using System;
using System.Linq;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.Helpers
{
    /// <summary>
    /// Calculate Tournament Data
    /// </summary>
    public class TournamentHelper
    {
        /// <summary>
        /// Init all modes of tornament
        /// </summary>
        /// <param name="tourn"></param>
        /// <param name="defaultCalc"></param>
        /// <param name="contractCalc"></param>
        /// <param name="pokerRoom"></param>
        /// <param name="reservation"></param>
        /// <param name="recalculateEV"></param>
        public static void UpdateTournData(
            TournamentDetailViewModel tourn,
            HyperEvCalculator defaultCalc,
            HyperEvCalculator contractCalc,
            PokerRoomEnum pokerRoom,
            PokerRoomReservationEnum reservation,
            bool recalculateEV)
        {
            // The calculators, Buyin and Summary are checked up front because every later step
            // dereferences them. The tourn argument itself is not checked, so a null tourn fails
            // with a NullReferenceException at the Buyin check.
            if (defaultCalc == null)
            {
                throw new Exception("HT_ERROR_FIX defaultCalc is null");
            }

            if (contractCalc == null)
            {
                throw new Exception("HT_ERROR_FIX contractCalc is null");
            }

            if (tourn.Buyin == null)
            {
                throw new Exception("HT_ERROR_FIX tourn.Buyin is null");
            }

            if (tourn.Summary == null)
            {
                throw new Exception("HT_ERROR_FIX tourn.Summary is null");
            }

            decimal bt_default;

            // Buyins comes from the contract calculator when it succeeds, and otherwise from the
            // raw total buy-in. It must be set before the pool is chosen, because the pool
            // fallback and every PoolNW subtract it.
            tourn.Summary.Buyins = contractCalc.TryCalculateBuyins(tourn, pokerRoom, reservation, out bt_default)
                ? bt_default
                : tourn.Buyin.TotalBuyin();

            // When recalculateEV is false, the EV fields, CustomNetWon and the jackpot fields keep
            // the values tourn already holds. The mode selection below then reads those values as
            // they are.
            if (recalculateEV)
            {
                decimal evw_default;

                // A failed calculation stores null rather than zero, so later code and IsCalcError
                // can tell a failure apart from a real zero EV.
                tourn.Summary.HyperEvWon =
                    defaultCalc.TryCalculateHyperEvWon(tourn, pokerRoom, reservation, out evw_default,
                        tourn.Summary.ChipEvWon)
                        ? (decimal?) evw_default
                        : null;

                decimal evw_contract;

                // This uses the same ChipEvWon input as HyperEvWon but the contract calculator.
                // The result becomes PoolEV in most modes.
                tourn.Summary.CustomEV =
                    contractCalc.TryCalculateHyperEvWon(tourn, pokerRoom, reservation, out evw_contract,
                        tourn.Summary.ChipEvWon)
                        ? (decimal?) evw_contract
                        : null;

                decimal evw_topjack;

                tourn.Summary.HyperEvWonWithTopJack =
                    defaultCalc.TryCalculateHyperEvWonWithTopJack(tourn, pokerRoom, reservation, out evw_topjack,
                        tourn.Summary.ChipEvWon)
                        ? (decimal?) evw_topjack
                        : null;

                // IsCalcError is false only when all three summary EV values above were computed,
                // and any null makes it true. Failures of HyperEvReport and HyperEvWonTempServer
                // further down do not affect it.
                tourn.IsCalcError = tourn.Summary.HyperEvWon != null && tourn.Summary.CustomEV != null && tourn.Summary.HyperEvWonWithTopJack != null
                    ? (bool?) false
                    : true;

                decimal cnw;

                // This is a three-step fallback: contract money net won, then the TryRejectTopJack
                // result, then 0. On this path CustomNetWon is therefore never null.
                tourn.CustomNetWon = contractCalc.TryCalculateMoneyNetWon(tourn, pokerRoom, reservation, out cnw)
                    ? (decimal?)cnw
                    : contractCalc.TryRejectTopJack(tourn, pokerRoom, reservation, out decimal cnw_rejected)
                        ? (decimal?) cnw_rejected
                        : 0.0m;

                // The jackpot fields are set to null when they cannot be calculated, so a value
                // from an earlier run does not survive into this one.
                if (contractCalc.CanCalculateJackpotEvWon(tourn, pokerRoom, reservation))
                {
                    tourn.Summary.WinamaxJackpotEvWon =
                        contractCalc.CalculateJackpotEvWon(tourn, pokerRoom, reservation);
                }
                else
                {
                    tourn.Summary.WinamaxJackpotEvWon = null;
                }

                if (contractCalc.CanCalculateJackpotNetWon(tourn, pokerRoom, reservation))
                {
                    tourn.Summary.WinamaxJackpotNetWon =
                        contractCalc.CalculateJackpotNetWon(tourn, pokerRoom, reservation);
                }
                else
                {
                    tourn.Summary.WinamaxJackpotNetWon = null;
                }

                decimal et;

                // HyperEvReport and HyperEvWonTempServer reuse the default calculator with other
                // chip EV inputs, ChipEvOtherAlgorithm and ChipEvWonTempServer. They write outside
                // Summary and do not feed the mode selection.
                tourn.HyperEvReport =
                    defaultCalc.TryCalculateHyperEvWon(tourn, pokerRoom, reservation, out et,
                        tourn.ChipEvOtherAlgorithm)
                        ? (decimal?) et
                        : null;

                decimal ets;

                tourn.HyperEvWonTempServer =
                    defaultCalc.TryCalculateHyperEvWon(tourn, pokerRoom, reservation, out ets,
                        tourn.ChipEvWonTempServer)
                        ? (decimal?) ets
                        : null;
            }

            decimal pool;

            // When the contract calculator can compute the core, the pool is CustomNetWon, or 0 if
            // it is null. Otherwise the pool is Buyins, so PoolNW = pool − Buyins comes out as 0.
            // Example: with Buyins 10 and CustomNetWon 25, PoolNW is 15; without core support it
            // is 10 − 10 = 0.
            if (contractCalc != null && contractCalc.CanCalculateCore(tourn, pokerRoom, reservation))
            {
                pool = tourn.CustomNetWon.HasValue ? tourn.CustomNetWon.Value : 0;
            }
            else
            {
                pool = tourn.Summary.Buyins;
            }

            // High is the default. The branches below may lower it to Normal or Low, and modes 7
            // and 10 rely on this default where they set nothing themselves.
            tourn.HHCalcVerification = VerificationEnum.High;

            // This tests whether the player lost exactly the starting stack. Example:
            // StartingStackSize 500 and ChipNetWon −500 select mode 1, and it is tested before
            // every other case.
            if (tourn.Summary.ChipNetWon == -tourn.StartingStackSize)
            {
                // eliminato subito!
                tourn.Summary.AlgorithmMode = 1;

                // In this mode each figure is written identically to the All and Reliable
                // summaries.
                tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;

                tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.CustomEV;
                tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.CustomEV;

                tourn.Summary.AllCalcSummary.PoolNW = pool - tourn.Summary.Buyins;
                tourn.Summary.ReliableCalcSummary.PoolNW = pool - tourn.Summary.Buyins;

                tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;

                // NetWon uses the service-reported MoneyNetWonService minus the total buy-in, not
                // CustomNetWon.
                tourn.Summary.AllCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                      tourn.Buyin.TotalBuyin();
                tourn.Summary.ReliableCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                           tourn.Buyin.TotalBuyin();


                // This compares enum values by their underlying order, so any source at or beyond
                // PokerRoom counts as High.
                tourn.HHCalcVerification = (tourn.HandHistoryVer >= ImportDataSource.PokerRoom
                    ? VerificationEnum.High
                    : VerificationEnum.Normal);
            }
            else if (tourn.Summary.ChipNetWon == tourn.StartingStackSize * (tourn.TableSize - 1))
            {
                // The enclosing test means the player won every other seat's stack. Example: stack
                // 500 at TableSize 3 gives ChipNetWon 1000. A zero service payout then selects
                // mode 2, and any other payout selects mode 3.
                if (tourn.MoneyNetWonService == 0)
                {
                    // vittoria tavolo finale senza denaro
                    tourn.Summary.AlgorithmMode = 2;

                    // defpool falls back to Buyins and netw falls back to the total buy-in. If
                    // both TBA calculations fail, PoolNW and NetWon therefore come out as 0.
                    var defpool = contractCalc.TryCalculateTBA(tourn, pokerRoom, reservation, out decimal p1)
                        ? p1
                        : tourn.Summary.Buyins;

                    var netw = defaultCalc.TryCalculateTBA(tourn, pokerRoom, reservation, out decimal n1)
                        ? n1
                        : tourn.Buyin.TotalBuyin();

                    tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;

                    tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.CustomEV;
                    tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.CustomEV;

                    tourn.Summary.AllCalcSummary.PoolNW = defpool - tourn.Summary.Buyins;
                    tourn.Summary.ReliableCalcSummary.PoolNW = defpool - tourn.Summary.Buyins;

                    tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;

                    // NetWon uses netw instead of MoneyNetWonService, which is 0 in this branch.
                    tourn.Summary.AllCalcSummary.NetWon = netw - tourn.Buyin.TotalBuyin();
                    tourn.Summary.ReliableCalcSummary.NetWon = netw - tourn.Buyin.TotalBuyin();
                }
                else
                {
                    // Hypertournament con premio impostato
                    tourn.Summary.AlgorithmMode = 3;


                    tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                    tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;

                    tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.CustomEV;
                    tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.CustomEV;

                    tourn.Summary.AllCalcSummary.PoolNW = pool - tourn.Summary.Buyins;
                    tourn.Summary.ReliableCalcSummary.PoolNW = pool - tourn.Summary.Buyins;

                    tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                    tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;

                    tourn.Summary.AllCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                          tourn.Buyin.TotalBuyin();
                    tourn.Summary.ReliableCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                               tourn.Buyin.TotalBuyin();
                }

                // This verification rule is shared by modes 2 and 3.
                tourn.HHCalcVerification = (tourn.HandHistoryVer >= ImportDataSource.PokerRoom
                    ? VerificationEnum.High
                    : VerificationEnum.Normal);
            }
            else if (tourn.IPokerSplit == IPokerSplit.Yes || tourn.IPokerSplit == IPokerSplit.Maybe)
            {
                // Mode 10 is tested only after the bust-out and full-win checks. A split
                // tournament with either of those chip results therefore still gets mode 1, 2 or
                // 3.
                tourn.Summary.AlgorithmMode = 10;

                tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;

                tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.CustomEV;
                tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.CustomEV;

                tourn.Summary.AllCalcSummary.PoolNW = pool - tourn.Summary.Buyins;
                tourn.Summary.ReliableCalcSummary.PoolNW = pool - tourn.Summary.Buyins;

                tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;

                tourn.Summary.AllCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                      tourn.Buyin.TotalBuyin();
                tourn.Summary.ReliableCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                           tourn.Buyin.TotalBuyin();

                tourn.HHCalcVerification = (tourn.HandHistoryVer >= ImportDataSource.PokerRoom
                    ? VerificationEnum.High
                    : VerificationEnum.Normal);
            }
            else
            {
                // The contract calculator's jackpot check decides whether modes 4 and 5 keep or
                // zero their money figures, and it also qualifies mode 8.
                bool jackPot = contractCalc.TryCheckJackPot(tourn, pokerRoom, reservation);

                // With fewer than two hands, chip EV and hyper EV are forced to zero and the
                // tournament ends as Low.
                if (tourn.HandsCount < 2)
                {
                    // non ha senso mostrare il pool quando:
                    // - torneo senza mani perchè è stato un errore di audit e di hh
                    // - vittoria secca al tavolo n. 1 senza premio di pool

                    // controllo audit effettuato
                    if (tourn.AuditVer >= ImportDataSource.PokerRoom)
                    {
                        // In mode 4, AllCalcSummary keeps PoolNW and NetWon unconditionally, while
                        // ReliableCalcSummary keeps them only when a jackpot was found.
                        tourn.Summary.AlgorithmMode = 4;

                        tourn.Summary.AllCalcSummary.EvChips = 0;
                        tourn.Summary.ReliableCalcSummary.EvChips = 0;

                        tourn.Summary.AllCalcSummary.PoolEV = 0;
                        tourn.Summary.ReliableCalcSummary.PoolEV = 0;

                        tourn.Summary.AllCalcSummary.PoolNW = pool - tourn.Summary.Buyins;
                        tourn.Summary.ReliableCalcSummary.PoolNW = jackPot ? pool - tourn.Summary.Buyins : 0;

                        tourn.Summary.AllCalcSummary.HyperEV = 0;
                        tourn.Summary.ReliableCalcSummary.HyperEV = 0;

                        tourn.Summary.AllCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                              tourn.Buyin.TotalBuyin();
                        tourn.Summary.ReliableCalcSummary.NetWon = jackPot
                            ? tourn.MoneyNetWonService - tourn.Buyin.TotalBuyin()
                            : 0;
                    }
                    else
                    {
                        // In mode 5, both summaries zero their pool and net figures unless a
                        // jackpot was found.
                        tourn.Summary.AlgorithmMode = 5;


                        tourn.Summary.AllCalcSummary.EvChips = 0;
                        tourn.Summary.ReliableCalcSummary.EvChips = 0;

                        tourn.Summary.AllCalcSummary.PoolEV = 0;
                        tourn.Summary.ReliableCalcSummary.PoolEV = 0;

                        tourn.Summary.AllCalcSummary.PoolNW = jackPot ? pool - tourn.Summary.Buyins : 0;
                        tourn.Summary.ReliableCalcSummary.PoolNW = jackPot ? pool - tourn.Summary.Buyins : 0;

                        tourn.Summary.AllCalcSummary.HyperEV = 0;
                        tourn.Summary.ReliableCalcSummary.HyperEV = 0;

                        tourn.Summary.AllCalcSummary.NetWon = jackPot
                            ? tourn.MoneyNetWonService - tourn.Buyin.TotalBuyin()
                            : 0;
                        tourn.Summary.ReliableCalcSummary.NetWon = jackPot
                            ? tourn.MoneyNetWonService - tourn.Buyin.TotalBuyin()
                            : 0;
                    }

                    // This overrides the High default and any value set earlier in this call.
                    tourn.HHCalcVerification = VerificationEnum.Low;
                }
                else
                {
                    // The audit version takes precedence over the hand history version, so mode 7
                    // is reached only when the audit is below PokerRoom.
                    if (tourn.AuditVer >= ImportDataSource.PokerRoom)
                    {
                        // controllo hypertournament effettuato
                        tourn.Summary.AlgorithmMode = 6;


                        // Mode 6 copies every figure into both summaries unchanged.
                        tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                        tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;

                        tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.CustomEV;
                        tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.CustomEV;

                        tourn.Summary.AllCalcSummary.PoolNW = pool - tourn.Summary.Buyins;
                        tourn.Summary.ReliableCalcSummary.PoolNW = pool - tourn.Summary.Buyins;

                        tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                        tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;

                        tourn.Summary.AllCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                              tourn.Buyin.TotalBuyin();
                        tourn.Summary.ReliableCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                                   tourn.Buyin.TotalBuyin();

                        tourn.HHCalcVerification = (tourn.HandHistoryVer >= ImportDataSource.PokerRoom
                            ? VerificationEnum.High
                            : VerificationEnum.Normal);
                    }
                    else if (tourn.HandHistoryVer >= ImportDataSource.PokerRoom)
                    {
                        // Mode 7 copies the same figures as mode 6 but keeps the High default
                        // verification.
                        tourn.Summary.AlgorithmMode = 7;


                        tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                        tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;

                        tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.CustomEV;
                        tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.CustomEV;

                        tourn.Summary.AllCalcSummary.PoolNW = pool - tourn.Summary.Buyins;
                        tourn.Summary.ReliableCalcSummary.PoolNW = pool - tourn.Summary.Buyins;

                        tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                        tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;

                        tourn.Summary.AllCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                              tourn.Buyin.TotalBuyin();
                        tourn.Summary.ReliableCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                                   tourn.Buyin.TotalBuyin();
                    }
                    else if (tourn.Multiplier != null || jackPot)
                    {
                        // Mode 8 is reached when neither the audit nor the hand history reaches
                        // PokerRoom but a multiplier is already known or a jackpot was found.
                        tourn.Summary.AlgorithmMode = 8;


                        tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                        tourn.Summary.ReliableCalcSummary.EvChips = tourn.Summary.ChipEvWon;

                        tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.CustomEV;
                        tourn.Summary.ReliableCalcSummary.PoolEV = tourn.Summary.CustomEV;

                        tourn.Summary.AllCalcSummary.PoolNW = pool - tourn.Summary.Buyins;
                        tourn.Summary.ReliableCalcSummary.PoolNW = pool - tourn.Summary.Buyins;

                        tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                        tourn.Summary.ReliableCalcSummary.HyperEV = tourn.Summary.HyperEvWon;

                        tourn.Summary.AllCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                              tourn.Buyin.TotalBuyin();
                        tourn.Summary.ReliableCalcSummary.NetWon = tourn.MoneyNetWonService -
                                                                   tourn.Buyin.TotalBuyin();
                    }
                    else
                    {
                        tourn.Summary.AlgorithmMode = 9;


                        // In mode 9, only AllCalcSummary keeps chip EV, PoolEV and HyperEV. The
                        // money figures are 0 in both summaries, and ReliableCalcSummary is
                        // entirely 0.
                        tourn.Summary.AllCalcSummary.EvChips = tourn.Summary.ChipEvWon;
                        tourn.Summary.ReliableCalcSummary.EvChips = 0;

                        tourn.Summary.AllCalcSummary.PoolEV = tourn.Summary.CustomEV;
                        tourn.Summary.ReliableCalcSummary.PoolEV = 0;

                        tourn.Summary.AllCalcSummary.PoolNW = 0;
                        tourn.Summary.ReliableCalcSummary.PoolNW = 0;

                        tourn.Summary.AllCalcSummary.HyperEV = tourn.Summary.HyperEvWon;
                        tourn.Summary.ReliableCalcSummary.HyperEV = 0;

                        tourn.Summary.AllCalcSummary.NetWon = 0;
                        tourn.Summary.ReliableCalcSummary.NetWon = 0;
                    }

                    // Modes 8 and 9 report Normal; mode 6 keeps its own value and mode 7 the High
                    // set above.
                    if (tourn.Summary.AlgorithmMode >= 8)
                    {
                        tourn.HHCalcVerification = VerificationEnum.Normal;
                    }
                }
            }


            // This runs after AlgorithmMode is final because UpdateMultiplier acts only on modes 1
            // and 3. With canThrow left false, failures are only recorded in MultiplierError.
            UpdateMultiplier(tourn, pokerRoom, reservation);
        }

        /// <summary>
        /// Derives tourn.Multiplier from the payout-to-buy-in ratio for modes 1 and 3. An existing
        /// Multiplier is kept for Winamax, for GGPoker, and for IPoker split tournaments marked Yes
        /// or Maybe.
        /// </summary>
        private static void UpdateMultiplier(TournamentDetailViewModel tourn,
            PokerRoomEnum pokerRoom,
            PokerRoomReservationEnum pokerRoomReservation,
            bool canThrow = false)
        {
            if (pokerRoom == PokerRoomEnum.Winamax && tourn.Multiplier.HasValue)
            {
                return;
            }

            if (pokerRoom == PokerRoomEnum.GGPoker && tourn.Multiplier.HasValue)
            {
                return;
            }

            if (pokerRoom == PokerRoomEnum.IPoker
                && (tourn.IPokerSplit == IPokerSplit.Yes || tourn.IPokerSplit == IPokerSplit.Maybe))
            {
                if (tourn.Multiplier.HasValue)
                {
                    return;
                }
            }

            // id records which lookup step failed. It stays −199 when the exception comes from
            // anywhere else, for example FindDescription or a zero total buy-in in the division
            // below.
            int id = -199;

            try
            {
                // In every other mode, or when the service payout is 0, nothing changes, and
                // MultiplierError is not touched.
                if (tourn.MoneyNetWonService != 0.0m && (tourn.Summary.AlgorithmMode == 1 || tourn.Summary.AlgorithmMode == 3))
                {
                    var setups = TournDescriptionHelper.FindDescription(tourn, pokerRoom, pokerRoomReservation, 60);

                    if (setups.Count == 0)
                    {
                        id = -101;
                        throw new Exception(string.Format("Can't find any tournament description: {0}", tourn.Number));
                    }

                    // This flattens the multiplier setups of all found descriptions and keeps only
                    // those whose FirstTournNumber is not above this tournament's number.
                    var multSetups = setups.SelectMany(x => x.MultipliersSetups).
                        Where(x => tourn.Number >= x.FirstTournNumber).
                        ToList();

                    if (multSetups.Count == 0)
                    {
                        id = -102;
                        throw new Exception(string.Format("Can't find any multiplier setup: {0}", tourn.Number));
                    }

                    // Example: a payout of 50 on a buy-in of 10 gives 5.0. The value is matched by
                    // exact equality, so 5.0 matches a count of 5, but 4.99 matches nothing and
                    // ends in −103.
                    double localMultiplier = (double)(tourn.MoneyNetWonService / tourn.Buyin.TotalBuyin());


                    TournamentMultipliersSetupDTO setup = null;

                    if (tourn.Summary.AlgorithmMode == 3)
                    {
                        // Mode 3 matches the first-place count; mode 1 matches the second-place or
                        // third-place count. Among the matching setups, the one with the highest
                        // FirstTournNumber is chosen.
                        var matches = multSetups.Where(x => x.Items.Any(i => i.FirstPlaceBuyinsCount == localMultiplier));
                        setup = matches.Any() ? matches.MaxBy(x => x.FirstTournNumber) : null;
                    }
                    else if (tourn.Summary.AlgorithmMode == 1)
                    {
                        var matches = multSetups.Where(x => x.Items.Any(i => i.SecondPlaceBuyinsCount == localMultiplier || i.ThirdPlaceBuyinsCount == localMultiplier));
                        setup = matches.Any() ? matches.MaxBy(x => x.FirstTournNumber) : null;
                    }

                    if (setup == null)
                    {
                        id = -103;
                        throw new Exception(string.Format("Can't find exact multiplier setup: {0}", tourn.Number));
                    }


                    TournamentMultipliersItemDTO item = null;

                    if (tourn.Summary.AlgorithmMode == 3)
                    {
                        // The item is found again inside the chosen setup with the same test. When
                        // several items match, FirstOrDefault takes the first in Items order.
                        item = setup.Items.FirstOrDefault(x => x.FirstPlaceBuyinsCount == localMultiplier);
                    }
                    else
                    {
                        if (tourn.Summary.AlgorithmMode == 1)
                        {
                            item = setup.Items.FirstOrDefault(x =>
                                x.SecondPlaceBuyinsCount == localMultiplier
                                || x.ThirdPlaceBuyinsCount == localMultiplier);
                        }
                    }

                    if (item == null)
                    {
                        id = -104;
                        throw new Exception(string.Format("Can't find exact multiplier item: {0}", tourn.Number));
                    }


                    // MultiplierError is not reset on success, so an earlier error code remains
                    // alongside the new multiplier.
                    var mult = item.Multiplier();

                    if (tourn.Multiplier != mult)
                    {
                        tourn.Multiplier = mult;
                    }
                }
            }
            catch
            {
                // The catch stores the step code for every exception type, and rethrows only when
                // canThrow is true.
                tourn.MultiplierError = id;

                if (canThrow)
                {
                    throw;
                }
            }
        }
    }
}
