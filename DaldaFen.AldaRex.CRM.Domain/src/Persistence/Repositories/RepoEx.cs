/*
 * Filters tournament sequences, groups them into calendar weeks and computes a tiered weekly
 * PartyPoker rakeback. The filters are deferred Where queries, so they run again on each
 * enumeration. The rakeback sums a tier amount for each week built by TournPerWeek.
 */
using System;
using DaldaFen.AldaRex.CRM.Domain.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Persistence.Repositories
{
    public static class RepoEx
    {
        public static IEnumerable<Tournament> SkipNotInPool(this IEnumerable<Tournament> list)
        {
            return list.Where(x => !x.NotInPool.HasValue);
        }

        public static IEnumerable<Tournament> SkipRefundedAndUnregistered(this IEnumerable<Tournament> list)
        {
            return list.
                Where(x => !x.IsRefunded).
                SkipUnregistered();
        }

        public static IEnumerable<Tournament> SkipUnregistered(this IEnumerable<Tournament> list)
        {
            return list.Where(x => 
            {
                // A tournament stays if it was never unregistered or it completed, if it was
                // registered again after unregistering, or if its summary has any chip net won
                // value. The last check needs a non-null Summary.
                if (x.DateTimeUnRegister == null || x.DateTimeComplete != null) return true;
                if (x.DateTimeRegister > x.DateTimeUnRegister && x.DateTimeUnRegister != null) return true;

                if (x.Summary.ChipNetWonShowdown != null || x.Summary.ChipNetWonNoShowdown != null) return true;
                
                return false;
            });
        }

        public static Dictionary<DateTime, List<Tournament>> TournPerWeek(this IEnumerable<Tournament> list, DayOfWeek firstDayOfWeek = DayOfWeek.Monday)
        {
            var dic = new Dictionary<DateTime, List<Tournament>>();

            // A list with no register date at all yields no weeks.
            if (!list.Any(x => x.DateTimeRegister.HasValue)) return dic;
            // Min and Max skip null register dates, and tournaments without a register date land
            // in no week.
            DateTime minDate = list.Min(x => x.DateTimeRegister).Value;
            DateTime maxDate = list.Max(x => x.DateTimeRegister).Value;

            var dates = new List<DateTime>();
            // The loop includes a week starting exactly at maxDate.
            for (DateTime d = minDate.FirstDayOfWeek(firstDayOfWeek); d <= maxDate; d = d.AddDays(7))
                dates.Add(d);

            // Each key covers [key, key + 7 days), weeks with no tournaments get empty lists, and
            // the list is scanned once per week. For example, a Wednesday minimum and a Monday
            // maximum five days later give two Monday keys.
            foreach (var date in dates)
                dic.Add(date, list.Where(x => x.DateTimeRegister >= date && x.DateTimeRegister < date.AddDays(7)).ToList());

            return dic;
        }

        public static decimal GetPartyPokerTotalRakeBack(this IEnumerable<Tournament> list)
        {
            // An empty list passes this check and yields 0.
            if (list.Any(x => x.ScreenName.PokerRoom != PokerRoomEnum.PartyPoker))
                throw new Exception("There are not only PartyPoker tournaments");

            var totalRakeBack = 0.0m;

            var byDate = list.TournPerWeek(DayOfWeek.Monday);
            foreach (var dt in byDate.Keys)
            {
                // Each tier rounds the week's rake down to its step and pays a share, with a fixed
                // amount near the top of the tier. For example, 87 gives 75 * 0.2 = 15, 120 gives
                // 20, 230 gives 50, 520 gives 150, 730 gives 210 and 1330 gives 480, while
                // anything below 25 gives 0.
                var rake = byDate[dt].Sum(x => x.Buyin.RakeValue);

                var rakeBack = 0.0m;
                if (rake >= 25 && rake < 150)
                {
                    if (rake >= 100)
                        rakeBack = 20;
                    else
                        rakeBack = (rake - rake % 25) * 0.2m;
                }
                else if (rake >= 150 && rake < 600)
                {
                    if (rake >= 500)
                        rakeBack = 150;
                    else
                        rakeBack = (rake - rake % 50) * 0.25m;
                }
                else if (rake >= 600 && rake < 1200)
                {
                    if (rake >= 1000)
                        rakeBack = 300;
                    else
                        rakeBack = (rake - rake % 100) * 0.3m;
                }
                else if (rake >= 1200)
                    rakeBack = (rake - rake % 200) * 0.4m;

                totalRakeBack += rakeBack;
            }

            return totalRakeBack;
        }
    }
}
