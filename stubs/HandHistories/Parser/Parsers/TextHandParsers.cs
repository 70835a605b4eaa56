// Stand-in for the hand-history library's text parsers (HandHistories.Parser.Parsers): PokerStars, Winamax and GGPoker tournament hands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using HandHistories.Objects.Actions;
using HandHistories.Objects.Cards;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;

namespace HandHistories.Parser.Parsers
{
    /// <summary>
    /// The three sites write hands the same way after their first line: a table line, seat lines, then
    /// "*** STREET ***" sections with one action per line ("Name: raises 20 to 40" or "Name raises 20 to 40"),
    /// "Uncalled bet (x) returned to Name", "Name collected x from pot|main pot|side pot[-n]", "Name: shows [..]",
    /// up to "*** SUMMARY ***". Lines of other kinds (chat, mucks, seat status, finishing places) move no chips
    /// and are skipped.
    /// </summary>
    public abstract class TextHandParser
    {
        private static readonly Regex TableLine = new Regex(@"^Table:? '(?<table>[^']*)' (?<max>\d+)-max");
        private static readonly Regex SeatLine = new Regex(@"^Seat (?<seat>\d+): (?<name>.+?) \((?<stack>[\d.,]+)(?: in chips)?[,)]");
        private static readonly Regex StreetLine = new Regex(@"^\*\*\* (?<street>[A-Z /-]+?) \*\*\*(?<cards>.*)$");
        private static readonly Regex Brackets = new Regex(@"\[(?<cards>[^\]]*)\]");
        private static readonly Regex DealtLine = new Regex(@"^Dealt to (?<name>.+?) \[(?<cards>[^\]]+)\]");
        private static readonly Regex ReturnedLine = new Regex(@"^Uncalled bet \((?<amount>[\d.,]+)\) returned to (?<name>.+)$");
        private static readonly Regex CollectedLine = new Regex(@"^(?<name>.+?) collected (?<amount>[\d.,]+) from (?:(?:main )?pot|side pot(?:-(?<side>\d+))?)");
        private static readonly Regex ActionText = new Regex(@"^:? ?(?:(?<kind>posts (?:the )?ante|posts small blind|posts big blind|posts small & big blinds|calls|bets) (?<amount>[\d.,]+)|raises [\d.,]+ to (?<to>[\d.,]+)|(?<kind>folds|checks)|shows \[(?<cards>[^\]]+)\])(?<allin> and is all-in)?");

        public abstract SiteName Site { get; }

        /// <summary>True for the first line of a hand.</summary>
        public abstract bool IsHandStart(string line);

        /// <summary>Reads the first line: ids, date, buy-in and game name.</summary>
        protected abstract void ParseHeader(string line, HandHistory hand);

        /// <summary>Splits a file's text into hands by their first lines; text before the first hand is left out.</summary>
        public List<string> SplitHands(string text)
        {
            var hands = new List<List<string>>();
            foreach (var line in text.Replace("\r", string.Empty).Split('\n'))
            {
                // A file saved with its tournament summaries has them after the hands.
                if (line.StartsWith("PokerStars Tournament #"))
                    break;
                if (IsHandStart(line))
                    hands.Add(new List<string>());
                if (hands.Count > 0)
                    hands[hands.Count - 1].Add(line);
            }
            return hands.Select(x => string.Join(Environment.NewLine, x).Trim()).ToList();
        }

        public HandHistory ParseHand(string handText)
        {
            var lines = handText.Replace("\r", string.Empty).Split('\n').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
            var hand = new HandHistory { FullHandHistoryText = handText, GameDescription = new GameDescriptor { Site = Site, GameType = GameType.NoLimitHoldem, PokerFormat = PokerFormat.MultiTable } };
            ParseHeader(lines[0], hand);

            var table = TableLine.Match(lines[1]);
            if (!table.Success)
                throw new FormatException($"Hand #{hand.HandId}: no table line.");
            hand.TableName = table.Groups["table"].Value;
            hand.GameDescription.SeatType = SeatType.FromMaxPlayers(int.Parse(table.Groups["max"].Value));

            var builder = new HandBuilder(hand);
            var board = string.Empty;
            foreach (var line in lines.Skip(2))
            {
                Match m;
                if ((m = StreetLine.Match(line)).Success)
                {
                    var street = m.Groups["street"].Value;
                    if (street == "SUMMARY")
                        break;
                    if (street == "FLOP" || street == "TURN" || street == "RIVER")
                    {
                        board = string.Join(" ", Brackets.Matches(m.Groups["cards"].Value).Select(x => x.Groups["cards"].Value));
                        builder.SetStreet(street == "FLOP" ? Street.Flop : street == "TURN" ? Street.Turn : Street.River);
                    }
                    else if (street == "SHOW DOWN" || street == "SHOWDOWN")
                        builder.SetStreet(Street.Showdown);
                }
                else if (builder.Hand.HandActions.Count == 0 && (m = SeatLine.Match(line)).Success)
                    hand.Players.Add(new Player(m.Groups["name"].Value, Amount(m.Groups["stack"].Value), int.Parse(m.Groups["seat"].Value) - 1));
                else if ((m = DealtLine.Match(line)).Success && hand.Players[m.Groups["name"].Value] != null)
                {
                    hand.Hero = hand.Players[m.Groups["name"].Value];
                    hand.Hero.HoleCards = HoleCards.FromCards(hand.Hero.PlayerName, m.Groups["cards"].Value);
                }
                else if ((m = ReturnedLine.Match(line)).Success)
                    builder.Returned(m.Groups["name"].Value, Amount(m.Groups["amount"].Value));
                else if ((m = CollectedLine.Match(line)).Success && hand.Players[m.Groups["name"].Value] != null)
                    builder.Won(m.Groups["name"].Value, Amount(m.Groups["amount"].Value), line.Contains(" from side pot") ? (m.Groups["side"].Success ? int.Parse(m.Groups["side"].Value) : 1) : 0);
                else
                    ParseAction(line, builder);
            }

            hand.ComumnityCards = BoardCards.FromCards(board);
            return builder.Finish();
        }

        private static void ParseAction(string line, HandBuilder builder)
        {
            // The longest seated name that starts the line is the actor ("Bob" and "Bob 2" may both sit).
            var player = builder.Hand.Players.Select(x => x.PlayerName).Where(x => line.StartsWith(x)).OrderByDescending(x => x.Length).FirstOrDefault();
            if (player == null)
                return;
            var m = ActionText.Match(line.Substring(player.Length));
            if (!m.Success)
                return;

            var allIn = m.Groups["allin"].Success;
            if (m.Groups["cards"].Success)
                builder.Shows(player, m.Groups["cards"].Value);
            else if (m.Groups["to"].Success)
                builder.RaiseTo(player, Amount(m.Groups["to"].Value), allIn);
            else
            {
                var kind = m.Groups["kind"].Value;
                var type = kind.EndsWith("ante") ? HandActionType.ANTE : kind == "posts small blind" ? HandActionType.SMALL_BLIND : kind == "posts big blind" ? HandActionType.BIG_BLIND
                    : kind == "posts small & big blinds" ? HandActionType.POSTS : kind == "calls" ? HandActionType.CALL : kind == "bets" ? HandActionType.BET
                    : kind == "folds" ? HandActionType.FOLD : HandActionType.CHECK;
                builder.Put(player, type, m.Groups["amount"].Success ? Amount(m.Groups["amount"].Value) : 0m, allIn);
            }
        }

        /// <summary>Chips or money as written: "1,500", "4.80", "€4.80", "4.65€".</summary>
        public static decimal Amount(string text)
        {
            return decimal.Parse(new string(text.Where(c => char.IsDigit(c) || c == '.').ToArray()), CultureInfo.InvariantCulture);
        }

        public static Currency ToCurrency(string text)
        {
            switch (text)
            {
                case "$": case "USD": return Currency.USD;
                case "€": case "EUR": return Currency.EURO;
                case "£": case "GBP": return Currency.GBP;
                default: return Currency.CHIPS;
            }
        }

        protected static DateTime ParseDate(string text)
        {
            return DateTime.ParseExact(text, "yyyy/MM/dd H:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// "PokerStars Hand #1: Tournament #2, $4.80+$0.20 USD Hold'em No Limit - Level I (10/20) - 2024/03/01 12:00:00 ET"
    /// (the time may come first in another zone, with the ET time in brackets).
    /// </summary>
    public class PokerStarsTextParser : TextHandParser
    {
        private static readonly Regex Header = new Regex(@"^PokerStars Hand #(?<hand>\d+): +Tournament #(?<tourn>\d+), (?:(?<sign>[$€£]?)(?<pp>[\d.]+)\+[$€£]?(?<rake>[\d.]+)(?: (?<cur>[A-Z]{3}))?|Freeroll) +(?<game>.+?) - .*?(?<date>\d{4}/\d\d/\d\d \d{1,2}:\d\d:\d\d) ET\b");
        private static readonly TimeZoneInfo Eastern = TimeZoneInfo.FindSystemTimeZoneById("Eastern Standard Time");

        public override SiteName Site => SiteName.PokerStars;

        public override bool IsHandStart(string line) => line.StartsWith("PokerStars Hand #");

        protected override void ParseHeader(string line, HandHistory hand)
        {
            var m = Header.Match(line);
            if (!m.Success)
                throw new FormatException("Not a PokerStars tournament hand: " + line);
            hand.HandId = long.Parse(m.Groups["hand"].Value);
            hand.TournamentId = long.Parse(m.Groups["tourn"].Value);
            hand.GameName = m.Groups["game"].Value;
            hand.DateOfHandUtc = TimeZoneInfo.ConvertTimeToUtc(ParseDate(m.Groups["date"].Value), Eastern);
            var currency = ToCurrency(m.Groups["cur"].Success ? m.Groups["cur"].Value : m.Groups["sign"].Value);
            hand.GameDescription.Buyin = m.Groups["pp"].Success
                ? Buyin.FromBuyinRake(Amount(m.Groups["pp"].Value), Amount(m.Groups["rake"].Value), currency)
                : Buyin.FromBuyinRake(0m, 0m, Currency.CHIPS);
        }
    }

    /// <summary>
    /// "Winamax Poker - Tournament "Expresso" buyIn: 4.65€ + 0.35€ level: 1 - HandId: #2000-1-1709294400 - Holdem no limit (10/20) - 2024/03/01 12:00:00 UTC";
    /// the tournament id is in the table name ("Expresso(2000)#0"), actions carry no colon.
    /// </summary>
    public class WinamaxTextParser : TextHandParser
    {
        private static readonly Regex Header = new Regex(@"^Winamax Poker - Tournament ""(?<game>[^""]+)"" buyIn: (?<pp>[\d.]+)(?<cur>[€$]) \+ (?<rake>[\d.]+)[€$] .*HandId: #(?<table>\d+)-(?<hand>\d+)-\d+ - .* - (?<date>\d{4}/\d\d/\d\d \d{1,2}:\d\d:\d\d) UTC");
        private static readonly Regex TournamentId = new Regex(@"\((?<id>\d+)\)#");

        public override SiteName Site => SiteName.Winamax;

        public override bool IsHandStart(string line) => line.StartsWith("Winamax Poker - Tournament \"");

        protected override void ParseHeader(string line, HandHistory hand)
        {
            var m = Header.Match(line);
            if (!m.Success)
                throw new FormatException("Not a Winamax tournament hand: " + line);
            // The hand id is the table's number followed by the hand's number on it (4 digits).
            hand.HandId = long.Parse(m.Groups["table"].Value + m.Groups["hand"].Value.PadLeft(4, '0'));
            hand.GameName = m.Groups["game"].Value;
            hand.DateOfHandUtc = DateTime.SpecifyKind(ParseDate(m.Groups["date"].Value), DateTimeKind.Utc);
            hand.GameDescription.Buyin = Buyin.FromBuyinRake(Amount(m.Groups["pp"].Value), Amount(m.Groups["rake"].Value), ToCurrency(m.Groups["cur"].Value));
            var id = TournamentId.Match(hand.FullHandHistoryText);
            hand.TournamentId = id.Success ? long.Parse(id.Groups["id"].Value) : (long?)null;
        }
    }

    /// <summary>
    /// "Poker Hand #SG1001: Tournament #2001, Spin & Gold #5 Hold'em No Limit - Level1(10/20) - 2024/03/01 12:00:00".
    /// The time is kept as written (Eastern time: the GG import converts it). The hero is named "Hero"; GG hands
    /// carry no buy-in: it comes from the PokerCraft records.
    /// </summary>
    public class GGPokerTextParser : TextHandParser
    {
        private static readonly Regex Header = new Regex(@"^Poker Hand #[A-Z]*(?<hand>\d+): Tournament #(?<tourn>\d+), (?<game>.+?) Hold'em No Limit - .* - (?<date>\d{4}/\d\d/\d\d \d{1,2}:\d\d:\d\d)");

        public override SiteName Site => SiteName.GGPoker;

        public override bool IsHandStart(string line) => line.StartsWith("Poker Hand #");

        protected override void ParseHeader(string line, HandHistory hand)
        {
            var m = Header.Match(line);
            if (!m.Success)
                throw new FormatException("Not a GGPoker tournament hand: " + line);
            hand.HandId = long.Parse(m.Groups["hand"].Value);
            hand.TournamentId = long.Parse(m.Groups["tourn"].Value);
            hand.GameName = m.Groups["game"].Value;
            hand.DateOfHandUtc = ParseDate(m.Groups["date"].Value);
        }
    }
}
