/*
 * Holds auto-reply settings and picks a reply. GetMessage compares the current local hour with
 * Start and End, then returns a random entry from the Working or NotWorking lists, in Russian or
 * English.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.WebAPI.Settings
{
    public class SupportBotSettings
    {
        public int Start { get; set; }
        public int End { get; set; }
        public Autoreply Autoreply { get; set; }

        public string GetMessage(bool isRu = false)
        {
            var random = new Random();

            // The window is [Start, End): with 9 and 18, hour 17 counts as working and hour 18
            // does not. It cannot wrap past midnight, so Start 22 with End 6 always picks
            // NotWorking.
            if (DateTime.Now.Hour >= this.Start && DateTime.Now.Hour < this.End)
            {
                // Each list that can be chosen needs at least one entry, since Next(0) returns 0
                // and indexing an empty list throws.
                if (isRu)
                    return Autoreply.Working.RU[random.Next(Autoreply.Working.RU.Count)];

                return Autoreply.Working.EN[random.Next(Autoreply.Working.EN.Count)];
            }

            if (isRu)
                return Autoreply.NotWorking.RU[random.Next(Autoreply.NotWorking.RU.Count)];

            return Autoreply.NotWorking.EN[random.Next(Autoreply.NotWorking.EN.Count)];
        }
    }

    public class Autoreply
    {
        public AutoreplyMessages Working { get; set; }
        public AutoreplyMessages NotWorking { get; set; }
    }

    public class AutoreplyMessages
    {
        public List<string> RU { get; set; }
        public List<string> EN { get; set; }
    }
}
