/*
 * Adds tournaments to a list keyed by Number and replaces an existing entry only when the new one
 * passes a reliability test; the DTO overload also reports which of these happened.
 */
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    public static class TournamentsListExtension
    {
        public static void SmartAdd(this List<TournamentBase> list, TournamentBase tourn)
        {
            if (list.All(x => x.Number != tourn.Number))
            {
                list.Add(tourn);
            }
            else
            {
                var oldTourn = list.FirstOrDefault(y => y.Number == tourn.Number);

                // Replace when the new entry is reliable or of unknown reliability, or when the
                // old one is marked unreliable and its LastHandNumber is no greater than the new
                // one's; for example old false/10 with new false/12 replaces, new false/8 keeps
                // the old entry, and a null new LastHandNumber makes <= false, so the old entry is
                // kept.
                if (tourn.IsReliable == true || tourn.IsReliable == null
                        || (oldTourn.IsReliable != null && !(bool)oldTourn.IsReliable
                        && oldTourn.LastHandNumber != null && oldTourn.LastHandNumber <= tourn.LastHandNumber))
                {
                    // The replacement is appended, so the tournament moves to the end of the list.
                    list.Remove(oldTourn);
                    list.Add(tourn);
                }
            }
        }

        /// <summary>
        /// Returns null when the Number was new and the entry was added, true when it replaced the
        /// old entry, and false when the old entry was kept.
        /// </summary>
        public static bool? SmartAdd(this List<TournamentDTO> list, TournamentDTO tourn)
        {
            if (list.All(x => x.Number != tourn.Number))
            {
                list.Add(tourn);
            }
            else
            {
                var oldTourn = list.FirstOrDefault(y => y.Number == tourn.Number);

                // Unlike the TournamentBase overload, a null IsReliable on the new entry does not
                // by itself cause a replacement.
                if (tourn.IsReliable == true
                        || (oldTourn.IsReliable != null && !(bool)oldTourn.IsReliable
                        && oldTourn.LastHandNumber != null && oldTourn.LastHandNumber <= tourn.LastHandNumber))
                {
                    list.Remove(oldTourn);
                    list.Add(tourn);
                    return true;
                }
                return false;
            }

            return null;
        }
    }
}
