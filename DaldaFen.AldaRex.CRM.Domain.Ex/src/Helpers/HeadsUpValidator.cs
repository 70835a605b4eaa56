/*
 * Validates heads-up tournaments against their tournament description. The descriptions sit in a
 * static cache that the chip and money net-won checks refresh from the database when it is older
 * than 60 seconds. Chip net won passes only when showdown plus no-showdown chips equal a whole
 * starting stack won or lost. Money net won is rejected when it is positive without chip EV, or
 * zero while the chips show a full stack won.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Persistence;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    public class HeadsUpValidator : TournamentValidator
    {
        private static List<TournamentDescription> _tournDescriptions;
        private static DateTime _lastTimeUpdate;

        private static void UpdateTournDescriptionsForPerfomance()
        {
            int cacheInSeconds = 60;
            var now = DateTime.Now;

            // Loads on first use, or when more than 60 seconds have passed since the last load;
            // both times come from DateTime.Now, which is local time.
            if (_tournDescriptions == null || now - _lastTimeUpdate > TimeSpan.FromSeconds(cacheInSeconds))
            {
                using (var unitOfWork = new UnitOfWork(new SchoolDBContext()))
                {
                    _lastTimeUpdate = now;
                    _tournDescriptions = unitOfWork.TournDescriptions.GetAll(true).ToList();
                    _tournDescriptions.ForEach(x =>
                    {
                        // Enumerates each description's MultipliersSetups while the unit of work
                        // is still open, so they are read before the context is disposed.
                        var ignore = x.MultipliersSetups.ToList();
                    });
                }
            }
        }

        public override bool IsChipEvWonCorrect(Tournament t)
        {
            return t.Summary.ChipEvWon.HasValue ? true : false;
        }

        public override bool IsChipNetWonCorrect(Tournament t)
        {
            UpdateTournDescriptionsForPerfomance();
            // If no description is found, td is null and the check returns false.
            var td = t.FindDescription(null, _tournDescriptions);
            // For a 500-chip starting stack, 300 no-showdown plus 200 showdown passes, and so does
            // a sum of −500; any other sum, or a missing part, fails.
            if (t.Summary.ChipNetWonNoShowdown != null && t.Summary.ChipNetWonShowdown != null && td != null &&
                ((t.Summary.ChipNetWonNoShowdown + t.Summary.ChipNetWonShowdown == td.StartingStackSize)
                 || (t.Summary.ChipNetWonNoShowdown + t.Summary.ChipNetWonShowdown == -td.StartingStackSize)))
                return true;
            return false;
        }

        public override bool IsMoneyNetWonCorrect(Tournament t)
        {
            // this condition sets if game is real or it was just register registration
            // when player is "Out of money" after registration and also if there are no hands saved in database
            // example. id=164781095 t.Summary.MoneyNetWon is 0 but buyin is -10
            UpdateTournDescriptionsForPerfomance();
            var td = t.FindDescription(null, _tournDescriptions);
            // Positive money won with no chip EV is treated as invalid.
            if (t.Summary.ChipEvWon == null && t.Summary.MoneyNetWon > 0)
                return false;

            // Unlike the chip check, only the positive stack sum is tested here: a full chip win
            // with zero money won is rejected.
            if (t.Summary.ChipNetWonNoShowdown != null && t.Summary.ChipNetWonShowdown != null && td != null &&
                (t.Summary.ChipNetWonNoShowdown + t.Summary.ChipNetWonShowdown == td.StartingStackSize) &&
                t.Summary.MoneyNetWon == 0)
            {
                return false;
            }

            return true;
        }
    }
}
