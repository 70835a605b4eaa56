/*
 * Converts a PartyPoker web hand history object into the library's HandHistory model, and fills in
 * a missing tournament id from the table name. ConvertToHandHistory first numbers each seated
 * player by how far they sit after the dealer. It then builds players, actions, board cards, hero,
 * pot and a GameDescriptor, and last renders the full hand text from both objects. Money values on
 * the web hand are in hundredths and are divided by 100 as they are copied. Action conversion also
 * rewrites the Amount of each WIN_HIGH event on the web hand in place, so the same hand should not
 * go through it twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Cards;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;
using HandHistories.Parser.Parsers.FastParser.PartyPoker;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public static class PartyPokerWebHandHistoryExtension
    {
        /// <summary>
        /// Takes the text between the first "(" and the first ")" of the table name and parses it
        /// as the tournament id, only when the id is still 0. Example: "Table (123) #1" gives 123.
        /// With no parentheses, IndexOf returns -1 and Substring throws
        /// ArgumentOutOfRangeException; non-digit text makes long.Parse throw FormatException.
        /// </summary>
        public static void ConvertTournamentId(this PartyPokerWebHandHistory hand)
        {
            if (hand.HHTourneyInfo.TourneyId == 0)
            {
                var tableName = hand.TableName;
                var startFrom = tableName.IndexOf("(", StringComparison.Ordinal) + 1;
                var endOn = tableName.IndexOf(")", StringComparison.Ordinal);
                var tourneyId = tableName.Substring(startFrom, endOn - startFrom);
                hand.HHTourneyInfo.TourneyId = long.Parse(tourneyId);
            }
        }

        public static HandHistory ConvertToHandHistory(this PartyPokerWebHandHistory hand, ScreenName screenName)
        {
            // Must run before ConvertHandActions, which reads LeftToDealerSeatIndex when it
            // decides who gets the odd remainder of a split pot.
            AssignLeftToDealerSeatIndex(hand);

            var handHistory = new HandHistory();
            var gameDescriptor = new GameDescriptor();
            handHistory.Players = ConvertPlayers(hand.RoundPlayersList);
            handHistory.HandActions = ConvertHandActions(hand);
            handHistory.HandId = hand.RoundReference.RoundNumber;
            handHistory.TournamentId = hand.HHTourneyInfo.TourneyId;
            handHistory.DateOfHandUtc = ConvertDateOfHand(hand);
            // The stored button position is DealerSeat plus one, so dealer seat 3 is written as 4.
            handHistory.DealerButtonPosition = hand.DealerSeat + 1;
            handHistory.TableName = hand.TableName;
            handHistory.Cancelled = false;
            handHistory.NumPlayersSeated = hand.RoundPlayersList.RoundPlayers.Length;
            handHistory.ComumnityCards = ConvertComumnityCards(hand.RoundEventsList.EventsList.Events);
            // Runs after Players is assigned because it searches that list; it throws
            // HeroNotFoundException when neither screen name matches.
            handHistory.Hero = TryFindHero(handHistory, screenName);
            handHistory.TotalPot = ConvertPot(hand);
            gameDescriptor.PokerFormat = ConvertPokerFormat(hand);
            gameDescriptor.Site = SiteName.PartyPoker;
            gameDescriptor.GameType = ConvertGameType(hand.Game);
            gameDescriptor.Limit = ConvertLimit(hand);
            gameDescriptor.Buyin = ConvertBuyin(hand);
            gameDescriptor.SeatType = SeatType.FromMaxPlayers(hand.MaxPlayers);
            gameDescriptor.TableType = TableType.Parse(hand.TableSpeedType);
            handHistory.GameDescription = gameDescriptor;
            // Kept last because the text is built from the fully populated HandHistory together
            // with the web hand.
            handHistory.FullHandHistoryText = ConvertXMLToFullHandHistoryText(handHistory, hand);
            return handHistory;
        }

        /// <summary>
        /// Gives the dealer index 0, then walks forward through the players sorted by seat,
        /// wrapping to the start, and numbers each next player 1, 2, 3 and so on. Example: seats 1,
        /// 3, 5, 7 with the dealer on 5 give 5→0, 7→1, 1→2, 3→3. A player must sit on DealerSeat,
        /// or First throws InvalidOperationException.
        /// </summary>
        private static void AssignLeftToDealerSeatIndex(PartyPokerWebHandHistory hand)
        {
            hand
                .RoundPlayersList
                .RoundPlayers
                .First(x => x.Seat == hand.DealerSeat)
                .LeftToDealerSeatIndex = 0;

            // This is the count of seated players, not the table size, so the wrap point is the
            // end of the occupied seat list.
            var maxSeats = hand.RoundPlayersList.RoundPlayers.Count();
            var seatsOrdered = hand
                .RoundPlayersList
                .RoundPlayers
                .OrderBy(x => x.Seat);

            // The walk starts at the dealer's position in the seat-ordered list.
            var i = seatsOrdered.ToList().FindIndex(x => x.Seat == hand.DealerSeat);
            var counter = 0;
            // The loop ends once every player has an index, which takes one step per non-dealer
            // player.
            while (seatsOrdered.Any(x => !x.LeftToDealerSeatIndex.HasValue))
            {
                i++;
                counter++;
                if (i >= maxSeats)
                {
                    i = 0;
                }

                seatsOrdered
                    .ElementAt(i)
                    .LeftToDealerSeatIndex = counter;
            }
        }

        /// <summary>
        /// Builds one Player per seated player in source order, with the seat number copied
        /// unchanged.
        /// </summary>
        private static PlayerList ConvertPlayers(RoundPlayersList players)
        {
            var result = new PlayerList();
            foreach (var p in players.RoundPlayers)
            {
                var playerName = p.Nickname;
                // StartMoney is in hundredths, so 1500 becomes a stack of 15.00.
                var stack = (decimal)p.StartMoney / 100;
                var player = new Player(playerName, stack, p.Seat);

                // The first two hole cards are joined with a space, such as "Ah Kd"; a null card
                // array yields NoHolecards.
                var holdCards = p.PlayerHoleCards != null ? $"{p.PlayerHoleCards[0]} {p.PlayerHoleCards[1]}" : string.Empty;
                player.HoleCards = string.IsNullOrEmpty(holdCards) ? HoleCards.NoHolecards() : HoleCards.FromCards(playerName, holdCards);
                player.Winnings = p.Winnings;

                result.Add(player);
            }

            return result;
        }

        /// <summary>
        /// Builds the ordered action list: player actions street by street, then an uncalled-bet
        /// return, then the win actions. Any failure inside is rethrown as a plain Exception.
        /// </summary>
        private static List<HandAction> ConvertHandActions(PartyPokerWebHandHistory hand)
        {
            int divByHundred = 100;
            try
            {
                var result = new List<HandAction>();
                Street currentStreet = Street.Null;
                // WIN_HIGH events are split off so that every win is appended after all the other
                // actions, whatever their order in the event list.
                var roundEvents = hand.RoundEventsList.EventsList.Events.Where(x => !x.EventType.Equals("WIN_HIGH"));
                var winEvents = hand.RoundEventsList.EventsList.Events.Where(x => x.EventType.Equals("WIN_HIGH"));
                foreach (var roundEvent in roundEvents)
                {
                    // Street marker events only move currentStreet and add no action, so each
                    // following action is tagged with the last marker seen.
                    if (IsStreet(roundEvent.EventType))
                    {
                        currentStreet = RetrieveStreetFromEventType(roundEvent.EventType);
                        continue;
                    }

                    if (IsRegularPlayerAction(roundEvent.EventType))
                    {
                        // First throws when no player sits on the event's seat, and Seat.Value
                        // throws when the event has no seat.
                        var player = hand
                            .RoundPlayersList
                            .RoundPlayers
                            .First(x => x.Seat == roundEvent.Seat.Value);

                        var playerAction = RetrieveRegularActionTypeFromEventType(roundEvent);

                        // Event amounts are in hundredths, so 250 becomes 2.50; events without an
                        // amount, such as folds or checks, get 0.
                        var amount = roundEvent.Amount == null ? 0.0M : roundEvent.Amount.Value / 100;
                        // The last argument is the action's 1-based position in the list, because
                        // it is taken before the add.
                        result.Add(new HandAction(player.Nickname, playerAction.ActionType, amount, currentStreet, playerAction.IsAllIn, result.Count + 1));

                        continue;
                    }

                    if (IsOtherGameAction(roundEvent.EventType))
                    {
                        continue;
                    }

                    // Any event type outside the three known sets stops the conversion here; the
                    // catch below rewraps the error.
                    throw new NotImplementedException($"Unexpected hand action of type: {roundEvent.EventType}");
                }

                // Totals the absolute amounts of every action each player made, including blinds
                // and antes, keyed by nickname. A repeated nickname makes Dictionary.Add throw
                // ArgumentException.
                var playerVoluntaryAmountsInvested = new Dictionary<string, decimal>();
                foreach (var p in hand.RoundPlayersList.RoundPlayers)
                {
                    playerVoluntaryAmountsInvested.Add(p.Nickname, 0.0M);
                    foreach (var playerAction in result.Where(x => x.PlayerName == p.Nickname))
                    {
                        playerVoluntaryAmountsInvested[p.Nickname] += Math.Abs(playerAction.Amount);
                    }
                }

                var orderedVoluntaryAmountsInvested = playerVoluntaryAmountsInvested
                    .ToList()
                    .OrderByDescending(x => x.Value)
                    .ToList();

                // When the biggest investor put in more than the next one, the difference goes
                // back to them as UNCALLED_BET on the last street seen. Example: A 10, B 6 gives A
                // an uncalled 4. At least two seated players are needed, or ElementAt(1) throws.
                if (orderedVoluntaryAmountsInvested.ElementAt(0).Value > orderedVoluntaryAmountsInvested.ElementAt(1).Value)
                {
                    result.Add(new HandAction(
                        orderedVoluntaryAmountsInvested.ElementAt(0).Key,
                        HandActionType.UNCALLED_BET,
                        orderedVoluntaryAmountsInvested.ElementAt(0).Value -
                        orderedVoluntaryAmountsInvested.ElementAt(1).Value,
                        currentStreet,
                        false,
                        result.Count + 1));
                }

                foreach (var winEvent in winEvents)
                {
                    // winEvents is a deferred query over the hand's own event objects, so this
                    // division changes the web hand, and every later read of winEvents sees the
                    // scaled amounts.
                    winEvent.Amount = winEvent.Amount / divByHundred;
                }

                // A single win event becomes one WINS action with its pot id, and the method
                // returns early without the remainder and side-pot steps.
                if (winEvents.Count() == 1)
                {
                    var winName = hand
                        .RoundPlayersList
                        .RoundPlayers
                        .First(x => x.Seat == winEvents.First().Seat.Value).Nickname;

                    decimal winAmount = winEvents.First().Amount.Value;
                    result.Add(new WinningsAction(winName, HandActionType.WINS, winAmount, winEvents.First().PotId.Value, result.Count + 1));
                    return result;
                }

                // Remainders are spread only when some winning share has a fractional part after
                // the division, for example 2.50.
                if (winEvents.Any(x => x.Amount % 1 != 0))
                {
                    foreach (var potEvents in winEvents.GroupBy(x => x.PotId))
                    {
                        int winSeat = 0;
                        decimal remainder = 0.0M;
                        // A pot with one winner keeps its amount unchanged, and the remainder
                        // stays 0.
                        if (potEvents.Count() == 1)
                        {
                            winSeat = potEvents.First().Seat.Value;
                        }
                        else
                        {
                            // Each share is cut down to its whole part, and the fractions are
                            // collected. Example: 2.50 and 2.50 become 2 and 2 with a remainder of
                            // 1.00.
                            foreach (var winEvent in potEvents)
                            {
                                var truncatedAmount = Math.Truncate(winEvent.Amount.Value);
                                remainder += winEvent.Amount.Value - truncatedAmount;
                                winEvent.Amount = truncatedAmount;
                            }

                            // Math.Round with no mode rounds halves to even, so 0.5 becomes 0 and
                            // 1.5 becomes 2.
                            remainder = Math.Round(remainder);
                            // The seat that takes the remainder comes from the winners of this pot.
                            // The dealer is left out, and so is the last non-winner found in seat
                            // list order.
                            var potOddsAgainst = hand.RoundPlayersList.RoundPlayers.ToList();
                            var dealer = potOddsAgainst.FirstOrDefault(x => x.Seat == hand.DealerSeat);
                            if (dealer != null)
                            {
                                potOddsAgainst.Remove(dealer);
                            }

                            RoundPlayers playerWithPotOdds = null;
                            // bContinue stays true only for a player with no win event in this
                            // pot, and because the variable is overwritten each pass, the last
                            // such player in list order is the one kept.
                            foreach (var p in potOddsAgainst)
                            {
                                var bContinue = true;
                                foreach (var winEvent in potEvents)
                                {
                                    if (winEvent.Seat == p.Seat)
                                    {
                                        bContinue = false;
                                    }
                                }

                                if (bContinue)
                                {
                                    playerWithPotOdds = p;
                                }
                            }

                            if (playerWithPotOdds != null)
                            {
                                potOddsAgainst.Remove(playerWithPotOdds);
                            }

                            // Keeps only this pot's winners who are still in the list, so a dealer
                            // who won is out of the choice.
                            potOddsAgainst = potOddsAgainst.Where(x => potEvents.Any(w => w.Seat == x.Seat)).ToList();

                            if (potOddsAgainst.Count == 1)
                            {
                                winSeat = potOddsAgainst.First().Seat;
                            }
                            else
                            {
                                // Picks the winner seated first after the dealer, the one with the
                                // lowest LeftToDealerSeatIndex. If no candidate remains, First
                                // throws InvalidOperationException.
                                potOddsAgainst = potOddsAgainst.OrderBy(x => x.LeftToDealerSeatIndex).ToList();
                                winSeat = potOddsAgainst.First().Seat;
                            }
                        }

                        var winner = potEvents.First(x => x.Seat == winSeat);
                        // Adds the rounded remainder to one share, so the pot's total changes only
                        // by the rounding of the collected fractions.
                        winner.Amount += remainder;
                    }
                }

                foreach (var winEvent in winEvents)
                {
                    var potId = winEvent.PotId.Value;
                    var player = hand.RoundPlayersList.RoundPlayers.First(x => x.Seat == winEvent.Seat.Value);
                    decimal winAmount = winEvent.Amount.Value;
                    // Pot id 0 is the main pot, and any higher id is recorded as a side pot win.
                    HandActionType handActionType = potId > 0 ? HandActionType.WINS_SIDE_POT : HandActionType.WINS;

                    // With exactly two seated players, side pot wins are skipped and only main pot
                    // wins are recorded.
                    if (hand.RoundPlayersList.RoundPlayers.Count() == 2 && handActionType == HandActionType.WINS_SIDE_POT)
                    {
                        continue;
                    }

                    result.Add(new WinningsAction(player.Nickname, handActionType, winAmount, potId, result.Count + 1));
                }

                return result;
            }
            catch (Exception e)
            {
                // Callers always get a plain Exception whose message carries the inner message and
                // stack trace, whatever the original exception type was.
                throw new Exception($"ConvertHandActions error: {e.Message}. {e.StackTrace}");
            }
        }

        /// <summary>
        /// These five event types mark a new street and are matched exactly, case-sensitively.
        /// </summary>
        private static bool IsStreet(string eventType)
        {
            if (eventType == "POSTING_BLINDS" || eventType == "DEALING_FLOP" || eventType == "DEALING_TURN" || eventType == "DEALING_RIVER" || eventType == "SHOWDOWN")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Any type other than the five markers returns Street.Null; ConvertHandActions calls this
        /// only after IsStreet has matched.
        /// </summary>
        private static Street RetrieveStreetFromEventType(string eventType)
        {
            Street street = Street.Null;
            if (eventType.Equals("POSTING_BLINDS"))
            {
                street = Street.Preflop;
            }
            else if (eventType.Equals("DEALING_FLOP"))
            {
                street = Street.Flop;
            }
            else if (eventType.Equals("DEALING_TURN"))
            {
                street = Street.Turn;
            }
            else if (eventType.Equals("DEALING_RIVER"))
            {
                street = Street.River;
            }
            else if (eventType.Equals("SHOWDOWN"))
            {
                street = Street.Showdown;
            }

            return street;
        }

        /// <summary>
        /// Event types that become a HandAction; each needs a branch in
        /// RetrieveRegularActionTypeFromEventType, because a type without one is returned as
        /// UNKNOWN.
        /// </summary>
        private static bool IsRegularPlayerAction(string eventType)
        {
            switch (eventType)
            {
                case "PLAYER_DISCONNECTED":
                case "PLAYER_MUCK_CARDS":
                case "PLAYER_SHOW_CARDS":
                case "PLAYER_SEATED":
                case "PLAYER_TIMED_OUT":
                case "ALL_IN_ANTE":
                case "ALL_IN_CALL":
                case "ALL_IN_BET":
                case "ALL_IN_RAISE":
                case "BET":
                case "CALL":
                case "FOLD":
                case "CHECK":
                case "RAISE":
                case "POST_SMALL_BLIND":
                case "POST_ANTE":
                case "POST_BIG_BLIND":
                case "WIN_HIGH":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Maps an event type to a HandActionType plus an all-in flag; only the ALL_IN_ variants
        /// set the flag. PLAYER_SEATED is recorded as SITTING_OUT.
        /// </summary>
        private static WebHandActionType RetrieveRegularActionTypeFromEventType(Events roundEvent)
        {
            WebHandActionType tableSpeedType = new WebHandActionType(HandActionType.UNKNOWN, false);
            if (roundEvent.EventType.Equals("ALL_IN_ANTE"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.ANTE, true);
            }
            else if (roundEvent.EventType.Equals("ALL_IN_BET"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.BET, true);
            }
            else if (roundEvent.EventType.Equals("ALL_IN_CALL"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.CALL, true);
            }
            else if (roundEvent.EventType.Equals("ALL_IN_RAISE"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.RAISE, true);
            }
            else if (roundEvent.EventType.Equals("BET"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.BET, false);
            }
            else if (roundEvent.EventType.Equals("CALL"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.CALL, false);
            }
            else if (roundEvent.EventType.Equals("CHECK"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.CHECK, false);
            }
            else if (roundEvent.EventType.Equals("FOLD"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.FOLD, false);
            }
            else if (roundEvent.EventType.Equals("PLAYER_DISCONNECTED"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.DISCONNECTED, false);
            }
            else if (roundEvent.EventType.Equals("PLAYER_MUCK_CARDS"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.MUCKS, false);
            }
            else if (roundEvent.EventType.Equals("PLAYER_SEATED"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.SITTING_OUT, false);
            }
            else if (roundEvent.EventType.Equals("PLAYER_SHOW_CARDS"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.SHOWS, false);
            }
            else if (roundEvent.EventType.Equals("PLAYER_TIMED_OUT"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.TIME_OUT, false);
            }
            else if (roundEvent.EventType.Equals("POST_ANTE"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.ANTE, false);
            }
            else if (roundEvent.EventType.Equals("POST_BIG_BLIND"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.BIG_BLIND, false);
            }
            else if (roundEvent.EventType.Equals("POST_SMALL_BLIND"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.SMALL_BLIND, false);
            }
            else if (roundEvent.EventType.Equals("RAISE"))
            {
                tableSpeedType = new WebHandActionType(HandActionType.RAISE, false);
            }

            return tableSpeedType;
        }

        /// <summary>
        /// Event types skipped without an action; community cards are read separately by
        /// ConvertComumnityCards.
        /// </summary>
        private static bool IsOtherGameAction(string eventType)
        {
            switch (eventType)
            {
                case "CARD_HIDDEN":
                case "PLAYER_CHAT":
                case "POT_CREATED":
                case "COMMUNITY_CARD":
                case "DEALING_HOLE_CARDS":
                case "DESELECTED_ADVANCED":
                case "OPTION_SET":
                case "PLAYER_HURRY_UP":
                case "SELECTED_ADVANCED":
                case "UNKNOWN_CARDS":
                    return true;
            }

            return false;
        }

        private static DateTime ConvertDateOfHand(PartyPokerWebHandHistory hand)
        {
            // Time.Start is in Unix epoch milliseconds; the text shows it in Eastern time.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(hand.Time.Start);
        }

        /// <summary>
        /// Joins the Card text of every COMMUNITY_CARD event in event order, each followed by a
        /// space, and hands the string to BoardCards.FromCards.
        /// </summary>
        private static BoardCards ConvertComumnityCards(Events[] roundEvents)
        {
            var cards = string.Empty;
            foreach (Events communityCard in roundEvents.Where(x => x.EventType.Equals("COMMUNITY_CARD")))
            {
                cards = $"{cards}{communityCard.Card} ";
            }

            cards.TrimEnd();
            return BoardCards.FromCards(cards);
        }

        /// <summary>
        /// Compares names after ToLower on both sides, so case does not matter, and tries the old
        /// screen name only when the current name finds nobody and the old name is not empty.
        /// </summary>
        private static Player TryFindHero(HandHistory hand, ScreenName screenName)
        {
            var hero = hand
                .Players
                .FirstOrDefault(x => x.PlayerName.ToLower() == screenName.Name.ToLower());

            if (hero == null && !string.IsNullOrEmpty(screenName.OldName))
            {
                hero = hand
                    .Players
                    .FirstOrDefault(x => x.PlayerName.ToLower() == screenName.OldName.ToLower());
            }

            if (hero != null)
            {
                return hero;
            }

            throw new HeroNotFoundException(CreateHeroNotFoundExceptionMessage(screenName, hand.HandId));
        }

        private static string CreateHeroNotFoundExceptionMessage(ScreenName screenName, long handId)
        {
            return $"No hero found with screenname {screenName.Name} nor with old screenname {screenName.OldName} on hand: {handId}";
        }

        /// <summary>
        /// Pot amounts are in hundredths, so pots of 300 and 150 total 4.50.
        /// </summary>
        private static decimal ConvertPot(PartyPokerWebHandHistory hand)
        {
            return hand.PotsList.Pots.Sum(x => x.Amount) / 100.0M;
        }

        /// <summary>
        /// Returns CashGame unless the tournament reference or table name marks a tournament.
        /// </summary>
        private static PokerFormat ConvertPokerFormat(PartyPokerWebHandHistory hand)
        {
            var reference = hand.Tournament.Ref;
            PokerFormat pokerFormat = PokerFormat.CashGame;
            // With no reference, the number after the last "#" in the table name decides: "#3"
            // gives MultiTable, and "#1" gives SitAndGo. A name without a number after "#" makes
            // int.Parse throw.
            if (string.IsNullOrEmpty(reference))
            {
                var tableName = hand.TableName;
                var lastIntIndex = tableName.LastIndexOf("#", StringComparison.Ordinal);
                var tableNum = int.Parse(tableName.Substring(lastIntIndex + 1));

                pokerFormat = tableNum > 1 ? PokerFormat.MultiTable : PokerFormat.SitAndGo;
            }
            else
            {
                // A reference starting with neither SNG, STT nor MTCT leaves the format as
                // CashGame.
                if (reference.StartsWith("SNG") || reference.StartsWith("STT"))
                {
                    pokerFormat = PokerFormat.SitAndGo;
                }

                if (reference.StartsWith("MTCT"))
                {
                    pokerFormat = PokerFormat.MultiTable;
                }
            }

            return pokerFormat;
        }

        /// <summary>
        /// Only no-limit Texas Hold'em is handled; any other type or limit throws
        /// NotImplementedException.
        /// </summary>
        private static HandHistories.Objects.GameDescription.GameType ConvertGameType(Game game)
        {
            if (game.Type.Equals("TEXAS_HOLDEM") && game.Limit.Equals("NO_LIMIT"))
            {
                return HandHistories.Objects.GameDescription.GameType.NoLimitHoldem;
            }

            throw new NotImplementedException($"ConvertGameType: unexpected game type - {game.Limit} {game.Type}");
        }

        private static Limit ConvertLimit(PartyPokerWebHandHistory hand)
        {
            // Blinds are in hundredths, so 50 and 100 become 0.50 and 1.00.
            decimal sb = (decimal)hand.AnteInfo.SmallBlind / 100M;
            decimal bb = (decimal)hand.AnteInfo.BigBlind / 100M;
            decimal ante = 0.0M;
            bool isStraddle = false;
            // When any POST_ANTE event exists, the ante is the first such event's amount, and the
            // straddle flag passed to Limit is set together with it.
            if (hand.RoundEventsList.EventsList.Events.Any(x => x.EventType.Equals("POST_ANTE")))
            {
                ante = hand.RoundEventsList.EventsList.Events.First(x => x.EventType.Equals("POST_ANTE")).Amount.Value / 100M;
                isStraddle = true;
            }

            var currency = ConvertCurrency(hand.MonetaryUnit.Currency);
            return Limit.FromSmallBlindBigBlind(sb, bb, currency, isStraddle, ante);
        }

        /// <summary>
        /// USD is the only currency handled; any other code throws NotImplementedException.
        /// </summary>
        private static Currency ConvertCurrency(string currency)
        {
            if (currency == "USD")
            {
                return Currency.USD;
            }

            throw new NotImplementedException($"Unexpected currency: {currency}");
        }

        /// <summary>
        /// Builds a short four-line header text and lets the PartyPoker fast parser read the buyin
        /// from it. The description line depends on MaxPlayers, and for two players also on
        /// TableSpeedType.
        /// </summary>
        private static Buyin ConvertBuyin(PartyPokerWebHandHistory hand)
        {
            var parser = new PartyPokerFastParserImpl(SiteName.PartyPoker);

            var tournameDescriptionRawLine = string.Empty;
            var generalInfoLine = "Text line";
            var gameStartsLine = "Game #  starts.";
            var headsUpTurboOrHyperTurbo = string.Empty;
            var newLine = Environment.NewLine;

            // Tables for 4 and 3 players use a Sit & Go description line. Other sizes, and
            // two-player tables whose speed is neither TURBO nor SPEED, leave the line empty.
            if (hand.MaxPlayers == 4)
            {
                tournameDescriptionRawLine = $"Table {hand.Buyin} Sit & Go Hero";
            }

            if (hand.MaxPlayers == 3)
            {
                tournameDescriptionRawLine = $"Table {hand.Buyin} Sit & Go 3-Handed";
            }

            if (hand.MaxPlayers == 2)
            {
                if (string.Equals(hand.TableSpeedType, "TURBO", StringComparison.Ordinal))
                {
                    tournameDescriptionRawLine = $"NL Texas Hold'em {hand.Buyin} USD";
                    headsUpTurboOrHyperTurbo = $"Heads Up Turbo";
                }

                if (string.Equals(hand.TableSpeedType, "SPEED", StringComparison.Ordinal))
                {
                    tournameDescriptionRawLine = $"NL Texas Hold'em {hand.Buyin} USD";
                    headsUpTurboOrHyperTurbo = $"Heads Up Hyper Turbo";
                }
            }

            string fileTextBuyin;
            // Without a heads-up label, the description is the third line after two filler lines.
            // With one, it is the second line, followed by the label; both layouts end with the
            // game-start line.
            if (string.IsNullOrEmpty(headsUpTurboOrHyperTurbo))
            {
                fileTextBuyin = generalInfoLine + newLine +
                                generalInfoLine + newLine +
                                tournameDescriptionRawLine + newLine +
                                gameStartsLine;
            }
            else
            {
                fileTextBuyin = generalInfoLine + newLine +
                                tournameDescriptionRawLine + newLine +
                                headsUpTurboOrHyperTurbo + newLine +
                                gameStartsLine;
            }

            return parser.ParseBuyin(fileTextBuyin);
        }

        /// <summary>
        /// Delegates text rendering to PartyPokerHandHistoryTxtCreator, passing both the converted
        /// hand and the source web hand.
        /// </summary>
        private static string ConvertXMLToFullHandHistoryText(HandHistory hand, PartyPokerWebHandHistory xmlHand)
        {
            return PartyPokerHandHistoryTxtCreator.CreateHandHistoryTextFromXml(hand, xmlHand);
        }
    }
}
