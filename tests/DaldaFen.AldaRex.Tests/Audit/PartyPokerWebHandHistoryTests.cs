/*
 * Checks that a PartyPoker web hand, built in memory with chip amounts in hundredths, converts to
 * the shared hand-history model and its text: players, hero, signed actions, board, ids, totals
 * and the written lines. All tests start from one hand builder. The split-pot test edits its copy
 * before converting, and the last test checks the error raised when the screen name matches no
 * player.
 */
using System.Linq;
using DaldaFen.AldaRex.DLL.Audit.PartyPoker;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Players;
using Xunit;

namespace DaldaFen.AldaRex.Tests.Audit
{
    // The PartyPoker text creator keeps the hand in static fields: no two conversions at once.
    [Collection("Db")]
    public class PartyPokerWebHandHistoryTests
    {
        /// <summary>
        /// Only the fields an event type needs are given; the rest stay null.
        /// </summary>
        private static Events Event(string type, int? seat = null, decimal? amount = null, string card = null, int? potId = null)
        {
            return new Events { EventType = type, Seat = seat, Amount = amount, Card = card, PotId = potId };
        }

        /// <summary>3-handed $10 Sit &amp; Go: hero shoves from the button, the big blind calls, hero wins at showdown.</summary>
        private static PartyPokerWebHandHistory SitAndGoHand()
        {
            // Amounts are in hundredths: a start of 50000 shows as 500, and blinds of 1000/2000 as
            // 10/20. The main pot of 101000 is both all-in stacks of 50000 plus the folded small
            // blind of 1000.
            return new PartyPokerWebHandHistory
            {
                HHTourneyInfo = new HHTourneyInfo { TourneyId = 987654 },
                TableName = "Sit & Go Hero (987654) #1",
                RoundReference = new RoundReference { RoundNumber = 555 },
                DealerSeat = 0,
                Time = new Time { Start = 1457158800000 },
                Tournament = new Tournament { Ref = "SNG987654" },
                Game = new Game { Type = "TEXAS_HOLDEM", Limit = "NO_LIMIT" },
                AnteInfo = new AnteInfo { SmallBlind = 1000, BigBlind = 2000 },
                MonetaryUnit = new MonetaryUnit { Currency = "USD" },
                MaxPlayers = 3,
                TableSpeedType = "TURBO",
                Buyin = "$10",
                PotsList = new PotsList { Pots = new[] { new Pots { Id = 0, Amount = 101000, PotType = "MAIN_POT" } } },
                RoundPlayersList = new RoundPlayersList
                {
                    RoundPlayers = new[]
                    {
                        new RoundPlayers { Nickname = "Hero", Seat = 0, StartMoney = 50000, PlayerHoleCards = new[] { "AS", "AD" } },
                        new RoundPlayers { Nickname = "Villain1", Seat = 1, StartMoney = 50000 },
                        new RoundPlayers { Nickname = "Villain2", Seat = 2, StartMoney = 50000, PlayerHoleCards = new[] { "KH", "KS" } }
                    }
                },
                RoundEventsList = new RoundEventsList
                {
                    EventsList = new EventsList
                    {
                        Events = new[]
                        {
                            Event("POSTING_BLINDS"), Event("POST_SMALL_BLIND", 1, 1000), Event("POST_BIG_BLIND", 2, 2000),
                            Event("DEALING_HOLE_CARDS"), Event("ALL_IN_RAISE", 0, 50000), Event("FOLD", 1), Event("ALL_IN_CALL", 2, 48000),
                            Event("DEALING_FLOP"), Event("COMMUNITY_CARD", card: "AH"), Event("COMMUNITY_CARD", card: "KD"), Event("COMMUNITY_CARD", card: "2C"),
                            Event("DEALING_TURN"), Event("COMMUNITY_CARD", card: "7S"), Event("DEALING_RIVER"), Event("COMMUNITY_CARD", card: "9H"),
                            Event("SHOWDOWN"), Event("PLAYER_SHOW_CARDS", 0), Event("PLAYER_SHOW_CARDS", 2), Event("WIN_HIGH", 0, 101000, potId: 0)
                        }
                    }
                }
            };
        }

        [Fact]
        public void ConvertToHandHistory_GivesPlayersSignedActionsBoardWinnerAndText()
        {
            // The screen name is lower case while the nickname is "Hero", so the conversion has to
            // match names without regard to case for the hero assertion to pass.
            var hand = SitAndGoHand().ConvertToHandHistory(new ScreenName("hero", null));

            // Seat numbers stay 0-based in the model, while the text below numbers seats from 1
            // ("Seat 1: Hero").
            Assert.Equal(new[] { "Hero 500 0", "Villain1 500 1", "Villain2 500 2" }, hand.Players.Select(p => $"{p.PlayerName} {p.StartingStack:0.##} {p.SeatNumber}"));
            Assert.Equal("Hero", hand.Hero.PlayerName);
            // Chips put in are negative and winnings positive. Villain2's call is 480, not 500,
            // because the big blind of 20 is already in: 50000 - 2000 = 48000 in the event.
            Assert.Equal(new[]
            {
                "Villain1 SMALL_BLIND -10", "Villain2 BIG_BLIND -20", "Hero RAISE -500", "Villain1 FOLD 0", "Villain2 CALL -480",
                "Hero SHOWS 0", "Villain2 SHOWS 0", "Hero WINS 1010"
            }, hand.HandActions.Select(a => $"{a.PlayerName} {a.HandActionType} {a.Amount:0.##}"));
            Assert.Equal(0, ((WinningsAction)hand.HandActions.Last()).PotNumber);
            // Card codes such as "AH" become a rank plus a lower-case suit, joined in deal order.
            Assert.Equal("AhKd2c7s9h", hand.ComumnityCards.ToString());
            // DealerSeat 0 comes out as button position 1, and the buy-in total of 10 is read from
            // the "$10" string.
            Assert.Equal((555L, 987654L, 1010m, 1, 10m), (hand.HandId, hand.TournamentId.Value, hand.TotalPot, hand.DealerButtonPosition, hand.GameDescription.Buyin.TotalBuyin()));
            Assert.Equal(new System.DateTime(2016, 3, 5, 6, 20, 0), hand.DateOfHandUtc);

            var text = hand.FullHandHistoryText;
            // Assert.Contains checks each line only as a substring of the whole text, so neither
            // the order of the lines nor the text between them is checked.
            foreach (var line in new[]
            {
                "***** Hand History for Game 555 *****", "NL Texas Hold'em $10 USD Buy-in  - Saturday, March 05, 1:20:00 EST 2016", "Table $10 Sit & Go 3-HandedSit & Go Hero (987654) #1 (Real Money)",
                "Seat 1 is the button", "Total number of players : 3/3", "Seat 1: Hero ( 500 )", "Seat 3: Villain2 ( 500 )", "Trny: 987654 Level: 1",
                "Blinds(10/20)", "Villain1 posts small blind [10].", "Villain2 posts big blind [20].", "Dealt to Hero [  As Ad ]",
                "Hero is all-In  [500]", "Villain1 folds", "Villain2 is all-In  [480]", "** Dealing Flop ** [ Ah, Kd, 2c ]", "** Dealing Turn ** [ 7s ]",
                "** Dealing River ** [ 9h ]", "Hero shows [ As, Ad ] .", "Villain2 shows [ Kh, Ks ] .", "Hero wins 1,010 chips from the main pot ."
            })
                Assert.Contains(line, text);
        }

        /// <summary>Villain2 covers the hero and shoves over him; they split the main pot and Villain2 takes back the uncalled 500.</summary>
        [Fact]
        public void ConvertToHandHistory_SplitPotWithAnUncalledBetShowsEachWinnersChips()
        {
            var web = SitAndGoHand();
            // Villain2 now has 100000 and shoves 98000 on top of the 2000 blind, covering the
            // hero's 50000.
            web.RoundPlayersList.RoundPlayers[2].StartMoney = 100000;
            var events = web.RoundEventsList.EventsList.Events;
            // Index 6 is the big blind's all-in call, which becomes a raise here.
            events[6] = Event("ALL_IN_RAISE", 2, 98000);
            // Each winner takes half of the 101000 main pot, 50500, shown as 505. No event carries
            // the 500 Villain2 put in beyond the hero's stack (100000 - 50000), yet the text is
            // expected to show it as side pot 1.
            events[events.Length - 1] = Event("WIN_HIGH", 0, 50500, potId: 0);
            // Append returns a new sequence, so the result must be assigned back to the hand;
            // without that, the second win would not reach the conversion.
            web.RoundEventsList.EventsList.Events = events.Append(Event("WIN_HIGH", 2, 50500, potId: 0)).ToArray();

            var text = web.ConvertToHandHistory(new ScreenName("hero", null)).FullHandHistoryText;
            Assert.Contains("Hero wins 505 chips from the main pot .", text);
            Assert.Contains("Villain2 wins 505 chips from the main pot .", text);
            Assert.Contains("Villain2 wins 500 chips from the side pot 1 .", text);
        }

        [Fact]
        public void ConvertToHandHistory_ScreenNameNotInHand_ThrowsHeroNotFound()
        {
            // Both the screen name and the old screen name are tried, and the message names each
            // of them along with the hand number, 555.
            var error = Assert.Throws<HeroNotFoundException>(() => SitAndGoHand().ConvertToHandHistory(new ScreenName("nobody", "formerly")));
            Assert.Equal("No hero found with screenname nobody nor with old screenname formerly on hand: 555", error.Message);
        }
    }
}
