/*
 * Supplies fixed Winamax label strings and builds a game description for Expresso sit-and-go
 * tournaments from their name and buy-in.
 */
namespace DaldaFen.AldaRex.DLL.Audit.Winamax
{
    public static class WinamaxConvention
    {
        public static readonly string TournamentRegistration = "(Winamax) Tournament Registration";
        public static readonly string TournamentComplete = "(Winamax) Tournament Complete";
        public static readonly string TournamentWon = "(Winamax) Tournament Won";

        public static string GetGameDescription(string name, decimal buyin)
        {
            if (name == "Expresso (Sit n'go)" || name == "Expresso")
            {
                // Decimal comparison ignores scale, so 5.00 matches case 5. Each label splits the
                // buy-in 93% to 7%, for example 5 into 4.65 and 0.35. Other amounts, and names
                // other than the two exact, case-sensitive matches, return null.
                switch (buyin)
                {
                    case 1: return "(Winamax) NL Hold'em Sit&Go Buy-In: 0.93/0.07";
                    case 2: return "(Winamax) NL Hold'em Sit&Go Buy-In: 1.86/0.14";
                    case 5: return "(Winamax) NL Hold'em Sit&Go Buy-In: 4.65/0.35";
                    case 10: return "(Winamax) NL Hold'em Sit&Go Buy-In: 9.30/0.70";
                    case 25: return "(Winamax) NL Hold'em Sit&Go Buy-In: 23.25/1.75";
                    case 50: return "(Winamax) NL Hold'em Sit&Go Buy-In: 46.5/3.50";
                    case 100: return "(Winamax) NL Hold'em Sit&Go Buy-In: 93.00/7.00";
                    default: break;
                }
            }
            return null;            
        }
    }
}
