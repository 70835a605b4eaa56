/*
 * Estimates a hero's all-in-adjusted chip result for one hand history, following rules selected by
 * a PT4VersionEnum value. Calculate first folds all actions into per-player HandSummary records
 * holding chips invested, showdown, folds, all-ins, won pots and hole-card masks. When a pre-river
 * all-in reaches a multiway showdown with every live hand known, it splits the invested chips into
 * HandPot layers and sums the hero's equity-weighted share per pot. The pt4Version field picks
 * both the skip rule and the pot-summing rule. In every other case the result equals the actual
 * net chips won.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Cards;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;

namespace DaldaFen.AldaRex.DLL.CalroVel
{
    public class PokerTrackerChipEvCalculator : ChipEvCalculator
    {
        /// <summary>
        /// First throws if no summary's Player equals hh.Hero. ChipNetWon is the hero's summed
        /// action amounts.
        /// </summary>
        public override ChipEvResult Calculate(HandHistory hh)
        {
            var result = new ChipEvResult();
            var hhSummaryPlayers = GetHandPlayers(hh);
            var heroSummary = hhSummaryPlayers.First(p => p.Player == hh.Hero);

            result.WentToShowdown = HeroWentToShowdown(hh);
            result.ChipNetWon = heroSummary.ChipsNetWon;

            // The nested tests fall back to ChipEvWon = ChipNetWon unless all of these hold: the
            // hero saw showdown, at least two unfolded players saw showdown, some player went
            // all-in before the river, the hero did not fold, and every unfolded player has a
            // nonzero hand mask.
            if (heroSummary.SawShowdown)
            {
                if (hhSummaryPlayers.Count(p => p.SawShowdown && !p.Folded) >= 2)
                {
                    if (hhSummaryPlayers.Any(p => p.IsAllIn && p.AllInStreet != Street.River))
                    {
                        if (!heroSummary.Folded)
                        {
                            if (!hhSummaryPlayers.Any(p => !p.Folded && p.HandMask == 0))
                            {
                                // A hand that the selected version's skip rule matches also keeps
                                // its actual net result.
                                if (PT4_SkipHand(hh, pt4Version))
                                {
                                    result.ChipEvWon = result.ChipNetWon;
                                    return result;
                                }
                                else
                                {
                                    // The dead mask unions every known hole-card mask, folded
                                    // players' included, so those cards are left out of the equity
                                    // runouts.
                                    ulong deadMask = 0;
                                    foreach (var p in hhSummaryPlayers) deadMask |= p.HandMask;

                                    // Each pot's board is cut from hh.ComumnityCards at the street
                                    // where that pot's all-in player went all-in.
                                    var pots = GetHandPots(hhSummaryPlayers, hh.ComumnityCards);
                                    result.ChipEvWon = PT4_CalculateChipEV(pt4Version, hh, hhSummaryPlayers, pots, heroSummary, result.ChipNetWon, deadMask);
                                }
                            }
                            else
                            {
                                result.ChipEvWon = heroSummary.ChipsNetWon;
                            }
                        }
                        else
                        {
                            result.ChipEvWon = heroSummary.ChipsNetWon;
                        }
                    }
                    else
                    {
                        result.ChipEvWon = heroSummary.ChipsNetWon;
                    }
                }
                else
                {
                    result.ChipEvWon = heroSummary.ChipsNetWon;
                }
            }
            else
            {
                result.ChipEvWon = heroSummary.ChipsNetWon;
            }

            return result;
        }

        /// <summary>
        /// Enum.GetValues returns members sorted by underlying value, so this is the highest-valued
        /// PT4VersionEnum member. Any member other than V_4_14_22 and V_4_14_21 makes the version
        /// dispatchers throw NotImplementedException.
        /// </summary>
        private readonly PT4VersionEnum pt4Version = Enum.GetValues(typeof(PT4VersionEnum)).Cast<PT4VersionEnum>().Last();

        /// <summary>
        /// Returns the hero's equity in one pot and the net chips it implies. Every pot player
        /// needs a nonzero hand mask, or a FormatException is thrown. The hero is swapped to index
        /// 0 of pot.Players, which changes the pot's own list, so that Equity2 and Equity3 report
        /// the hero's share first. Callers pass only pots that contain the hero, so FindIndex
        /// yields a valid index. Only two- or three-player pots are supported; other counts throw
        /// NotImplementedException.
        /// </summary>
        private EquityResult CalculatePotChipEV(HandPot pot, HandHistory hh, ulong deadMask)
        {
            var result = 0.0m;
            double equity = 0;

            if (pot.Players.Any(p => p.HandMask == 0))
            {
                throw new FormatException($"Hand #{hh.HandId} has wrong format. Hand mask can't be null.");
            }
            
            var heroIdx = pot.Players.FindIndex(p => p.Player == hh.Hero);
            if (heroIdx != 0)
            {
                var temp = pot.Players[0];

                pot.Players[0] = pot.Players[heroIdx];
                pot.Players[heroIdx] = temp;

                heroIdx = 0;
            }

            if (pot.Players.Count == 2)
            {
                equity = equity = HoldemHand.Hand.Equity2(pot.Players[0].HandMask, pot.Players[1].HandMask, pot.AllInBoardMask, deadMask);
            }
            else if (pot.Players.Count == 3)
            {
                var eqs = HoldemHand.Hand.Equity3(pot.Players[0].HandMask, pot.Players[1].HandMask, pot.Players[2].HandMask, pot.AllInBoardMask, deadMask);
                equity = eqs[0];
            }
            else
            {
                throw new NotImplementedException($"ChipEV math for {pot.Players.Count} players are not supported.");
            }

            // The net value is the equity share of the whole pot minus the hero's own stake in it.
            // For example, TotalSize 150, SinglePlayerShare 50 and equity 0.5 give 75 − 50 = 25.
            var fullPotShare = pot.TotalSize * (decimal)equity;
            if (pot.Players.Count == 1)
            {
                result += fullPotShare;
            }
            else if (pot.Players.Count == 2)
            {
                result += fullPotShare - pot.SinglePlayerShare;
            }
            else if (pot.Players.Count == 3)
            {
                result += fullPotShare - pot.SinglePlayerShare;
            }

            
            return new EquityResult { Equity = equity, NetChipEv = result };
        }

        /// <summary>
        /// Builds one summary per seated player, keyed by name, so a duplicate PlayerName makes
        /// Dictionary.Add throw. Each action's Amount is added to ChipsNetWon. For folds and
        /// investing actions the Amount is also subtracted from ChipsOnTable, so ChipsOnTable holds
        /// the negated sum of those amounts, which GetHandPots later splits into pots.
        /// </summary>
        private List<HandSummary> GetHandPlayers(HandHistory hh)
        {
            var handSummaries = new Dictionary<string, HandSummary>();
            foreach (var p in hh.Players)
            {
                handSummaries.Add(p.PlayerName, new HandSummary { Player = p });
            }

            foreach (var action in hh.HandActions)
            {
                try
                {
                    handSummaries[action.PlayerName].ChipsNetWon += action.Amount;
                }
                catch (KeyNotFoundException)
                {
                    // A name missing from the dictionary is retried with a trailing no-break
                    // space, and the action itself is renamed so the lookups below use the same
                    // key. If that key is missing too, the KeyNotFoundException propagates.
                    handSummaries[action.PlayerName + "\u00A0"].ChipsNetWon += action.Amount;
                    action.PlayerName = action.PlayerName + "\u00A0";
                }
                

                switch (action.HandActionType)
                {
                    case HandActionType.SHOWS:
                        var player = handSummaries[action.PlayerName].Player;
                        // A player without hole cards still counts as at showdown but keeps a zero
                        // mask, which makes Calculate fall back to the net amount won.
                        if (player.HoleCards != null)
                        {
                            handSummaries[action.PlayerName].HandMask = HoldemHand.Hand.ParseHand(player.HoleCards.ToString());
                        }
                        handSummaries[action.PlayerName].SawShowdown = true;
                        break;
                    case HandActionType.WINS:
                    case HandActionType.WINS_SIDE_POT:
                        // WINS actions are cast to WinningsAction to record the pot number that
                        // PT4_CalculateChipEV_v4_14_22 checks against HandPot.Number.
                        var potNumber = ((WinningsAction)action).PotNumber;
                        handSummaries[action.PlayerName].WonPots.Add(potNumber);
                        break;
                    case HandActionType.FOLD:
                        handSummaries[action.PlayerName].Folded = true;
                        handSummaries[action.PlayerName].ChipsOnTable -= action.Amount;
                        break;
                    case HandActionType.BET:
                    case HandActionType.CHECK:
                    case HandActionType.CALL:
                    case HandActionType.RAISE:
                    case HandActionType.DOUBLE_BET:
                    case HandActionType.BIG_BLIND:
                    case HandActionType.SMALL_BLIND:
                    case HandActionType.ANTE:
                    case HandActionType.ALL_IN:
                        var playerSummary = handSummaries[action.PlayerName];
                        playerSummary.ChipsOnTable -= action.Amount;
                        break;
                    // These types change neither ChipsOnTable nor any flag, although their Amount
                    // was already added to ChipsNetWon above.
                    case HandActionType.UNCALLED_BET:
                    case HandActionType.BLIND_POST_MISSED_SMALL_BLIND:
                    case HandActionType.MUCKS:
                        break;
                    // Any other action type aborts the whole calculation.
                    default:
                        throw new FormatException($"Not supported hand action type. Hand #{hh.HandId}.");
                }

                // If a player has several all-in actions, the last one sets AllInStreet.
                if (action.IsAllIn)
                {
                    handSummaries[action.PlayerName].IsAllIn = true;
                    handSummaries[action.PlayerName].AllInStreet = action.Street;

                    // Only flop all-ins are flagged short. ShortAllInSize is the absolute sum of
                    // all of that player's flop amounts, not just the all-in action, and
                    // PT4_CalculateChipEV_v4_14_21 compares it with the pot size.
                    if (action.Street == Street.Flop)
                    {
                        handSummaries[action.PlayerName].ShortAllIn = true;

                        handSummaries[action.PlayerName].ShortAllInSize = Math.Abs(
                            hh.HandActions
                                .Where(x => x.Street == action.Street && x.PlayerName == action.PlayerName)
                                .Sum(x => x.Amount));
                    }

                }
            }

            return handSummaries.Select(x => x.Value).ToList();
        }

        /// <summary>
        /// Splits the invested chips into layered pots, smallest investor first. Each pass starts
        /// just after the previous pass's all-in player. Players before the first showdown all-in
        /// in range put in their whole remainder, and that all-in player's remainder then becomes
        /// the amount every later player pays. A pass with no such all-in takes each player's whole
        /// remainder, which empties every stack and ends the loop. Only unfolded showdown players
        /// join a pot. The summaries' ChipsOnTable values are consumed.
        /// </summary>
        private List<HandPot> GetHandPots(List<HandSummary> summaries, BoardCards boardCards)
        {
            int potNumber = 0;
            int lastAllInPlayerIndex = 0;

            var handPots = new List<HandPot>();
            var tempSummaries = summaries.OrderBy(x => x.ChipsOnTable).ToList();

            while (tempSummaries.Any(p => p.ChipsOnTable > 0.0m))
            {
                var p = new HandPot();
                var sum = 0m;

                decimal shortStackBet = 0m;
                bool foundShortAllInPlayer = false;
                string allInBoard = string.Empty;
                for (int i = lastAllInPlayerIndex; i < tempSummaries.Count; i++)
                {
                    if (!foundShortAllInPlayer)
                    {
                        shortStackBet = tempSummaries[i].ChipsOnTable;
                    }

                    // Example: remainders 50 (shown all-in), 100 and 100. Pass one takes 50 from
                    // each, giving pot 0 of 150 with share 50. Pass two starts at index 1, finds
                    // no all-in, and takes the remaining 50 and 50, giving pot 1 of 100.
                    tempSummaries[i].ChipsOnTable -= shortStackBet;
                    sum += shortStackBet;

                    if (!foundShortAllInPlayer && tempSummaries[i].IsAllIn && tempSummaries[i].SawShowdown)
                    {
                        foundShortAllInPlayer = true;
                        lastAllInPlayerIndex = i + 1;
                        allInBoard = boardCards.GetBoardOnStreet(tempSummaries[i].AllInStreet).ToString();
                    }

                    if (tempSummaries[i].SawShowdown && !tempSummaries[i].Folded)
                    {
                        p.Players.Add(tempSummaries[i]);
                    }

                }

                p.Number = potNumber;
                p.TotalSize = sum;
                // SinglePlayerShare is the last amount used: the all-in level when one was found,
                // otherwise the last player's remainder.
                p.SinglePlayerShare = shortStackBet;
                p.AllInBoardMask = HoldemHand.Hand.ParseHand(allInBoard);

                handPots.Add(p);

                potNumber++;
            }
            return handPots;
        }

        /// <summary>
        /// Selects the skip rule for the given version; any other version throws.
        /// </summary>
        private bool PT4_SkipHand(HandHistory hh, PT4VersionEnum pt4Version)
        {
            if (pt4Version == PT4VersionEnum.V_4_14_22)
            {
                return PT4_SkipHand_v4_14_22(hh);
            }
            else if (pt4Version == PT4VersionEnum.V_4_14_21)
            {
                return PT4_SkipHand_v4_14_21(hh);
            }

            throw new NotImplementedException("Not implemented PT4 version algorithm.");
        }

        /// <summary>
        /// Decides whether the newer rule leaves the hand at its actual net result. The test
        /// depends on whether the hand was three-handed with no fold.
        /// </summary>
        private bool PT4_SkipHand_v4_14_22(HandHistory hh)
        {
            var threeHanded = false;
            if (hh.Players.Count == 3)
            {
                if (!hh.HandActions.Any(x => x.HandActionType == HandActionType.FOLD))
                {
                    threeHanded = true;
                }
            }

            if (threeHanded)
            {
                var allInCount = 0;
                var allInStreets = new List<Street>();
                foreach (var action in hh.HandActions)
                {
                    if (action.IsAllIn)
                    {
                        allInCount++;
                        if (!allInStreets.Contains(action.Street))
                        {
                            allInStreets.Add(action.Street);
                        }
                    }
                }

                // With three players and no fold, the hand is valued only when at least two
                // all-ins happened, all on one street; otherwise it is skipped.
                if (allInCount >= 2 && allInStreets.Count == 1)
                {
                    return false;
                }

                return true;
            }
            else
            {
                var firstAllInActionIndex = 0;
                var firstAllInHit = false;

                for (int i = 0; i < hh.HandActions.Count; i++)
                {
                    if (!firstAllInHit && hh.HandActions[i].IsAllIn)
                    {
                        firstAllInActionIndex = i;
                        firstAllInHit = true;
                    }

                    // After the first all-in, a folding player who also bets, raises or
                    // double-bets anywhere after that all-in causes a skip. The inner scan is not
                    // bounded by the fold's position.
                    if (firstAllInHit && hh.HandActions[i].HandActionType == HandActionType.FOLD)
                    {
                        for (int j = firstAllInActionIndex + 1; j < hh.HandActions.Count; j++)
                        {
                            var aAction = hh.HandActions[j];
                            if (aAction.HandActionType == HandActionType.RAISE || aAction.HandActionType == HandActionType.BET || aAction.HandActionType == HandActionType.DOUBLE_BET)
                            {
                                if (hh.HandActions[j].PlayerName == hh.HandActions[i].PlayerName)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                // First cannot throw here, because Calculate reaches this only after some summary
                // was marked all-in, and only an IsAllIn action sets that flag.
                var firstAllInAction = hh.HandActions.First(x => x.IsAllIn);
                var firstAllInStreet = firstAllInAction.Street;
                if (hh.HandActions.Any(x => x.HandActionType == HandActionType.FOLD))
                {
                    var firstFoldAction = hh.HandActions.First(x => x.HandActionType == HandActionType.FOLD);
                    // Streets are compared in enum order, so a first fold on a later street than
                    // the first all-in skips the hand.
                    if (firstFoldAction.Street > firstAllInStreet)
                    {
                        return true;
                    }
                }



                return false;
            }
        }

        /// <summary>
        /// Older skip rule. It keeps the same raise-after-fold test for other hands but uses a
        /// different three-handed test and has no fold-street check.
        /// </summary>
        private bool PT4_SkipHand_v4_14_21(HandHistory hh)
        {
            var threeHanded = false;
            if (hh.Players.Count == 3)
            {
                if (!hh.HandActions.Any(x => x.HandActionType == HandActionType.FOLD))
                {
                    threeHanded = true;
                }
            }

            if (threeHanded)
            {
                var allInCount = 0;
                var allInStreet = Street.Null;
                var bets = new Dictionary<string, decimal>();
                var isPotUnktnown = false;
                bool heroPreAllIn = false;
                bool otherWon = false;
                var mySuicideStreet = Street.Null;

                // bets accumulates each player's absolute amounts over all actions. Once an all-in
                // has happened, a non-all-in action on a different, non-showdown street marks the
                // pot unknown if any total differs from the first-inserted player's total.
                foreach (var action in hh.HandActions)
                {
                    if (bets.ContainsKey(action.PlayerName))
                    {
                        bets[action.PlayerName] += Math.Abs(action.Amount);
                    }
                    else
                    {
                        bets.Add(action.PlayerName, Math.Abs(action.Amount));
                    }

                    if (action.IsAllIn)
                    {
                        allInCount++;
                        allInStreet = action.Street;

                        if (action.PlayerName == hh.Hero.PlayerName)
                        {
                            heroPreAllIn = true;
                            mySuicideStreet = action.Street;
                        }
                    }
                    else
                    {
                        if ( allInCount > 0 && action.Street != allInStreet && action.Street != Street.Showdown)
                        {
                            var first = bets.First().Value;
                            if (!bets.All(x => x.Value == first))
                            {
                                isPotUnktnown = true;
                            }
                        }

                        if (action.HandActionType == HandActionType.WINS || action.HandActionType == HandActionType.WINS_SIDE_POT)
                        {
                            if (action.PlayerName == hh.Hero.PlayerName)
                            {
                                otherWon = true;
                            }
                        }
                    }
                }

                if (allInCount >= 2 && allInStreet == Street.River && !heroPreAllIn && mySuicideStreet == Street.River && !otherWon)
                {
                    return true;
                }
                

                // Outcomes in order: no all-in skips, two or more all-ins are valued, and a single
                // all-in is skipped only when the pot was marked unknown.
                if (allInCount == 0)
                {
                    return true;
                }

                if (allInCount >= 2)
                {
                    return false;
                }

                if (isPotUnktnown)
                {
                    return true;
                }

                return false;
            }
            else
            {
                var firstAllInActionIndex = 0;
                var firstAllInHit = false;

                for (int i = 0; i < hh.HandActions.Count; i++)
                {
                    if (!firstAllInHit && hh.HandActions[i].IsAllIn)
                    {
                        firstAllInActionIndex = i;
                        firstAllInHit = true;
                    }

                    if (firstAllInHit && hh.HandActions[i].HandActionType == HandActionType.FOLD)
                    {
                        for (int j = firstAllInActionIndex + 1; j < hh.HandActions.Count; j++)
                        {
                            var aAction1 = hh.HandActions[j];
                            if (aAction1.HandActionType == HandActionType.RAISE || aAction1.HandActionType == HandActionType.BET || aAction1.HandActionType == HandActionType.DOUBLE_BET)
                            {
                                if (hh.HandActions[j].PlayerName == hh.HandActions[i].PlayerName)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }

                // Hands that are not three-handed without a fold are skipped only by the
                // raise-after-fold test above.
                return false;
            }

        }

        /// <summary>
        /// Selects the pot-summing rule for the given version; any other version throws.
        /// </summary>
        private decimal PT4_CalculateChipEV(PT4VersionEnum pt4Version, HandHistory hh, List<HandSummary> summaries, List<HandPot> pots, HandSummary hero, decimal netChipWon, ulong deadMask)
        {
            if (pt4Version == PT4VersionEnum.V_4_14_22)
            {
                return PT4_CalculateChipEV_v4_14_22(hh, summaries, pots, hero, netChipWon, deadMask);
            }
            else if(pt4Version == PT4VersionEnum.V_4_14_21)
            {
                return PT4_CalculateChipEV_v4_14_21(hh, summaries, pots, hero, netChipWon, deadMask);
            }

            throw new NotImplementedException("Not implemented PT4 version algorithm.");
        }

        /// <summary>
        /// Sums the hero's result over the pots that include the hero. Pots with a showdown all-in
        /// player and at least two players add CalculatePotChipEV's net value. Other pots count
        /// only when some player went all-in without reaching showdown: a pot the hero won adds the
        /// hero's whole ChipsNetWon, and any other pot subtracts its SinglePlayerShare.
        /// </summary>
        private decimal PT4_CalculateChipEV_v4_14_22(HandHistory hh, List<HandSummary> summaries, List<HandPot> pots, HandSummary hero, decimal netChipWon, ulong deadMask)
        {
            var chipEv = 0.0m;

            foreach (var pot in pots)
            {
                if (pot.Players.Contains(hero))
                {
                    if (pot.Players.Any(p => p.IsAllIn && p.SawShowdown))
                    {
                        if (pot.Players.Count >= 2)
                        {
                            var allInEquity = CalculatePotChipEV(pot, hh, deadMask);
                            chipEv += allInEquity.NetChipEv;

                            // pots.Last() is compared by reference, so a zero equity replaces the
                            // whole running total with the actual net won only on the final pot.
                            if (allInEquity.Equity == 0 && pot == pots.Last())
                            {
                                chipEv = netChipWon;
                            }
                            
                        }
                    }
                    else if(hero.WonPots.Contains(pot.Number))
                    {
                        if (summaries.Any(x => x.IsAllIn && !x.SawShowdown))
                        {
                            chipEv += hero.ChipsNetWon;
                        }
                    }
                    else if (summaries.Any(x => x.IsAllIn && !x.SawShowdown))
                    {
                        chipEv = chipEv - pot.SinglePlayerShare;
                    }
                }
            }

            return chipEv;
        }

        /// <summary>
        /// Older rule: any hero pot with an all-in player, shown or not, and at least two players
        /// is valued by equity, with the same zero-equity override on the last pot. All other pots
        /// add nothing.
        /// </summary>
        private decimal PT4_CalculateChipEV_v4_14_21(HandHistory hh, List<HandSummary> summaries, List<HandPot> pots, HandSummary hero, decimal netChipWon, ulong deadMask)
        {
            var chipEv = 0.0m;

            foreach (var pot in pots)
            {
                if (pot.Players.Contains(hero))
                {
                    if (pot.Players.Any(p => p.IsAllIn))
                    {
                        // In a heads-up pot with no preflop all-in, a flop short all-in worth at
                        // most 3% of the pot moves the board back before equity is computed. For
                        // example, ShortAllInSize 5 in a 200 pot gives 0.025, which qualifies.
                        if (pot.Players.Count == 2)
                        {
                            if (!pot.Players.Any(x => x.AllInStreet == Street.Preflop))
                            {
                                var allInPlayer = pot.Players.FirstOrDefault(x => x.ShortAllIn);
                                if (allInPlayer != null && (allInPlayer.ShortAllInSize / pot.TotalSize <= 0.03m))
                                {
                                    var allInBoardString = HoldemHand.Hand.MaskToString(pot.AllInBoardMask);
                                    // Eight characters is a flop of three space-separated cards,
                                    // which goes back to no board; otherwise the last card is dropped.
                                    if (allInBoardString.Length == 8)
                                    {
                                        pot.AllInBoardMask = 0;
                                    }
                                    else
                                    {
                                        var newString = allInBoardString.Substring(0, allInBoardString.Length - 2);
                                        pot.AllInBoardMask = HoldemHand.Hand.ParseHand(newString);
                                    }
                                }
                            }
                        }

                        // CalculatePotChipEV reads AllInBoardMask, which may have been overwritten
                        // above with the earlier board.
                        if (pot.Players.Count >= 2)
                        {
                            var allInEquity = CalculatePotChipEV(pot, hh, deadMask);
                            chipEv += allInEquity.NetChipEv;

                            if (allInEquity.Equity == 0 && pot == pots.Last())
                            {
                                chipEv = netChipWon;
                            }

                        }

                    }
                }
            }

            return chipEv;
        }
    }
}
