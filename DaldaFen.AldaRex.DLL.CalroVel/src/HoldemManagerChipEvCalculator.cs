/*
 * Computes the hero's all-in adjusted chip EV. Per-player action totals become HandSummary
 * records, and those records are layered into main and side pots. Each pot the hero contests is
 * then valued either by the equity of the known hands on the all-in board or by what the hero
 * actually won. Calculate uses the equity path only for an all-in before the river with at most
 * one live player not all-in; otherwise it returns net chips won. GetHandPots consumes
 * ChipsOnTable on the shared summaries and CalculatePotChipEV reorders pot players, so both leave
 * the summaries changed.
 */
using HandHistories.Objects.Actions;
using HandHistories.Objects.Cards;
using HandHistories.Objects.Hand;
using HoldemHand;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.DLL.CalroVel
{
    public class HoldemManagerChipEvCalculator : ChipEvCalculator
    {
        public override ChipEvResult Calculate(HandHistory hh)
        {
            ChipEvResult result = new ChipEvResult();
            var summaries = GetHandSummaries(hh);
            // First throws if the hero is not among the summaries; matching is by Player
            // reference.
            var hero = summaries.First(p => p.Player == hh.Hero);
            result.WentToShowdown = HeroWentToShowdown(hh);
            result.ChipNetWon = hero.ChipsNetWon;
            var allInStreet = GetAllInStreet(hh);
            // True when the street at which at most one player was left neither folded nor all-in
            // is preflop, flop or turn; Street.Null or river make it false.
            bool isAngleShooter = allInStreet == Street.Preflop || allInStreet == Street.Flop || allInStreet == Street.Turn;

            if (hero.SawShowdown && isAngleShooter && summaries.Count(p => p.SawShowdown && !p.Folded) >= 2
                && summaries.Count(p => p.SawShowdown && !p.Folded && !p.IsAllIn) <= 1 
                && summaries.Any(p => p.IsAllIn && p.AllInStreet != Street.River)
                && !hero.Folded)
            {
                // A live player with no parsed hole cards makes equity impossible, so net chips
                // won is used instead.
                if (!summaries.Any(p => !p.Folded && p.HandMask == 0))
                {
                    // OR of every parsed hole-card mask, passed to the equity routines as dead
                    // cards.
                    ulong deadMask = 0;
                    foreach (var p in summaries)
                    {
                        deadMask |= p.HandMask;
                    }

                    // Board as it stood on the hand-level all-in street; this one mask is used for
                    // every pot rather than each pot's AllInBoardMask.
                    var allInBoardMask = Hand.ParseHand(hh.ComumnityCards.GetBoardOnStreet(allInStreet).ToString());
                    var pots = GetHandPots(summaries, hh.ComumnityCards);
                    result.ChipEvWon = HM2_CalculateChipEV(hh, pots, hero, result.ChipNetWon, allInBoardMask, deadMask);
                }
                else
                {
                    result.ChipEvWon = hero.ChipsNetWon;
                }
            }
            else
            {
                result.ChipEvWon = hero.ChipsNetWon;
            }
            return result;
        }


        /// <summary>
        /// Splits contributions into pot layers. Players are sorted by chips put in, and each pass
        /// takes the current player's stake as the share until the first all-in showdown player
        /// fixes it. That share is subtracted from every later player, and the next pass starts
        /// after the closing player. E.g. folded A 10, all-in B 50, C 100: pass one collects
        /// 10+50+50 = 110 with share 50 and players B, C, and pass two collects C's last 50 as a
        /// pot with only C. The loop ends once every ChipsOnTable is zero.
        /// </summary>
        private static List<HandPot> GetHandPots(List<HandSummary> summaries, BoardCards boardCards)
        {
            int potNum = 0;
            int playerIndex = 0;
            List<HandPot> result = new List<HandPot>();
            // The list is new but holds the same HandSummary objects, so the subtractions below
            // zero out the caller's ChipsOnTable.
            var copySummaries = summaries.OrderBy(x => x.ChipsOnTable).ToList();

            while (copySummaries.Any(p => p.ChipsOnTable > 0.0M))
            {
                HandPot handPot = new HandPot();
                decimal totalSize = 0.0M;
                decimal singlePlayerShare = 0.0M;
                bool isInitialized = false;
                string allInBoardString = string.Empty;
                for (int i = playerIndex; i < copySummaries.Count; i++)
                {
                    if (!isInitialized)
                    {
                        singlePlayerShare = copySummaries[i].ChipsOnTable;
                    }


                    copySummaries[i].ChipsOnTable -= singlePlayerShare;
                    totalSize += singlePlayerShare;

                    if (!isInitialized && copySummaries[i].IsAllIn && copySummaries[i].SawShowdown)
                    {
                        isInitialized = true;
                        playerIndex = i + 1;
                        // The pot's board is the board on the closing player's all-in street; if
                        // no one closes the pot, the string stays empty.
                        allInBoardString = boardCards.GetBoardOnStreet(copySummaries[i].AllInStreet).ToString();
                    }

                    if (copySummaries[i].SawShowdown && !copySummaries[i].Folded)
                    {
                        handPot.Players.Add(copySummaries[i]);
                    }
                }

                handPot.Number = potNum;
                handPot.TotalSize = totalSize;
                handPot.SinglePlayerShare = singlePlayerShare;
                handPot.AllInBoardMask = Hand.ParseHand(allInBoardString);
                result.Add(handPot);
                potNum++;
            }

            return result;
        }

        /// <summary>
        /// Builds one summary per player, keyed by name; a duplicate name in Players throws from
        /// Dictionary.Add.
        /// </summary>
        public static List<HandSummary> GetHandSummaries(HandHistory hh)
        {
            Dictionary<string, HandSummary> summaries = new Dictionary<string, HandSummary>();
            foreach (var player in hh.Players)
            {
                summaries.Add(player.PlayerName, new HandSummary { Player = player });
            }

            foreach (var action in hh.HandActions)
            {
                try
                {
                    // Amounts are signed, so summing every action gives net chips won.
                    summaries[action.PlayerName].ChipsNetWon += action.Amount;
                }
                catch (KeyNotFoundException)
                {
                    // An unknown name is retried with a trailing non-breaking space, and the
                    // action's name is rewritten in the hand history so the lookups below match.
                    summaries[action.PlayerName + "\u00A0"].ChipsNetWon += action.Amount;
                    action.PlayerName = action.PlayerName + "\u00A0";
                }

                if (action.IsAllIn)
                {
                    summaries[action.PlayerName].IsAllIn = true;
                    summaries[action.PlayerName].AllInStreet = action.Street;
                }


                switch (action.HandActionType)
                {
                    case HandActionType.SHOWS:
                        // Only players with a SHOWS action count as seeing showdown, and only they
                        // get a hand mask.
                        summaries[action.PlayerName].SawShowdown = true;

                        if (summaries[action.PlayerName].Player.HoleCards != null)
                        {
                            summaries[action.PlayerName].HandMask =
                                Hand.ParseHand(summaries[action.PlayerName].Player.HoleCards.ToString());
                        }

                        break;
                    case HandActionType.WINS:
                    case HandActionType.WINS_SIDE_POT:
                        {
                            WinningsAction winAction = (WinningsAction)action;
                            int potNumber = winAction.PotNumber;

                            // Records the pot numbers the player collected, later compared against
                            // HandPot.Number.
                            summaries[action.PlayerName].WonPots.Add(potNumber);
                        }
                        break;
                    case HandActionType.FOLD:
                        summaries[action.PlayerName].Folded = true;
                        // Contributions carry negative amounts, so negating them adds to the chips
                        // on table; a fold's amount is counted the same way.
                        summaries[action.PlayerName].ChipsOnTable += action.Amount * -1;
                        break;
                    case HandActionType.CALL:
                    case HandActionType.BET:
                    case HandActionType.RAISE:
                    case HandActionType.ANTE:
                    case HandActionType.POSTS:
                    case HandActionType.SMALL_BLIND:
                    case HandActionType.BIG_BLIND:
                    // UNCALLED_BET takes the same negation, so a positive returned amount lowers
                    // the stake.
                    case HandActionType.UNCALLED_BET:
                        summaries[action.PlayerName].ChipsOnTable += action.Amount * -1;
                        break;
                    case HandActionType.CHECK:
                    case HandActionType.MUCKS:
                    case HandActionType.UNKNOWN:
                        break;
                    default:
                        // Any action type not listed aborts the whole calculation.
                        throw new FormatException($"Not supported hand action type. Hand #{hh.HandId}.");
                }

            }

            return summaries.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Counts all-in and fold actions in order and returns the street of the action that leaves
        /// at most one player still able to act; e.g. with 3 players, a flop fold then a turn
        /// all-in gives Turn. Returns Street.Null if that never happens.
        /// </summary>
        private static Street GetAllInStreet(HandHistory hh)
        {
            int foldsCount = 0;
            foreach (var action in hh.HandActions)
            {
                if (action.IsAllIn || action.HandActionType == HandActionType.FOLD)
                {
                    foldsCount++;
                    if (hh.Players.Count - foldsCount <= 1)
                    {
                        return action.Street;
                    }
                }
            }

            return Street.Null;
        }

        /// <summary>
        /// Sums the hero's EV over every pot the hero contests. Pots with an all-in showdown player
        /// and two or more contestants use equity. Other pots credit the hero with the pot minus
        /// the hero's share when the hero won it, or when the hero is its first listed contestant
        /// and the pot holds more than that share.
        /// </summary>
        private static decimal HM2_CalculateChipEV(HandHistory hh, List<HandPot> pots, HandSummary hero, decimal netChipWon, ulong allInBoardMask, ulong deadMask)
        {
            var EV = 0.0M;

            foreach (var pot in pots)
            {
                if (pot.Players.Contains(hero))
                {
                    if (pot.Players.Any(p => p.IsAllIn && p.SawShowdown))
                    {
                        if (pot.Players.Count >= 2)
                        {                            
                            var result = CalculatePotChipEV(pot, hh, allInBoardMask, deadMask);
                            EV += result.NetChipEv;

                            // If the hero had zero equity in the last pot, the whole running total
                            // is replaced by actual net chips won.
                            if (pot == pots.Last() && result.Equity == 0)
                            {
                                EV = netChipWon;
                            }
                        }
                        else
                        {
                            if (hero.WonPots.Contains(pot.Number))
                            {
                                EV += pot.TotalSize - pot.SinglePlayerShare;
                            }
                            else if (pot.TotalSize != pot.SinglePlayerShare && pot.Players[0].Player.PlayerName == hero.Player.PlayerName)
                            {
                                EV += pot.TotalSize - pot.SinglePlayerShare;
                            }
                        }
                    }
                    else
                    {
                        if (hero.WonPots.Contains(pot.Number))
                        {
                            EV += pot.TotalSize - pot.SinglePlayerShare;
                        }
                        else if (pot.TotalSize != pot.SinglePlayerShare && pot.Players[0].Player.PlayerName == hero.Player.PlayerName)
                        {
                            EV += pot.TotalSize - pot.SinglePlayerShare;
                        }
                    }
                }
            }



            return EV;
        }

        /// <summary>
        /// Multiplies the hero's equity in one pot by the pot's total size, then subtracts the
        /// hero's share; e.g. pot 110, share 50, equity 0.6 gives 66 - 50 = 16. Supports exactly
        /// two or three contestants and throws otherwise.
        /// </summary>
        private static EquityResult CalculatePotChipEV(HandPot pot, HandHistory hh, ulong allInBoardMask, ulong deadMask)
        {
            var EV = 0.0M;
            double potEquity = 0;
            if (pot.Players.Any(p => p.HandMask == 0))
            {
                throw new FormatException($"Hand mask can't be null. Hand #{hh.HandId}");
            }
            var heroIndex = pot.Players.FindIndex(p => p.Player == hh.Hero);
            // The hero is swapped to index 0 because the equity taken is that of the first mask,
            // which reorders the pot's list in place. The caller only reaches here for pots
            // containing the hero, so the index is found.
            if (heroIndex != 0)
            {
                var tmp = pot.Players[0];
                pot.Players[0] = pot.Players[heroIndex];
                pot.Players[heroIndex] = tmp;
                heroIndex = 0;
            }

            if (pot.Players.Count == 2)
            {
                potEquity = Hand.Equity2(pot.Players[0].HandMask, pot.Players[1].HandMask, allInBoardMask, deadMask);
            }
            else if (pot.Players.Count == 3)
            {
                potEquity = Hand.Equity3(pot.Players[0].HandMask, pot.Players[1].HandMask, pot.Players[2].HandMask, allInBoardMask, deadMask)[0];
            }
            else
            {
                throw new NotImplementedException($"Not supported players count: {pot.Players.Count}.");
            }

            decimal heroChipEv = pot.TotalSize * (decimal)potEquity;
            if (pot.Players.Count == 2)
            {
                EV += heroChipEv - pot.SinglePlayerShare;

            }
            else if (pot.Players.Count == 3)
            {
                EV += heroChipEv - pot.SinglePlayerShare;

            }
            else
            {
                throw new NotImplementedException($"Not supported players count: {pot.Players.Count}.");
            }

            return new EquityResult
            {
                NetChipEv = EV,
                Equity = potEquity
            };
        }
    }
}
