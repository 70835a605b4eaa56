/*
 * Classifies a parsed hand as a spin-and-go or heads-up tournament, and finds its speed, by
 * matching the hand against the shared static list DomainTournamentDescriptions. A description
 * matches when it agrees on room, format flag, speed where one is required, starting stack, buy-in
 * currency, rake and prize pool; rake and prize pool are computed from the hand's tournament id.
 * The starting stack is taken as the sum of the players' starting stacks divided by the table's
 * maximum seat count. While the list is null, every check returns false and GetSpeed returns None,
 * so the list must be assigned first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.CRM.Domain.Ex.Helpers;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Extensions;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;

namespace DaldaFen.AldaRex.PlayerApp.UI.Helpers
{
    public static class DomainTournamentHelper
    {
        /// <summary>
        /// A public mutable static shared by all callers; assigning it changes the result of every
        /// later classification, and null means no descriptions are available.
        /// </summary>
        public static List<TournamentDescriptionDTO> DomainTournamentDescriptions;

        /// <summary>
        /// The &amp;&amp; chain short-circuits, so the list lookup runs only for three-seat No
        /// Limit Hold'em hands in MultiTable format.
        /// </summary>
        public static bool IsSpinAndGo(HandHistory hand)
        {
            return hand.GameDescription.SeatType.MaxPlayers == 3
                && hand.GameDescription.GameType == GameType.NoLimitHoldem
                && hand.GameDescription.PokerFormat == PokerFormat.MultiTable
                && IsSpinAndGoBuyin(hand);
        }

        /// <summary>
        /// Where filters on flag, room and stack, then FirstOrDefault checks currency, rake and
        /// prize pool, and != null turns the result into a bool. Stack example: three players with
        /// 500 each give 1500 / 3 = 500, which matches a 500-stack description; if only two players
        /// with 500 each were listed, 1000 / 3 would not equal 500 and nothing would match.
        /// TournamentId.Value throws if the id is null once a candidate reaches the buy-in check.
        /// </summary>
        private static bool IsSpinAndGoBuyin(HandHistory hand)
        {
            var buyin = hand.GameDescription.Buyin;
            return (DomainTournamentDescriptions != null
                && DomainTournamentDescriptions
                .Where(x =>
                    x.Flags == TournamentFlagEnum.SpinAndGo &&
                    x.PokerRoom == hand.GameDescription.Site.ToDomainPokerRoom() &&
                    x.StartingStackSize == hand.Players.Sum(y => y.StartingStack) / hand.GameDescription.SeatType.MaxPlayers
                )
                .FirstOrDefault(x =>
                    x.BuyinCurrency == buyin.Currency.ToDomainCurrency() &&
                    x.BuyinRake(hand.TournamentId.Value) == buyin.Rake &&
                    x.BuyinPrizePool(hand.TournamentId.Value) == buyin.PrizePoolValue) != null);
        }

        /// <summary>
        /// The three speed lookups run in order Turbo, SuperTurbo, Regular and stop at the first
        /// match; the hand must also have exactly two seats.
        /// </summary>
        public static bool IsHeadsUp(HandHistory hand)
        {
            return hand.GameDescription.SeatType.MaxPlayers == 2
                   && hand.GameDescription.GameType == GameType.NoLimitHoldem
                   && hand.GameDescription.PokerFormat == PokerFormat.MultiTable
                   && (IsHeadsUpTurboBuyin(hand) || IsHeadsUpHyperTurboBuyin(hand) || IsHeadsUpRegularBuyin(hand));
        }

        /// <summary>
        /// The same match as the spin-and-go lookup, but with the HeadsUp flag and Turbo speed.
        /// </summary>
        private static bool IsHeadsUpTurboBuyin(HandHistory hand)
        {
            var buyin = hand.GameDescription.Buyin;
            return (DomainTournamentDescriptions != null
                && DomainTournamentDescriptions
                .Where(x =>
                    x.Flags == TournamentFlagEnum.HeadsUp &&
                    x.Speed == TournamentSpeedEnum.Turbo &&
                    x.PokerRoom == hand.GameDescription.Site.ToDomainPokerRoom() &&
                    x.StartingStackSize == hand.Players.Sum(y => y.StartingStack) / hand.GameDescription.SeatType.MaxPlayers
                )
                .FirstOrDefault(x =>
                    x.BuyinCurrency == buyin.Currency.ToDomainCurrency() &&
                    x.BuyinRake(hand.TournamentId.Value) == buyin.Rake &&
                    x.BuyinPrizePool(hand.TournamentId.Value) == buyin.PrizePoolValue) != null);
        }

        /// <summary>
        /// The same as the turbo lookup, but matching SuperTurbo speed.
        /// </summary>
        private static bool IsHeadsUpHyperTurboBuyin(HandHistory hand)
        {
            var buyin = hand.GameDescription.Buyin;
            return (DomainTournamentDescriptions != null
                && DomainTournamentDescriptions
                .Where(x =>
                    x.Flags == TournamentFlagEnum.HeadsUp &&
                    x.Speed == TournamentSpeedEnum.SuperTurbo &&
                    x.PokerRoom == hand.GameDescription.Site.ToDomainPokerRoom() &&
                    x.StartingStackSize == hand.Players.Sum(y => y.StartingStack) / hand.GameDescription.SeatType.MaxPlayers
                )
                .FirstOrDefault(x =>
                    x.BuyinCurrency == buyin.Currency.ToDomainCurrency() &&
                    x.BuyinRake(hand.TournamentId.Value) == buyin.Rake &&
                    x.BuyinPrizePool(hand.TournamentId.Value) == buyin.PrizePoolValue) != null);
        }

        /// <summary>
        /// The same as the turbo lookup, but matching Regular speed.
        /// </summary>
        private static bool IsHeadsUpRegularBuyin(HandHistory hand)
        {
            var buyin = hand.GameDescription.Buyin;
            return (DomainTournamentDescriptions != null
                && DomainTournamentDescriptions
                .Where(x =>
                    x.Flags == TournamentFlagEnum.HeadsUp &&
                    x.Speed == TournamentSpeedEnum.Regular &&
                    x.PokerRoom == hand.GameDescription.Site.ToDomainPokerRoom() &&
                    x.StartingStackSize == hand.Players.Sum(y => y.StartingStack) / hand.GameDescription.SeatType.MaxPlayers
                )
                .FirstOrDefault(x =>
                    x.BuyinCurrency == buyin.Currency.ToDomainCurrency() &&
                    x.BuyinRake(hand.TournamentId.Value) == buyin.Rake &&
                    x.BuyinPrizePool(hand.TournamentId.Value) == buyin.PrizePoolValue) != null);
        }

        /// <summary>
        /// One pass with every condition, returning the first match's Speed, or None if nothing
        /// matches. The flag compared depends only on seat count: 2 gives HeadsUp and any other
        /// count gives SpinAndGo, so a 6-max hand is checked against spin-and-go entries. Game type
        /// and format are not checked here.
        /// </summary>
        public static TournamentSpeedEnum GetSpeed(HandHistory hand)
        {
            if (DomainTournamentDescriptions == null)
                return TournamentSpeedEnum.None;

            var buyin = hand.GameDescription.Buyin;
            return DomainTournamentDescriptions
                .FirstOrDefault(x => 
                    x.BuyinCurrency == buyin.Currency.ToDomainCurrency() &&
                    x.PokerRoom == hand.GameDescription.Site.ToDomainPokerRoom() &&
                    x.BuyinRake(hand.TournamentId.Value) == buyin.Rake &&
                    x.BuyinPrizePool(hand.TournamentId.Value) == buyin.PrizePoolValue &&
                    (int) x.Flags == ((hand.GameDescription.SeatType.MaxPlayers == 2) ? (int) TournamentFlagEnum.HeadsUp : (int) TournamentFlagEnum.SpinAndGo) &&
                    x.StartingStackSize == hand.Players.Sum(y => y.StartingStack) / hand.GameDescription.SeatType.MaxPlayers
                )?.Speed ?? TournamentSpeedEnum.None;
        }
    }
}
