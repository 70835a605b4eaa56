/*
 * Fixed labels and lookups for PartyPoker Spin & Go records. The readonly strings name record
 * actions. GetGameDescription maps the dollar stake in a transaction text to a buy-in and fee
 * split, and GetBuyinFomDescription extracts that stake as a decimal.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace DaldaFen.AldaRex.DLL.Audit.PartyPoker
{
    public static class PartyPokerConvention
    {
        public static readonly string TournamentRegistrationAction = "(PartyPoker) Tournament Registration";
        public static readonly string TournamentUnregistrationAction = "(PartyPoker) Tournament Unregistration";
        public static readonly string MoneyTransferedFromAction = "(PartyPoker) Money Transfered From";
        public static readonly string MoneyTransferedToAction = "(PartyPoker) Money Transfered To";
        public static readonly string WeeklyCashbackAction = "(PartyPoker) Weekly Cashback";
        public static readonly string PlayedBetsAction = "(PartyPoker) Played Bets";
        public static readonly string WonBetsAction = "(PartyPoker) Won Bets";
        public static readonly string TournamentCompleteAction = "(PartyPoker) Tournament Complete";
        public static readonly string TournamentWonAction = "(PartyPoker) Tournament Won";

       

        /// <summary>
        /// Every record gets this same tournament description.
        /// </summary>
        public static string GetTournamentDescription()
        {
            return "(PartyPoker) Spin & Go 3-Handed";
        }

        /// <summary>
        /// Each stake is split into a buy-in and a fee that add up to it: $100 gives 95.00/5.00, $3
        /// gives 2.76/0.24 and $0.25 gives 0.23/0.02. Text without Taken or without a listed stake
        /// returns null. Each pattern includes the space and Sit after the amount, so $1 never
        /// matches inside $10 or $100, and the order of the checks does not change the result.
        /// </summary>
        public static string GetGameDescription(string trans)
        {
            if (trans.Contains("Taken") && trans.Contains("$100 Sit & Go 3-Handed"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 95.00/5.00";

            if (trans.Contains("Taken") && trans.Contains("$50 Sit & Go 3-Handed"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 47.50/2.50";

            if (trans.Contains("Taken") && trans.Contains("$20 Sit & Go 3-Handed"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 18.80/1.20";

            if (trans.Contains("Taken") && trans.Contains("$10 Sit & Go 3-Handed"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 9.40/0.60";

            if (trans.Contains("Taken") && trans.Contains("$5 Sit & Go 3-Handed"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 4.60/0.40";

            if (trans.Contains("Taken") && trans.Contains("$3 Sit & Go 3-Handed"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 2.76/0.24";

            if (trans.Contains("Taken") && trans.Contains("$1 Sit & Go 3-Handed"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 0.92/0.08";

            if (trans.Contains("Taken") && trans.Contains("$0.25 Sit & Go 3-Handed"))
                return "(PartyPoker) NL Hold'em Sit&Go Buy-In: 0.23/0.02";
            return null;
        }

        public static decimal GetBuyinFomDescription(string trans)
        {
            // The whole text must match, with a lowercase from: Taken from $0.25 Sit & Go 3-Handed
            // captures 0.25. A comma becomes a dot, so 0,25 also parses as 0.25; text that does
            // not match makes Decimal.Parse throw.
            Regex rgx = new Regex(@"^Taken from \$(?<buyinValue>.+) Sit & Go 3-Handed$", RegexOptions.Compiled);

            var buyinValue = rgx.Match(trans).Groups["buyinValue"].Value;
            var buyinDecimal = Decimal.Parse(buyinValue.Replace(",", "."), CultureInfo.InvariantCulture);

            return buyinDecimal;
        }


    }
}
