/*
 * Decides whether a tournament marked incomplete, with a nonzero net won and a two-player hand,
 * ended in a split, by matching the net won against the description's multiplier tables. The two
 * overloads run the same logic, one over domain entities and one over DTOs. The result starts out
 * holding the inputs unchanged with IPokerSplit null. Every path sets IPokerSplit to Yes, Maybe or
 * No, and only the Yes path changes MoneyNetWon, Multiplier and IsComplete.
 */
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Hand;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.IPoker
{
    public static class IPokerSplitHelper
    {
        /// <summary>
        /// On the Yes path hand.Hero is dereferenced. A zero tournBuyinTotalValue makes the decimal
        /// division below throw DivideByZeroException once a setup is selected.
        /// </summary>
        public static IPokerSplitResult IsIPokerSplit(long tournNumber, bool? tournIsComplete,
            decimal tournMoneyNetWon, decimal tournBuyinTotalValue, TournamentDescription desc,
            HandHistory hand, ImportDataSource dataSource)
        {
            var result = new IPokerSplitResult {IPokerSplit = null, MoneyNetWon = tournMoneyNetWon, IsComplete = tournIsComplete};
            // A null tournIsComplete counts as not incomplete and yields No.
            if (tournIsComplete == false)
            {
                // Only heads-up hands can qualify; any other player count, or a zero net won,
                // yields No.
                if (tournMoneyNetWon != decimal.Zero && hand.Players.Count == 2)
                {
                    if (desc != null)
                    {
                        if (desc.MultipliersSetups.Any())
                        {
                            TournamentMultipliersSetup targetMultiplierSetup = null;
                            // Picks, among the setups whose FirstTournNumber is at or below
                            // tournNumber, the one with the largest FirstTournNumber. If every
                            // setup starts after tournNumber, none is chosen and the result is
                            // None.
                            foreach (var multipliersSetup in desc.MultipliersSetups)
                            {
                                if (tournNumber >= multipliersSetup.FirstTournNumber)
                                {
                                    // The comparison below is strict, so when two setups share a
                                    // FirstTournNumber the earlier one in the list is kept.
                                    if (targetMultiplierSetup == null)
                                    {
                                        targetMultiplierSetup = multipliersSetup;
                                    }
                                    else if (targetMultiplierSetup.FirstTournNumber <
                                             multipliersSetup.FirstTournNumber)
                                    {
                                        targetMultiplierSetup = multipliersSetup;
                                    }
                                }
                            }

                            if (targetMultiplierSetup != null)
                            {
                                // Net won expressed in buy-ins: a net won of 30 with a buy-in
                                // total of 10 gives 3.0; the items' buy-in counts are compared to
                                // this by exact double equality.
                                var ratio = (double)(tournMoneyNetWon / tournBuyinTotalValue);
                                var itemsFirstSecond = new List<TournamentMultipliersItem>();
                                var itemsSecond = new List<TournamentMultipliersItem>();
                                var itemsThird = new List<TournamentMultipliersItem>();
                                foreach (var item in targetMultiplierSetup.Items)
                                {
                                    // Matches when the ratio equals the mean of the first and
                                    // second place payouts: first 5 and second 1 average 3.0,
                                    // matching a ratio of 3. One item can land in several of these
                                    // lists.
                                    if (((item.FirstPlaceBuyinsCount + item.SecondPlaceBuyinsCount) / 2D) == ratio)
                                    {
                                        itemsFirstSecond.Add(item);
                                    }
                                    // Items whose second or third place payout alone equals the
                                    // ratio make the result ambiguous, since the net won also fits
                                    // a plain finish.
                                    if (item.SecondPlaceBuyinsCount == ratio)
                                    {
                                        itemsSecond.Add(item);
                                    }
                                    if (item.ThirdPlaceBuyinsCount == ratio)
                                    {
                                        itemsThird.Add(item);
                                    }
                                }
                                // Zero matching items, or more than one, gives No.
                                if (itemsFirstSecond.Count == 1)
                                {
                                    // An ambiguous match is still accepted when the data source's
                                    // numeric value is 2 or higher; otherwise it becomes Maybe.
                                    if ((itemsSecond.Count == 0 && itemsThird.Count == 0) || (int)dataSource >= 2)
                                    {
                                        var multiplierItem= itemsFirstSecond[0];
                                        var heroHandActions = hand.HandActions.Where(x => x.PlayerName == hand.Hero.PlayerName).ToList();
                                        // Adds the Amount of each hero action to the hero's
                                        // starting stack and divides by both players' total
                                        // starting stacks; for example, 1500 plus actions summing
                                        // to -500 over 3000 gives one third.
                                        var heroStackSizeRatio = ((hand.Hero.StartingStack + heroHandActions.Sum(x => x.Amount)) / hand.Players.Sum(x => x.StartingStack));
                                        // Doubles the net won and weights it by the hero's chip
                                        // share: 30 * 2 * (1/3) gives 20.
                                        result.MoneyNetWon = tournMoneyNetWon * 2 * heroStackSizeRatio;
                                        result.Multiplier = multiplierItem.Multiplier();
                                        result.IPokerSplit = IPokerSplit.Yes;
                                        // A confirmed split marks the tournament complete, so
                                        // callers stop treating it as unfinished.
                                        result.IsComplete = true;
                                    }
                                    else
                                    {
                                        // Maybe leaves MoneyNetWon and IsComplete as passed in.
                                        result.IPokerSplit = IPokerSplit.Maybe;
                                    }
                                }
                                else
                                {
                                    result.IPokerSplit = IPokerSplit.No;
                                }
                            }
                            else
                            {
                                result.IPokerSplit = IPokerSplit.No;
                            }
                        }
                        else
                        {
                            result.IPokerSplit = IPokerSplit.No;
                        }
                    }
                    else
                    {
                        result.IPokerSplit = IPokerSplit.No;
                    }
                }
                else
                {
                    result.IPokerSplit = IPokerSplit.No;
                }
            }
            else
            {
                result.IPokerSplit = IPokerSplit.No;
            }

            return result;
        }

        /// <summary>
        /// Same decision as the overload above, over DTO types; a change to either overload has to
        /// be repeated in the other to keep them in step.
        /// </summary>
        public static IPokerSplitResult IsIPokerSplit(long tournNumber, bool? tournIsComplete,
            decimal tournMoneyNetWon, decimal tournBuyinTotalValue, TournamentDescriptionDTO desc,
            HandHistory hand, ImportDataSource dataSource)
        {
            var result = new IPokerSplitResult { IPokerSplit = null, MoneyNetWon = tournMoneyNetWon, IsComplete = tournIsComplete };
            if (tournIsComplete == false)
            {
                if (tournMoneyNetWon != decimal.Zero && hand.Players.Count == 2)
                {
                    if (desc != null)
                    {
                        if (desc.MultipliersSetups.Any())
                        {
                            TournamentMultipliersSetupDTO targetMultiplierSetup = null;
                            foreach (var multipliersSetup in desc.MultipliersSetups)
                            {
                                if (tournNumber >= multipliersSetup.FirstTournNumber)
                                {
                                    if (targetMultiplierSetup == null)
                                    {
                                        targetMultiplierSetup = multipliersSetup;
                                    }
                                    else if (targetMultiplierSetup.FirstTournNumber <
                                             multipliersSetup.FirstTournNumber)
                                    {
                                        targetMultiplierSetup = multipliersSetup;
                                    }
                                }
                            }

                            if (targetMultiplierSetup != null)
                            {
                                // Same buy-in ratio as above, so a zero buy-in total throws here
                                // too.
                                var ratio = (double)(tournMoneyNetWon / tournBuyinTotalValue);
                                var itemsFirstSecond = new List<TournamentMultipliersItemDTO>();
                                var itemsSecond = new List<TournamentMultipliersItemDTO>();
                                var itemsThird = new List<TournamentMultipliersItemDTO>();
                                foreach (var item in targetMultiplierSetup.Items)
                                {
                                    if (((item.FirstPlaceBuyinsCount + item.SecondPlaceBuyinsCount) / 2D) == ratio)
                                    {
                                        itemsFirstSecond.Add(item);
                                    }
                                    if (item.SecondPlaceBuyinsCount == ratio)
                                    {
                                        itemsSecond.Add(item);
                                    }
                                    if (item.ThirdPlaceBuyinsCount == ratio)
                                    {
                                        itemsThird.Add(item);
                                    }
                                }
                                if (itemsFirstSecond.Count == 1)
                                {
                                    // The same data-source override as above: a numeric value of 2
                                    // or more accepts an ambiguous single match.
                                    if ((itemsSecond.Count == 0 && itemsThird.Count == 0) || (int)dataSource >= 2)
                                    {
                                        var multiplierItem = itemsFirstSecond[0];
                                        var heroHandActions = hand.HandActions.Where(x => x.PlayerName == hand.Hero.PlayerName).ToList();
                                        // Same chip-share weighting as above; a zero total of
                                        // starting stacks makes this division fail.
                                        var heroStackSizeRatio = ((hand.Hero.StartingStack + heroHandActions.Sum(x => x.Amount)) / hand.Players.Sum(x => x.StartingStack));
                                        result.MoneyNetWon = tournMoneyNetWon * 2 * heroStackSizeRatio;
                                        result.Multiplier = multiplierItem.Multiplier();
                                        result.IPokerSplit = IPokerSplit.Yes;
                                        result.IsComplete = true;
                                    }
                                    else
                                    {
                                        result.IPokerSplit = IPokerSplit.Maybe;
                                    }
                                }
                                else
                                {
                                    result.IPokerSplit = IPokerSplit.No;
                                }
                            }
                            else
                            {
                                result.IPokerSplit = IPokerSplit.No;
                            }
                        }
                        else
                        {
                            result.IPokerSplit = IPokerSplit.No;
                        }
                    }
                    else
                    {
                        result.IPokerSplit = IPokerSplit.No;
                    }
                }
                else
                {
                    result.IPokerSplit = IPokerSplit.No;
                }
            }
            else
            {
                result.IPokerSplit = IPokerSplit.No;
            }

            // IPokerSplit is always set by this point; MoneyNetWon and IsComplete differ from the
            // inputs only when it is Yes.
            return result;
        }
    }
}
