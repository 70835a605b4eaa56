// Stand-in for the hand-history library's parser facade (HandHistories.Parser.Facade).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using HandHistories.Objects.GameDescription;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;
using HandHistories.Objects.Tournament;
using HandHistories.Parser.Parsers;

namespace HandHistories.Parser.Facade
{
    /// <summary>The hands read from one file and the errors of the hands that failed.</summary>
    public class HandHistoryResult
    {
        public List<HandHistory> Hands { get; set; } = new List<HandHistory>();
        public List<Exception> Errors { get; set; } = new List<Exception>();
    }

    public class HandHistoryParserFacade
    {
        public static HandHistoryParserFacade GetNewInstance => new HandHistoryParserFacade();

        /// <summary>
        /// Reads every hand of a hand-history file; the site is told from the text (iPoker XML, PokerStars,
        /// Winamax or GGPoker text). A hand that fails goes to Errors, the others are read. PokerStars
        /// tournament summaries saved in the same file after the hands give the winnings of the players
        /// of each tournament's first hand.
        /// </summary>
        public HandHistoryResult ParseHandHistory(string filePath)
        {
            var result = new HandHistoryResult();
            var text = File.ReadAllText(filePath);
            if (text.TrimStart().StartsWith("<"))
            {
                foreach (var session in XDocument.Parse(text).Descendants("session"))
                    result.Hands.AddRange(new IPokerXmlParser().ParseSession(session, result.Errors));
                return result;
            }

            var start = text.TrimStart('\uFEFF', ' ', '\r', '\n');
            TextHandParser parser = start.StartsWith("PokerStars") ? new PokerStarsTextParser()
                : start.StartsWith("Winamax Poker") ? new WinamaxTextParser()
                : start.StartsWith("Poker Hand #") ? (TextHandParser)new GGPokerTextParser()
                : throw new FormatException($"Unknown hand-history format: {Path.GetFileName(filePath)}");
            foreach (var handText in parser.SplitHands(text))
            {
                try
                {
                    result.Hands.Add(parser.ParseHand(handText));
                }
                catch (Exception ex)
                {
                    result.Errors.Add(ex);
                }
            }

            foreach (var summary in TournamentSummaryParsers.ParsePokerStars(File.ReadLines(filePath)))
                foreach (var player in result.Hands.FirstOrDefault(x => x.TournamentId == summary.TournId)?.Players ?? new PlayerList())
                    player.Winnings = summary.Players[player.PlayerName]?.Winnings ?? player.Winnings;
            return result;
        }

        /// <summary>Reads every tournament summary of a file written by the given site (PokerStars or Winamax).</summary>
        public List<TournSummary> ParseTournamentSummary(string filePath, SiteName siteName)
        {
            switch (siteName)
            {
                case SiteName.PokerStars:
                    return TournamentSummaryParsers.ParsePokerStars(File.ReadLines(filePath));
                case SiteName.Winamax:
                    return TournamentSummaryParsers.ParseWinamax(File.ReadLines(filePath));
                default:
                    throw new NotSupportedException($"No tournament-summary parser for {siteName}.");
            }
        }
    }
}
