// Stand-in for the hand-history library's PartyPoker text parser (HandHistories.Parser.Parsers.FastParser.PartyPoker): buy-in only.
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using HandHistories.Objects.GameDescription;

namespace HandHistories.Parser.Parsers.FastParser.PartyPoker
{
    public class PartyPokerFastParserImpl
    {
        // The buy-in sits on the tournament description line: "Table $10 Sit & Go 3-Handed", "Table $10 Sit & Go Hero"
        // or, heads-up, "NL Texas Hold'em $10 USD".
        private static readonly Regex BuyinRegex = new Regex(@"^(?:Table|NL Texas Hold'em) \$?(?<buyin>\d+(?:\.\d+)?) (?:Sit & Go|USD)", RegexOptions.Multiline);

        // PartyPoker's split of a sit-and-go buy-in into prize pool and rake.
        private static readonly Dictionary<decimal, decimal> RakeByBuyin = new Dictionary<decimal, decimal>
        {
            { 0.25m, 0.02m }, { 1m, 0.08m }, { 3m, 0.24m }, { 5m, 0.40m }, { 10m, 0.60m }, { 20m, 1.20m }, { 50m, 2.50m }, { 100m, 5m }
        };

        /// <param name="siteName">PartyPoker and its skins write the same text.</param>
        public PartyPokerFastParserImpl(SiteName siteName)
        {
        }

        /// <summary>
        /// Reads the USD buy-in of a hand's header text; a header without a tournament description gives a zero buy-in.
        /// A buy-in whose rake is not known is taken as all prize pool.
        /// </summary>
        public Buyin ParseBuyin(string handText)
        {
            var match = BuyinRegex.Match(handText.Replace("\r", string.Empty));
            if (!match.Success)
                return Buyin.FromBuyinRake(0m, 0m, Currency.USD);

            var total = decimal.Parse(match.Groups["buyin"].Value, CultureInfo.InvariantCulture);
            RakeByBuyin.TryGetValue(total, out var rake);
            return Buyin.FromBuyinRake(total - rake, rake, Currency.USD);
        }
    }
}
