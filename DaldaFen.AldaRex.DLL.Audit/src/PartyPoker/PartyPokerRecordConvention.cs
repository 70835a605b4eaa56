/*
 * Labels used by the PDF parser for Sit & Go Hero SE records. GetGameDescription maps the buy-in
 * and fee pair written in the transaction text, such as (95/5), to a game description and returns
 * null for any other pair.
 */
using System;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public static class PartyPokerRecordConvention
    {

        public static readonly string TournamentRegistration = "(PartyPoker) Tournament Registration";
        public static readonly string TournamentComplete = "(PartyPoker) Tournament Complete";
        public static readonly string TournamentWon = "(PartyPoker) Tournament Won";

       

        public static string GetTournamentDescription()
        {
            // Same text that the PDF parser's ConvertRecords looks for in a transaction.
            return "Sit & Go Hero SE";
        }

        public static string GetGameDescription(string trans)
        {
            if (trans.Contains("(95/5)"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 95.00/5.00";

            if (trans.Contains("(47.5/2.5)"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 47.50/2.50";

            if (trans.Contains("(2.76/.24)"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 2.76/0.24";
            return null;
        }
    }
}
