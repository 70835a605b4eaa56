// Stand-in for the hand-history library's iPoker XML parser (HandHistories.Parser.Parsers): tournament sessions.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Cards;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;

namespace HandHistories.Parser.Parsers
{
    /// <summary>
    /// One &lt;session sessioncode=".."&gt; per file: its &lt;general&gt; names the tournament (tournamentcode,
    /// tournamentname, tablename, currency, nickname = the account's player, totalbuyin, optional buyin
    /// "€4.65 + €0.35", win = the account's prize), then one &lt;game gamecode=".."&gt; per hand: &lt;general&gt; with
    /// startdate (UTC) and &lt;players&gt;&lt;player seat name chips win/&gt;, and &lt;round no="0.."&gt; with &lt;cards
    /// type="Pocket|Flop|Turn|River" player=".."&gt; (suit then rank: "SA H10", "X" unseen) and &lt;action player type
    /// sum/&gt;. Action types: 0 fold, 1 small blind, 2 big blind, 3 call, 4 check, 5 bet, 7 all-in, 15 ante, 23 raise;
    /// sum is the chips the action adds. A player's win is the pot won; a bet nobody matched goes back as uncalled.
    /// </summary>
    public class IPokerXmlParser
    {
        public List<HandHistory> ParseSession(XElement session, List<Exception> errors)
        {
            var general = session.Element("general");
            string Field(string name) => general.Element(name)?.Value.Trim();
            var currency = TextHandParser.ToCurrency(Field("currency"));
            var nickname = Field("nickname");
            Buyin buyin = null;
            var parts = Field("buyin")?.Split('+');
            if (parts?.Length == 2)
                buyin = Buyin.FromBuyinRake(TextHandParser.Amount(parts[0]), TextHandParser.Amount(parts[1]), currency);

            var hands = new List<HandHistory>();
            foreach (var game in session.Elements("game"))
            {
                try
                {
                    var hand = new HandHistory
                    {
                        HandId = long.Parse(game.Attribute("gamecode").Value),
                        TournamentId = long.Parse(Field("tournamentcode")),
                        SessionId = long.Parse(session.Attribute("sessioncode").Value),
                        GameName = Field("tournamentname"),
                        TableName = Field("tablename"),
                        DateOfHandUtc = DateTime.SpecifyKind(DateTime.ParseExact(game.Element("general").Element("startdate").Value.Trim(), "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), DateTimeKind.Utc),
                        FullHandHistoryText = general.ToString() + Environment.NewLine + game.ToString(),
                        GameDescription = new GameDescriptor { Site = SiteName.IPoker, GameType = GameType.NoLimitHoldem, PokerFormat = PokerFormat.MultiTable, Buyin = buyin?.Duplicate() }
                    };
                    hand.Extras.IPokerNickname = nickname;
                    hand.Extras.IPokerTotalBuyin = TextHandParser.Amount(Field("totalbuyin"));
                    hands.Add(ParseGame(game, hand, nickname, Field("win"), currency));
                }
                catch (Exception ex)
                {
                    errors.Add(new FormatException($"iPoker game {game.Attribute("gamecode")?.Value}: {ex.Message}", ex));
                }
            }
            return hands;
        }

        private static HandHistory ParseGame(XElement game, HandHistory hand, string nickname, string sessionWin, Currency currency)
        {
            var players = game.Element("general").Element("players").Elements("player").ToList();
            foreach (var p in players)
                hand.Players.Add(new Player(p.Attribute("name").Value, TextHandParser.Amount(p.Attribute("chips").Value), int.Parse(p.Attribute("seat").Value) - 1));
            hand.GameDescription.SeatType = SeatType.FromMaxPlayers(hand.Players.Count);
            hand.Hero = hand.Players[nickname];
            if (hand.Hero != null && !string.IsNullOrEmpty(sessionWin))
                hand.Hero.Winnings = new Winnings(TextHandParser.Amount(sessionWin), currency);

            var builder = new HandBuilder(hand);
            var board = new List<string>();
            foreach (var round in game.Elements("round").OrderBy(x => int.Parse(x.Attribute("no").Value)))
            {
                var no = int.Parse(round.Attribute("no").Value);
                builder.SetStreet(no <= 1 ? Street.Preflop : no == 2 ? Street.Flop : no == 3 ? Street.Turn : Street.River);
                foreach (var cards in round.Elements("cards"))
                {
                    var text = ToCards(cards.Value);
                    if (cards.Attribute("type").Value != "Pocket")
                        board.Add(text);
                    else if (text.Length > 0 && hand.Players[cards.Attribute("player").Value] is Player owner)
                        owner.HoleCards = HoleCards.FromCards(owner.PlayerName, text);
                }
                foreach (var action in round.Elements("action"))
                {
                    var player = action.Attribute("player").Value;
                    var sum = TextHandParser.Amount(action.Attribute("sum").Value);
                    switch (action.Attribute("type").Value)
                    {
                        case "0": builder.Put(player, HandActionType.FOLD, 0m, false); break;
                        case "1": builder.Put(player, HandActionType.SMALL_BLIND, sum, false); break;
                        case "2": builder.Put(player, HandActionType.BIG_BLIND, sum, false); break;
                        case "3": builder.Put(player, HandActionType.CALL, sum, false); break;
                        case "4": builder.Put(player, HandActionType.CHECK, 0m, false); break;
                        case "5": builder.Put(player, HandActionType.BET, sum, false); break;
                        case "7": builder.PutChips(player, sum, true); break;
                        case "15": builder.Put(player, HandActionType.ANTE, sum, false); break;
                        case "23": builder.Put(player, HandActionType.RAISE, sum, false); break;
                        default: throw new FormatException($"Unknown action type {action.Attribute("type").Value}.");
                    }
                }
            }

            // Pockets seen of more than one player still in the hand went to a showdown.
            var shown = hand.Players.Where(x => x.hasHoleCards && !hand.HandActions.Any(a => a.PlayerName == x.PlayerName && a.HandActionType == HandActionType.FOLD)).ToList();
            if (shown.Count > 1)
            {
                builder.SetStreet(Street.Showdown);
                shown.ForEach(x => builder.Shows(x.PlayerName, x.HoleCards.ToString()));
            }
            foreach (var p in players.Where(x => TextHandParser.Amount(x.Attribute("win")?.Value ?? "0") > 0))
                builder.Won(p.Attribute("name").Value, TextHandParser.Amount(p.Attribute("win").Value), 0);

            hand.ComumnityCards = BoardCards.FromCards(string.Join(" ", board));
            return builder.Finish();
        }

        /// <summary>"SA H10 DK" → "As Th Kd"; "X" (a card not seen) gives nothing.</summary>
        private static string ToCards(string text)
        {
            return string.Join(" ", text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Where(x => x.Length >= 2)
                .Select(x => (x.Substring(1) == "10" ? "T" : x.Substring(1)) + char.ToLowerInvariant(x[0])));
        }
    }
}
