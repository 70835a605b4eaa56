/*
 * Resolves a tournament's room reservation by matching it against all tournament descriptions,
 * which are held in static fields and reloaded from the database when older than a minute.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;
    using Persistence;

    internal static class TournamentDescriptionHelper
    {
        /// <summary>
        /// Static cache shared by every caller in the process; null until the first lookup.
        /// </summary>
        private static List<TournamentDescription> _tournDescriptions;
        private static DateTime _lastTimeUpdate;

        public static PokerRoomReservationEnum? GetReservation(Tournament torun)
        {
            PokerRoomReservationEnum? result1;

            try
            {
                UpdateTournDescriptionsForPerfomance();

                TournamentDescription desc = torun.FindDescription(null, _tournDescriptions);

                result1 = desc?.Reservation;
            }
            catch
            {
                // Any failure, including a database error or an ambiguous match, gives null.
                result1 = null;
            }

            return result1;
	    }

        private static void UpdateTournDescriptionsForPerfomance()
        {
            int UPDATE_DESCRIPTIONS_INTERVAL = 60;

            DateTime now = DateTime.Now;

            // Reloads when nothing is cached or the last load is over 60 seconds old.
            if(((_tournDescriptions == null) || ((now - _lastTimeUpdate) > TimeSpan.FromSeconds(UPDATE_DESCRIPTIONS_INTERVAL))))
            {
                using(UnitOfWork context = new UnitOfWork(new SchoolDBContext()))
                {
                    _lastTimeUpdate = now;
                    _tournDescriptions = context.TournDescriptions.GetAll(true).ToList();
                    // Reads each description's MultipliersSetups while the context is open, so
                    // BuyinRake can use them after it is disposed.
                    _tournDescriptions.ForEach(x =>  { List<TournamentMultipliersSetup> list = x.MultipliersSetups.ToList(); });
                }
            }
        }
    }
}
