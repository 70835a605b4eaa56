// Stand-in for the hand-history library's tournament-summary parsers (HandHistories.Parser.Parsers): PokerStars and Winamax.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Players;
using HandHistories.Objects.Tournament;

namespace HandHistories.Parser.Parsers
{
    public static class TournamentSummaryParsers
    {
        private static readonly Regex PsBuyin = new Regex(@"^Buy-In: (?<sign>[$€£]?)(?<pp>[\d.]+)/[$€£]?(?<rake>[\d.]+)(?: (?<cur>[A-Z]{3}))?");
        private static readonly Regex PsPrizePool = new Regex(@"^Total Prize Pool: [$€£]?(?<amount>[\d.,]+)");
        private static readonly Regex PsPlace = new Regex(@"^\s*(?<place>\d+): (?<name>.+?)(?: \([^()]*\))?,(?: *[$€£]?(?<win>[\d.,]+))?");
        private static readonly Regex WmHeader = new Regex(@"^Winamax Poker - Tournament summary : .*\((?<id>\d+)\)\s*$");
        private static readonly Regex WmBuyin = new Regex(@"^Buy-In : (?<pp>[\d.]+)(?<cur>[€$]) \+ (?<rake>[\d.]+)[€$]");

        /// <summary>
        /// "PokerStars Tournament #N, ..." blocks (blank lines may be missing between them): "Buy-In: $4.80/$0.20 USD",
        /// "Total Prize Pool: $20.00 USD" and one "  1: Name (Country), $20.00 (100%)" line per finisher; a finisher
        /// with no prize gets zero winnings.
        /// </summary>
        public static List<TournSummary> ParsePokerStars(IEnumerable<string> lines)
        {
            var result = new List<TournSummary>();
            var currency = Currency.USD;
            foreach (var line in lines)
            {
                Match m;
                if (line.StartsWith("PokerStars Tournament #"))
                    result.Add(new TournSummary { TournId = long.Parse(new string(line.Substring(23).TakeWhile(char.IsDigit).ToArray())) });
                else if (result.Count == 0)
                    continue;
                else if ((m = PsBuyin.Match(line)).Success)
                {
                    currency = TextHandParser.ToCurrency(m.Groups["cur"].Success ? m.Groups["cur"].Value : m.Groups["sign"].Value);
                    result.Last().Buyin = Buyin.FromBuyinRake(TextHandParser.Amount(m.Groups["pp"].Value), TextHandParser.Amount(m.Groups["rake"].Value), currency);
                }
                else if ((m = PsPrizePool.Match(line)).Success)
                    result.Last().PrizePoolAmount = TextHandParser.Amount(m.Groups["amount"].Value);
                else if ((m = PsPlace.Match(line)).Success)
                {
                    var player = new Player(m.Groups["name"].Value, 0m, int.Parse(m.Groups["place"].Value) - 1);
                    player.Winnings = new Winnings(m.Groups["win"].Success ? TextHandParser.Amount(m.Groups["win"].Value) : 0m, currency);
                    result.Last().Players.Add(player);
                }
            }
            return result;
        }

        /// <summary>
        /// "Winamax Poker - Tournament summary : Expresso(2000)" blocks, each about the account's own player:
        /// "Player : Name", "Buy-In : 4.65€ + 0.35€", "Prizepool : 20€", "You won 20€" (no such line: nothing won).
        /// </summary>
        public static List<TournSummary> ParseWinamax(IEnumerable<string> lines)
        {
            var result = new List<TournSummary>();
            foreach (var line in lines.Select(x => x.Trim()))
            {
                Match m;
                var last = result.LastOrDefault();
                if ((m = WmHeader.Match(line)).Success)
                    result.Add(new TournSummary { TournId = long.Parse(m.Groups["id"].Value) });
                else if (last == null)
                    continue;
                else if (line.StartsWith("Player : "))
                {
                    var player = new Player(line.Substring(9).Trim(), 0m, 0);
                    player.Winnings = new Winnings(0m, last.Buyin?.Currency ?? Currency.EURO);
                    last.Players.Add(player);
                }
                else if ((m = WmBuyin.Match(line)).Success)
                    last.Buyin = Buyin.FromBuyinRake(TextHandParser.Amount(m.Groups["pp"].Value), TextHandParser.Amount(m.Groups["rake"].Value), TextHandParser.ToCurrency(m.Groups["cur"].Value));
                else if (line.StartsWith("Prizepool : "))
                    last.PrizePoolAmount = TextHandParser.Amount(line.Substring(12));
                else if (line.StartsWith("You won ") && last.Players.Count > 0)
                    last.Players.First().Winnings = new Winnings(TextHandParser.Amount(line.Substring(8)), last.Buyin?.Currency ?? Currency.EURO);
            }
            return result;
        }
    }
}
