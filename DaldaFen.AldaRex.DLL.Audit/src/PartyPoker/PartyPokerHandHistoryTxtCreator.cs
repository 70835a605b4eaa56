/*
 * Converts one hand, given both as a parsed HandHistory and as a PartyPokerWebHandHistory read
 * from XML, into a text hand history. All state is static: CreateHandHistoryTextFromXml stores
 * both inputs in fields, clears the HandHistory property, and calls line builders in a fixed
 * order, each appending to that one string. Header lines come from the parsed hand. Table name,
 * seats and per-event action lines come from the XML object. Showdown routines move the caller's
 * loop index by ref so that one SHOWDOWN event can consume the rest of the event list. A new call
 * overwrites the fields and the text of any earlier call.
 */
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Cards;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    /// <summary>
    /// Holds no instance data. The three static members below carry state from the entry point into
    /// every private builder, so those builders are valid only during a
    /// CreateHandHistoryTextFromXml call.
    /// </summary>
    static class PartyPokerHandHistoryTxtCreator
    {
        /// <summary>
        /// Parsed hand, used for header values, blinds, antes, hole cards, board cards and uncalled
        /// bets. CreatePlayersLines also replaces its Players list.
        /// </summary>
        private static HandHistory _hand;
        /// <summary>
        /// XML form of the same hand, used for the table name, seats, nicknames, event order, pots
        /// and tournament ranks.
        /// </summary>
        private static PartyPokerWebHandHistory _xmlHand;

        /// <summary>
        /// Text built so far. Every builder appends to it with string concatenation and nothing
        /// ever removes text, so the call order in CreateHandHistoryTextFromXml is the line order
        /// of the output.
        /// </summary>
        public static string HandHistory { get; private set; }

        /// <summary>
        /// Resets the text, then writes the lines in this order: header lines, players, the
        /// tournament line, blinds and antes, then one line per recognized event. The tournament
        /// line has no newline of its own, so the AddNewLine after it ends that line.
        /// </summary>
        public static string CreateHandHistoryTextFromXml(HandHistory hand, PartyPokerWebHandHistory xmlHand)
        {
            _hand = hand;
            _xmlHand = xmlHand;
            HandHistory = string.Empty;
            CreateHandNumberLine();
            CreateGameDescriptionLine();
            CreateTableDescriptionLine();
            CreateDealerButtonPositionLine();
            CreateTotalNumberOfPlayersLine();
            CreatePlayersLines();
            CreateTournamentNumberLine();
            AddNewLine();
            CreateBlindsAntesPostingLines();
            CreateHandEventsLines();

            return HandHistory;
        }

        private static void CreateHandNumberLine()
        {
            HandHistory = HandHistory + @"***** Hand History for Game " + _hand.HandId + @" *****";
            AddNewLine();
        }

        /// <summary>
        /// Writes the game line only for seat types of exactly 2 or 3 players. For any other value
        /// only an empty line is written.
        /// </summary>
        private static void CreateGameDescriptionLine()
        {
            if(_hand.GameDescription.SeatType.MaxPlayers == 2)
            {
                CreateHeadsUpGameDescriptionLine();
            }

            if (_hand.GameDescription.SeatType.MaxPlayers == 3)
            {
                CreateSitAndGoGameDescriptionLine();
            }

            AddNewLine();
        }

        /// <summary>
        /// Produces one line such as "NL Texas Hold'em $10.5 USD Buy-in Trny: 123 Level: 1
        /// Blinds(10/20) - " followed by the date text. The buy-in subline ends with a space and
        /// the tournament subline adds none, so the blinds part needs the two spaces added here.
        /// </summary>
        private static void CreateHeadsUpGameDescriptionLine()
        {
            CreateGameTypeSubline();
            CreateHeadsUpBuyinSubline();
            CreateTournamentNumberLine();
            AddTwoSpaces();
            CreateBlindsForHeadsUpGameDescriptionLine();
            CreateDateTimeSubline();
        }

        private static void CreateSitAndGoGameDescriptionLine()
        {
            CreateGameTypeSubline();
            CreateSitAndGoBuyinSubline();
            CreateDateTimeSubline();
        }

        /// <summary>
        /// Only No Limit Hold'em gets a label. For any other game type the line starts directly
        /// with the buy-in.
        /// </summary>
        private static void CreateGameTypeSubline()
        {
            if (_hand.GameDescription.GameType == HandHistories.Objects.GameDescription.GameType.NoLimitHoldem)
            {
                HandHistory = HandHistory + "NL Texas Hold'em ";
            }
        }

        private static void CreateHeadsUpBuyinSubline()
        {
            string buyInAmount = GetBuyinFromHandAsString();
            HandHistory = HandHistory + "$" + buyInAmount + " USD Buy-in ";
        }
        private static void CreateSitAndGoBuyinSubline()
        {
            string buyInAmount = GetBuyinFromHandAsString();
            HandHistory = HandHistory + "$" + buyInAmount + " USD Buy-in  - ";
        }

        /// <summary>
        /// Adds prize pool and rake, then formats with "0.##": 10 + 0.5 gives "10.5", and 5 + 0
        /// gives "5". The interpolation uses the current culture, so the decimal separator follows
        /// it.
        /// </summary>
        private static string GetBuyinFromHandAsString()
        {            
            decimal buyInAmount = _hand.GameDescription.Buyin.PrizePoolValue + _hand.GameDescription.Buyin.Rake;
            return $"{buyInAmount:0.##}";
        }

        private static void AddTwoSpaces()
        {
            HandHistory = HandHistory + @"  ";
        }

        private static void AddSpaceDashSpace()
        {
            HandHistory = HandHistory + @" - ";
        }

        private static void CreateBlindsForHeadsUpGameDescriptionLine()
        {
            string sbAmount = GetSmallBlindAmountAsString();
            string bbAmount = GetBigBlindAmountAsString();

            CreateBlindsAntesLineForHeadsUpGameDescriptionLine(sbAmount, bbAmount);
        }

        /// <summary>
        /// Converts with an extension method and labels the result " EST " whatever the season. The
        /// parts come out as "DayName, Month DD, H:mm:ss EST YYYY".
        /// </summary>
        private static void CreateDateTimeSubline()
        {
            DateTime handDateET = _hand.DateOfHandUtc.UtcToEasternTime();

            CreateNameOfDay(handDateET);
            CreateNameOfMonth(handDateET);
            CreateDay(handDateET);
            CreateTime(handDateET);
            CreateYear(handDateET);
        }

        private static void CreateNameOfDay(DateTime handDateET)
        {
            // The DayOfWeek enum prints its English member name in every culture.
            HandHistory = HandHistory + handDateET.DayOfWeek + ", ";
        }

        private static void CreateNameOfMonth(DateTime handDateET)
        {
            // Month names are hard-coded in English so they do not depend on culture. Month is
            // always 1 to 12, so each case is reachable and no default is needed.
            switch(handDateET.Month)
            {
                case 1: HandHistory = HandHistory + "January "; break;
                case 2: HandHistory = HandHistory + "February "; break;
                case 3: HandHistory = HandHistory + "March "; break;
                case 4: HandHistory = HandHistory + "April "; break;
                case 5: HandHistory = HandHistory + "May "; break;
                case 6: HandHistory = HandHistory + "June "; break;
                case 7: HandHistory = HandHistory + "July "; break;
                case 8: HandHistory = HandHistory + "August "; break;
                case 9: HandHistory = HandHistory + "September "; break;
                case 10: HandHistory = HandHistory + "October "; break;
                case 11: HandHistory = HandHistory + "November "; break;
                case 12: HandHistory = HandHistory + "December "; break;
            }
        }

        private static void CreateDay(DateTime handDateET)
        {
            // "0#" pads to two digits, so the 5th prints as "05".
            HandHistory = HandHistory + handDateET.Day.ToString("0#") + ", ";
        }

        private static void CreateTime(DateTime handDateET)
        {            
            // "H" is a 24-hour value with no leading zero, so 9 in the morning prints as "9:05:03"
            // and 9 in the evening as "21:05:03".
            HandHistory = HandHistory + handDateET.ToString("H:mm:ss") + " EST ";
        }

        private static void CreateYear(DateTime handDateET)
        {
            HandHistory = HandHistory + handDateET.Year.ToString();
        }

        /// <summary>
        /// The title and the table name are joined with nothing between them. Seat types other than
        /// 2 or 3 give "Table " followed directly by the name.
        /// </summary>
        private static void CreateTableDescriptionLine()
        {
            string tournamentTitle = string.Empty;
            if(_hand.GameDescription.SeatType.MaxPlayers == 2)
            {
                tournamentTitle = CreateHeadsUpTournamenTitleSubLine(string.Empty);
            }

            if (_hand.GameDescription.SeatType.MaxPlayers == 3)
            {
                tournamentTitle = CreateSitAndGoTournamenTitleSubLine(string.Empty);
            }

            HandHistory = HandHistory + "Table " + tournamentTitle + _xmlHand.TableName + " (Real Money)";
            AddNewLine();
        }

        /// <summary>
        /// Matches the speed type exactly and case-sensitively. "TURBO" and "SPEED" each get a
        /// title; any other value, or null, gives an empty title.
        /// </summary>
        private static string CreateHeadsUpTournamenTitleSubLine(string lineStart)
        {
            string headsUpTitle = string.Empty;

            if (string.Equals(_xmlHand.TableSpeedType, "TURBO", StringComparison.Ordinal))
            {
                headsUpTitle = @"Heads Up Turbo";
            }
            if (string.Equals(_xmlHand.TableSpeedType, "SPEED", StringComparison.Ordinal))
            {
                headsUpTitle = @"Heads Up Hyper Turbo";
            }

            return headsUpTitle;
        }

        /// <summary>
        /// A 3-seat title reads, for example, "$10.5 Sit &amp; Go 3-Handed", using the same buy-in
        /// text as the game line.
        /// </summary>
        private static string CreateSitAndGoTournamenTitleSubLine(string lineStart)
        {
            string buyInAmount = GetBuyinFromHandAsString();
            return lineStart + "$" + buyInAmount + " Sit & Go 3-Handed";
        }

        private static void CreateDealerButtonPositionLine()
        {
            HandHistory = HandHistory + @"Seat " + _hand.DealerButtonPosition + " is the button";
            AddNewLine();
        }

        /// <summary>
        /// Prints the number of players in the XML round over the XML table size, for example
        /// "2/3".
        /// </summary>
        private static void CreateTotalNumberOfPlayersLine()
        {
            HandHistory = HandHistory + @"Total number of players : " + _xmlHand.RoundPlayersList.RoundPlayers.Count() + @"/" + _xmlHand.MaxPlayers;
            AddNewLine();
        }

        /// <summary>
        /// First rebuilds _hand.Players in XML seat order, matching nicknames case-insensitively
        /// through ToLower. A nickname with no match adds null to the list, and the next loop would
        /// then fail on that entry. Later code, including the winner lookup for the congratulation
        /// line, reads this rebuilt list and not the list it replaces.
        /// </summary>
        private static void CreatePlayersLines()
        {            
            PlayerList handHistoryPlayerList = new PlayerList();

            foreach (RoundPlayers roundPlayer in _xmlHand.RoundPlayersList.RoundPlayers)
            {
                HandHistories.Objects.Players.Player currentPlayer = _hand.Players.FirstOrDefault(x => x.PlayerName.ToLower() == roundPlayer.Nickname.ToLower());
                handHistoryPlayerList.Add(currentPlayer);
            }

            _hand.Players = handHistoryPlayerList;

            // Seats are printed sorted by player name, not by seat. The printed seat number is one
            // higher than SeatNumber. Stacks use en-US "N0", so 1500 becomes "1,500".
            foreach (HandHistories.Objects.Players.Player player in _hand.Players.OrderBy(x => x.PlayerName))
            {
                string stack = player.StartingStack.ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));
                HandHistory = HandHistory + @"Seat " + (player.SeatNumber + 1) + @": " + player.PlayerName + @" ( " + stack + @" )";
                AddNewLine();
            }
        }

        /// <summary>
        /// Writes no newline, so each caller decides what follows the text. The level is always
        /// written as 1.
        /// </summary>
        private static void CreateTournamentNumberLine()
        {
            HandHistory = HandHistory + @"Trny: " + _hand.TournamentId + @" Level: 1";
        }

        /// <summary>
        /// Order of output: the blinds or blinds-antes line, one ante line per ante action, the
        /// small blind line, then the big blind line.
        /// </summary>
        private static void CreateBlindsAntesPostingLines()
        {
            string sbAmount = GetSmallBlindAmountAsString();
            string bbAmount = GetBigBlindAmountAsString();

            string anteAmount = GetAnteAmountAsString();
            CreateBlindsAntesLine(sbAmount, bbAmount, anteAmount);
            CreateSmallBlindPostingLine(sbAmount);
            CreateBigBlindPostingLine(bbAmount);            
        }

        private static void CreateBlindsAntesLineForHeadsUpGameDescriptionLine(string sbAmount, string bbAmount)
        {
            HandHistory = HandHistory + "Blinds" + @"(" + sbAmount + @"/" + bbAmount + @") - ";
        }

        /// <summary>
        /// An empty ante string means the hand has no ante action. With antes the header reads, for
        /// example, "Blinds-Antes(10/20 -2)", and the per-player ante lines follow it.
        /// </summary>
        private static void CreateBlindsAntesLine(string sbAmount, string bbAmount, string anteAmount)
        {
            if (string.IsNullOrEmpty(anteAmount))
            {
                HandHistory = HandHistory + "Blinds" + @"(" + sbAmount + @"/" + bbAmount + @")";
                AddNewLine();
            }
            else
            {
                HandHistory = HandHistory + "Blinds-Antes" + @"(" + sbAmount + @"/" + bbAmount + " -" + anteAmount + @")";
                AddNewLine();
                CreateAntePostingLines(anteAmount);
            }
        }

        /// <summary>
        /// Math.Abs makes the output independent of the sign of the stored value. "0.##" drops
        /// trailing zeros, so 10.00 becomes "10".
        /// </summary>
        private static string GetSmallBlindAmountAsString()
        {            
            decimal sbAmount = _hand.GameDescription.Limit.SmallBlind;
            return $"{Math.Abs(sbAmount):0.##}";
        }

        private static string GetBigBlindAmountAsString()
        {
            decimal bbAmount = _hand.GameDescription.Limit.BigBlind;
            return $"{Math.Abs(bbAmount):0.##}";
        }

        /// <summary>
        /// Takes the amount of the first ANTE action only. Every ante line then shows that amount,
        /// even where players posted a different amount.
        /// </summary>
        private static string GetAnteAmountAsString()
        {            
            if(_hand.HandActions.Any(x => x.HandActionType == HandActionType.ANTE))
            {
                decimal anteAmount = _hand.HandActions.First(x => x.HandActionType == HandActionType.ANTE).Amount;
                return $"{Math.Abs(anteAmount):0.##}";
            }

            return string.Empty;
        }

        private static void CreateAntePostingLines(string anteAmount)
        {            
            foreach(HandAction antePosting in _hand.HandActions.Where(x => x.HandActionType == HandActionType.ANTE))
            {
                HandHistory = HandHistory + antePosting.PlayerName + " posts ante [" + anteAmount + "]";
                AddNewLine();
            }
        }

        /// <summary>
        /// The small blind line is optional: no SMALL_BLIND action means no line.
        /// </summary>
        private static void CreateSmallBlindPostingLine(string sbAmount)
        {
            HandAction blindPosting = _hand.HandActions.FirstOrDefault(x => x.HandActionType == HandActionType.SMALL_BLIND);

            if(blindPosting != null)
            {
                HandHistory = HandHistory + blindPosting.PlayerName + " posts small blind [" + sbAmount + "].";
                AddNewLine();
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when the hand has no BIG_BLIND action, so a hand
        /// without a big blind posting cannot be converted.
        /// </summary>
        private static void CreateBigBlindPostingLine(string bbAmount)
        {
            HandAction blindPosting = _hand.HandActions.First(x => x.HandActionType == HandActionType.BIG_BLIND);
            HandHistory = HandHistory + blindPosting.PlayerName + " posts big blind [" + bbAmount + "].";
            AddNewLine();
        }

        private static void CreateAllInAnteLine()
        {

        }

        /// <summary>
        /// Walks the XML events in order and compares each type ordinally and case-sensitively.
        /// Types not listed here produce no line in this loop. The index is passed by ref to the
        /// showdown routines, which can set it near or past the end to stop this loop.
        /// </summary>
        private static void CreateHandEventsLines()
        {            
            Events[] handEvents = _xmlHand.RoundEventsList.EventsList.Events.ToArray();
            for(int handEventIndex=0; handEventIndex < handEvents.Length; handEventIndex++)
            {                
                string eventType = handEvents[handEventIndex].EventType;

                if (IsTwoStringsEquals(eventType, "DEALING_HOLE_CARDS"))
                {                    
                    CreateDealingDownCardsLine();
                    CreateDealtToHeroLine();                    
                }
                else if (IsTwoStringsEquals(eventType, "DEALING_FLOP"))
                {
                    CreateDealingFlopLine();
                }
                else if (IsTwoStringsEquals(eventType, "DEALING_TURN"))
                {
                    CreateDealingTurnLine();
                }
                else if (IsTwoStringsEquals(eventType, "DEALING_RIVER"))
                {
                    CreateDealingRiverLine();
                }
                else if (IsTwoStringsEquals(eventType, "ALL_IN_BET") || IsTwoStringsEquals(eventType, "ALL_IN_CALL") || IsTwoStringsEquals(eventType, "ALL_IN_RAISE"))
                {
                    CreateAllInLine(handEvents[handEventIndex]);
                }
                else if (IsTwoStringsEquals(eventType, "BET"))
                {
                    CreateBetLine(handEvents[handEventIndex]);
                }
                else if (IsTwoStringsEquals(eventType, "CALL"))
                {
                    CreateCallLine(handEvents[handEventIndex]);
                }
                else if (IsTwoStringsEquals(eventType, "CHECK"))
                {
                    CreateCheckLine(handEvents[handEventIndex]);
                }
                else if (IsTwoStringsEquals(eventType, "RAISE"))
                {
                    CreateRiseLine(handEvents[handEventIndex]);
                }
                else if (IsTwoStringsEquals(eventType, "FOLD"))
                {
                    CreateFoldLine(handEvents[handEventIndex]);
                }
                else if (IsTwoStringsEquals(eventType, "SHOWDOWN"))
                {
                    // The choice of branch uses the XML table size, not the parsed seat type used
                    // in the header lines. A 9-seat table reaches a method that always throws
                    // NotImplementedException, so such hands fail once they reach a showdown.
                    if(_xmlHand.MaxPlayers == 9) //It's MTT
                    {
                        CreateShowdownLinesForMTT(handEvents, ref handEventIndex);
                    }
                    else //It's STT
                    {
                        CreateShowdownLinesForSTT(handEvents, ref handEventIndex);
                    }
                }
            }
            // Ends the last event line. The final rank line written by CreateTournamentRankLines
            // has no newline of its own, so this call ends it too.
            AddNewLine();
        }

        private static void CreateDealingDownCardsLine()
        {
            HandHistory = HandHistory + @"** Dealing down cards **";
            AddNewLine();
        }

        /// <summary>
        /// Uses the first and last of the hero's hole cards, which for two cards gives "Dealt to
        /// name [  Ah Kd ]" with two spaces after the bracket. It needs a hero and at least one
        /// hole card.
        /// </summary>
        private static void CreateDealtToHeroLine()
        {
            string heroLogin = _hand.Hero.PlayerName;
            HoleCards heroHoleCardsFromHand = _hand.Hero.HoleCards;
            string heroHoleCardsString = " [  " + heroHoleCardsFromHand.First().CardStringValue + " " + heroHoleCardsFromHand.Last().CardStringValue + " ]";
            HandHistory = HandHistory + @"Dealt to " + heroLogin + heroHoleCardsString;
            AddNewLine();
        }

        /// <summary>
        /// Indexes board cards 0 to 2 directly, so a board with fewer than three cards throws here.
        /// </summary>
        private static void CreateDealingFlopLine()
        {
            BoardCards comumnityCards = _hand.ComumnityCards;
            string communityCardsString = " [ " + comumnityCards[0] + ", " + comumnityCards[1] + ", " + comumnityCards[2] + " ]";
            HandHistory = HandHistory + "** Dealing Flop **" + communityCardsString;
            AddNewLine();
        }

        private static void CreateDealingTurnLine()
        {
            HandHistory = HandHistory + "** Dealing Turn **" + " [ " + _hand.ComumnityCards[3] + " ]";
            AddNewLine();
        }

        /// <summary>
        /// The river line is written only when the board has exactly five cards. Otherwise the
        /// event is skipped.
        /// </summary>
        private static void CreateDealingRiverLine()
        {
            if (_hand.ComumnityCards.Count == 5)
            {
                HandHistory = HandHistory + "** Dealing River **" + " [ " + _hand.ComumnityCards[4] + " ]";
                AddNewLine();
            }
        }

        /// <summary>
        /// XML amounts are in hundredths of a chip. Dividing by 100 and calling ToInt32 truncates:
        /// 150050 becomes 1500.5, then 1500, printed as "1,500". The player is found by seat, and a
        /// seat with no round player throws.
        /// </summary>
        private static void CreateAllInLine(Events handEvent)
        {
            RoundPlayers allInPlayer = _xmlHand.RoundPlayersList.RoundPlayers.First(x => x.Seat == handEvent.Seat);
            string allInAmount = decimal.ToInt32(handEvent.Amount.Value / 100).ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));
            HandHistory = HandHistory + allInPlayer.Nickname + " is all-In" + "  [" + allInAmount + @"]";
            AddNewLine();
        }

        private static void CreateBetLine(Events handEvent)
        {
            CreatePlayerActionLine(handEvent, @" bets");
        }

        private static void CreateCallLine(Events handEvent)
        {
            CreatePlayerActionLine(handEvent, @" calls");
        }

        private static void CreateCheckLine(Events handEvent)
        {
            CreatePlayerActionLine(handEvent, @" checks");
        }

        private static void CreateRiseLine(Events handEvent)
        {
            CreatePlayerActionLine(handEvent, @" raises");
        }

        private static void CreateFoldLine(Events handEvent)
        {
            CreatePlayerActionLine(handEvent, @" folds");
        }

        /// <summary>
        /// Events with no amount, such as checks and folds, get no bracket. Amounts are divided by
        /// 100 and truncated, as in the all-in line.
        /// </summary>
        private static void CreatePlayerActionLine(Events handEvent, string action)
        {
            RoundPlayers player = _xmlHand.RoundPlayersList.RoundPlayers.First(x => x.Seat == handEvent.Seat);
            string amount = string.Empty;            

            if (handEvent.Amount.HasValue)
            {
                string eventAmount = decimal.ToInt32(handEvent.Amount.Value / 100).ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));
                amount = @" [" + eventAmount + @"]";
            }            

            HandHistory = HandHistory + player.Nickname + action + amount;
            AddNewLine();
        }

        private static void CreateShowdownLinesForMTT(Events[] handEvents, ref int handEventIndex)
        {
            throw new NotImplementedException("We don't know how to convert show down for MMT.");
        }

        /// <summary>
        /// Steps past the SHOWDOWN event. The UNKNOWN_CARDS count covers the whole event list, not
        /// only events after the showdown. The inner loop uses its own index i. Unless a branch
        /// below sets handEventIndex, the caller's loop resumes after the event that follows
        /// SHOWDOWN.
        /// </summary>
        private static void CreateShowdownLinesForSTT(Events[] handEvents, ref int handEventIndex)
        {
            handEventIndex++;

            if (handEvents.Where(x => IsTwoStringsEquals(x.EventType, "UNKNOWN_CARDS")).Count() == _xmlHand.RoundPlayersList.RoundPlayers.Count()) //It's STT and no player shows cards
            {
                // Writes the hidden-cards winner lines and sets the index to the array length, so
                // the loop below runs zero times.
                CreateShowdownAndWinningLinesIfAllPlayersDoesNotShowCards(handEvents, ref handEventIndex);
            }

            for (int i=handEventIndex; i < handEvents.Length; i++) //Checking if player shows cards and singular or multiple win event
            {
                    if (IsTwoStringsEquals(handEvents[i].EventType, "PLAYER_MUCK_CARDS"))
                    {
                        CreatePlayerMucksCardsLine(handEvents[i]);

                    }
                    else if (IsTwoStringsEquals(handEvents[i].EventType, "PLAYER_SHOW_CARDS"))
                    {
                        CreatePlayerShowsCardsLine(handEvents[i]);

                    }
                    else if (IsTwoStringsEquals(handEvents[i].EventType, "WIN_HIGH"))
                    {
                        // Collects every WIN_HIGH event in the hand, not only those after this
                        // one, to decide between the three win branches. Pot amounts are integers
                        // in hundredths.
                        List<Events> winEvent = handEvents.Where(x => IsTwoStringsEquals(x.EventType, "WIN_HIGH")).ToList();
                        int? winnerSeat = handEvents[i].Seat;
                        RoundPlayers winnerPlayer = _xmlHand.RoundPlayersList.RoundPlayers.First(x => x.Seat == winnerSeat);

                        int totalPotsAmount = _xmlHand.PotsList.Pots.Sum(x => x.Amount);

                        // With a single win event, i is left unchanged and the loop goes on. No
                        // other WIN_HIGH event is left, so only muck and show lines can follow.
                        if (winEvent.Count == 1) //Only one win event or split pot but the procedure for hand history txt file has only main pot, but in case of one player wins all win events and side pot is win by himself, in that case we go to next else if
                        {
                            CreateWinningLinesIfThereIsOneWinEvent(totalPotsAmount, winnerPlayer.Nickname);
                        }
                        else if (winEvent.All(x => x.Seat == winnerSeat))  //One player wins all win events
                        {
                            CreateWinningLinesIfOnePlayerWinsAllWinEvents(handEvents.Length, winnerPlayer.Nickname, ref i);
                        }
                        else //Multiple win events and multiple players
                        {
                            CreateWinningLinesIfNotOnlyOnePlayerWinsAllWinEvents(winEvent, handEvents.Length, ref i);
                        }

                    }            
            }

            // Tournament-end lines are written only when some player has winnings and every XML
            // player has a tournament rank above 0.
            if (_hand.Players.Any(x => x.Winnings != null)) //Ending one game and creating congratulation and tournament sequences
            {
                if (_xmlHand.RoundPlayersList.RoundPlayers.All(x => x.TournamentRank > 0)) // Player's rank in tournament is set above 0, so the game is over
                {
                    CreateCongratulationLineAndTournamentRankLines(handEvents.Length, ref handEventIndex);
                }
            }
        }

        /// <summary>
        /// Takes the winner from the seat of the last event in the whole list. The amount won is
        /// (Net + Bet) / 100 with integer division: Net 3000 and Bet 2000 give 50.
        /// </summary>
        private static void CreateShowdownAndWinningLinesIfAllPlayersDoesNotShowCards(Events[] handEvents, ref int handEventIndex)
        {
            int? winnerSeat = handEvents[handEvents.Length - 1].Seat;
            RoundPlayers winnerPlayer = _xmlHand.RoundPlayersList.RoundPlayers.First(x => x.Seat == winnerSeat);
            HandHistory = HandHistory + winnerPlayer.Nickname + " does not show cards.";
            AddNewLine();

            string winningNet = ((winnerPlayer.Net + winnerPlayer.Bet) / 100).ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));

            HandHistory = HandHistory + winnerPlayer.Nickname + " wins " + winningNet + " chips";
            AddNewLine();
            handEventIndex = handEvents.Length;
        }

        /// <summary>
        /// Writes the mucked cards space-separated, while shown cards below are separated by a
        /// comma.
        /// </summary>
        private static void CreatePlayerMucksCardsLine(Events handEvent)
        {
            string mucksPlayerScreenname = GetPlayerScreenName(handEvent);
            string[] muckCards = GetPlayerHoleCards(handEvent);

            HandHistory = HandHistory + mucksPlayerScreenname + " doesn't show" + " [ " + muckCards[0] + " " + muckCards[1] + " ] .";
            AddNewLine();
        }

        private static void CreatePlayerShowsCardsLine(Events handEvent)
        {
            string showsPlayerScreenname = GetPlayerScreenName(handEvent);
            string[] showCards = GetPlayerHoleCards(handEvent);

            HandHistory = HandHistory + showsPlayerScreenname + " shows" + " [ " + showCards[0] + ", " + showCards[1] + " ] .";
            AddNewLine();
        }

        /// <summary>
        /// HandAction amounts are used as chip counts, while XML amounts are divided by 100.
        /// Example: Bet 500000 and Net -300000 give (500000 - 300000) / 100 = 2000; minus an
        /// uncalled 1500 this gives 500, so "side pot 2" shows 500. "Side pot 1" shows 1500, and
        /// the main pot shows the sum of all XML pots divided by 100.
        /// </summary>
        private static void CreateWinningLinesIfThereIsOneWinEvent(int potChipsAmount, string winnerScreenname)
        {
            string uncalledBetStringToAmount = string.Empty;

            HandAction uncalledBetAction = _hand.HandActions.FirstOrDefault(x => x.HandActionType == HandActionType.UNCALLED_BET);

            if (uncalledBetAction != null)
            {
                RoundPlayers uncalledPlayer = _xmlHand.RoundPlayersList.RoundPlayers.First(x => x.Nickname.ToLower() == uncalledBetAction.PlayerName.ToLower());
                int uncalledBetSidePot2Amount = (uncalledPlayer.Bet - Math.Abs(uncalledPlayer.Net)) / 100 - (int)uncalledBetAction.Amount;

                if (uncalledBetSidePot2Amount > 0)
                {
                    uncalledBetStringToAmount = uncalledBetSidePot2Amount.ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));
                    HandHistory = HandHistory + uncalledBetAction.PlayerName + " wins " + uncalledBetStringToAmount + " chips from the side pot 2 .";
                    AddNewLine();
                }

                uncalledBetStringToAmount = ((int)uncalledBetAction.Amount).ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));
                HandHistory = HandHistory + uncalledBetAction.PlayerName + " wins " + uncalledBetStringToAmount + " chips from the side pot 1 .";
                AddNewLine();
            }

            uncalledBetStringToAmount = (potChipsAmount / 100).ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));
            HandHistory = HandHistory + winnerScreenname + " wins " + uncalledBetStringToAmount + " chips from the main pot .";
            AddNewLine();
        }

        /// <summary>
        /// Writes the uncalled bet line first, then one line per pot in descending Id order, so
        /// side pots come before the main pot. Setting i to the last index makes the caller's loop
        /// stop after its increment.
        /// </summary>
        private static void CreateWinningLinesIfOnePlayerWinsAllWinEvents(int handEventsLength, string winnerScreenname, ref int i)
        {
            List<Pots> sortedPots = _xmlHand.PotsList.Pots.OrderByDescending(x => x.Id).ToList();//Starts with side pots because of side pot logic
            CreateAdditionalWinningLinesFromSodePots(sortedPots);

            foreach (Pots pot in sortedPots)
            {
                string potWonStringToAmount = (pot.Amount / 100).ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));
                string potName = string.Empty;

                if(IsTwoStringsEquals(pot.PotType, "MAIN_POT"))
                {
                    potName = "main pot";
                }
                else
                {
                    potName = "side pot " + pot.Id;
                }
                HandHistory = HandHistory + winnerScreenname + " wins " + potWonStringToAmount + " chips from the " + potName + " .";
                AddNewLine();
            }

            i = handEventsLength - 1;
        }

        /// <summary>
        /// Writes one line per WIN_HIGH event. Each amount is the event value truncated to an
        /// integer, with no division by 100. The pot lookup expects every win event's PotId to
        /// match a pot in the list. Setting i inside the loop has the same effect as setting it
        /// once.
        /// </summary>
        private static void CreateWinningLinesIfNotOnlyOnePlayerWinsAllWinEvents(List<Events> winEvents, int handEventsLength, ref int i)
        {
            List<Pots> sortedPots = _xmlHand.PotsList.Pots.OrderByDescending(x => x.Id).ToList();//Starts with side pots because of side pot logic
            CreateAdditionalWinningLinesFromSodePots(sortedPots);

            foreach (Events winEvent in winEvents)
            {
                RoundPlayers winnerPlayer = _xmlHand.RoundPlayersList.RoundPlayers.First(x => x.Seat == winEvent.Seat);
                string winAmountStringToAmount = ((int)winEvent.Amount.Value).ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));
                string potName = string.Empty;

                if (IsTwoStringsEquals(sortedPots.FirstOrDefault(x => x.Id == winEvent.PotId).PotType, "MAIN_POT"))
                {
                    potName = "main pot";
                }
                else
                {
                    potName = "side pot " + sortedPots.FirstOrDefault(x => x.Id == winEvent.PotId).Id;
                }
                HandHistory = HandHistory + winnerPlayer.Nickname + " wins " + winAmountStringToAmount + " chips from the " + potName + " .";
                AddNewLine();

                i = handEventsLength - 1;
            }
        }

        /// <summary>
        /// Example: with a main pot and side pot 1, the uncalled bet is reported as "side pot 2".
        /// With no side pots it is reported as "side pot 1".
        /// </summary>
        private static void CreateAdditionalWinningLinesFromSodePots(List<Pots> pots)
        {
            HandAction uncalledBetAction = _hand.HandActions.FirstOrDefault(x => x.HandActionType == HandActionType.UNCALLED_BET);

            if (uncalledBetAction != null)
            {
                // With no side pots the highest Id is taken as 0. The uncalled bet is shown as the
                // pot one above the highest side pot Id.
                int sidePotId = pots.Where(x => IsTwoStringsEquals(x.PotType, "SIDE_POT")).Select(x => x.Id).DefaultIfEmpty(0).Max();
                string uncalledBetWonStringToAmount = ((int)uncalledBetAction.Amount).ToString("N0", CultureInfo.CreateSpecificCulture(@"en-US"));
                HandHistory = HandHistory + uncalledBetAction.PlayerName + " wins " + uncalledBetWonStringToAmount + " chips from the side pot " + (sidePotId + 1) + " .";
                AddNewLine();
            }
        }

        /// <summary>
        /// Throws when no XML player sits in the event's seat.
        /// </summary>
        private static string GetPlayerScreenName(Events handEvent) 
        {
            int? playerSeat = handEvent.Seat;
            return _xmlHand.RoundPlayersList.RoundPlayers.First(x => x.Seat == playerSeat).Nickname;
        }
        
        /// <summary>
        /// Reads only the first two characters of each of the first two card strings, so "AH"
        /// becomes "Ah". Cards shorter than two characters, or fewer than two cards, throw.
        /// </summary>
        private static string[] GetPlayerHoleCards(Events handEvent)
        {
            int? playerSeat = handEvent.Seat;
            RoundPlayers player = _xmlHand.RoundPlayersList.RoundPlayers.First(x => x.Seat == playerSeat);

            char[] handHoleCardPair = player.PlayerHoleCards[0].ToArray();
            char[] potHoleCardPair = player.PlayerHoleCards[1].ToArray();

            //First char is card face, second char is suit that we transfer in lower case
            string handFirstHoleCard = handHoleCardPair[0] + handHoleCardPair[1].ToString().ToLower();
            string handSecondHoleCard = potHoleCardPair[0] + potHoleCardPair[1].ToString().ToLower();
            
            return new[] { handFirstHoleCard, handSecondHoleCard };

        }

        /// <summary>
        /// Uses the same title rule as the table line. The winner and the prize both come from the
        /// first player in the rebuilt Players list with non-null Winnings. Setting the caller's
        /// index to the last element ends the event loop after its increment.
        /// </summary>
        private static void CreateCongratulationLineAndTournamentRankLines(int handEventsLength, ref int handEventIndex)
        {
            string winnerScreenName = _hand.Players.First(x => x.Winnings != null).PlayerName;
            string tournamentTitle = string.Empty;
            if (_hand.GameDescription.SeatType.MaxPlayers == 2)
            {
                tournamentTitle = CreateHeadsUpTournamenTitleSubLine(string.Empty);
            }

            if (_hand.GameDescription.SeatType.MaxPlayers == 3)
            {
                tournamentTitle = CreateSitAndGoTournamenTitleSubLine(string.Empty);
            }

            HandHistory = HandHistory + @"Congratulations to player " + winnerScreenName + @" for winning tournament " + tournamentTitle;
            AddNewLine();
            CreateTournamentRankLines(_hand.Players.First(x => x.Winnings != null).Winnings.Amount);
            handEventIndex = handEventsLength - 1;
        }

        /// <summary>
        /// Sorts by rank descending, so lower finishing places print first and the player ranked 1
        /// prints last. Example with ranks 3, 2, 1: "finished in 3." and "finished in 2." each end
        /// with a newline, and the last line "finished in 1 place and received $X USD" has none.
        /// The prize decimal prints with the current culture.
        /// </summary>
        private static void CreateTournamentRankLines(decimal winAmount)
        {
            RoundPlayers[] soretedRoundPlayers = _xmlHand.RoundPlayersList.RoundPlayers.OrderByDescending(x => x.TournamentRank).ToArray();
            for(int i=0; i < soretedRoundPlayers.Length; i++)
            {
                string end = ".";
                HandHistory = HandHistory + "Player " + soretedRoundPlayers[i].Nickname + " finished in " + soretedRoundPlayers[i].TournamentRank;
                if (soretedRoundPlayers.Length - i > 1)
                {
                    HandHistory = HandHistory + end;
                    AddNewLine();
                }
                else
                {
                    end = @" place and received $" + winAmount + " USD";
                    HandHistory = HandHistory + end;
                }
            }
        } 

        /// <summary>
        /// Environment.NewLine makes line endings depend on the platform the code runs on.
        /// </summary>
        private static void AddNewLine()
        {
            HandHistory = HandHistory + Environment.NewLine;
        }

        /// <summary>
        /// Compares ordinally and case-sensitively. Two nulls compare equal, and a null compared
        /// with a non-null string does not match.
        /// </summary>
        private static bool IsTwoStringsEquals(string string1, string string2)
        {
            return string.Equals(string1, string2, StringComparison.Ordinal);
        }
    }
}
