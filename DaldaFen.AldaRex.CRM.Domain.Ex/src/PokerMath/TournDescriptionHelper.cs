using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain.Persistence;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.PokerMath
{
    /// <summary>
    /// Process-wide cache of the active tournament descriptions, keyed by the tournament type hash
    /// HyperEvCalculator builds, with their multiplier setups loaded.
    /// </summary>
    public static class TournDescriptionHelper
    {
        private static readonly object locker = new object();

        private static Dictionary<int, List<TournamentDescription>> _setups;
        private static DateTime _lastInit;

        /// <summary>
        /// Reloads from the database when the cache is older than refreshAfterSeconds. An unknown
        /// type gives an empty list.
        /// </summary>
        public static List<TournamentDescription> FindDescription(Tournament tournament, PokerRoomEnum pokerRoom, PokerRoomReservationEnum pokerRoomReservation, int refreshAfterSeconds)
        {
            Dictionary<int, List<TournamentDescription>> setups;
            lock (locker)
            {
                if (_setups == null || (DateTime.UtcNow - _lastInit).TotalSeconds > refreshAfterSeconds)
                {
                    _setups = Load();
                    _lastInit = DateTime.UtcNow;
                }
                setups = _setups;
            }

            var key = HyperEvCalculator.GetTournamentTypeHash(tournament, pokerRoom, pokerRoomReservation);
            return setups.TryGetValue(key, out var result) ? result : new List<TournamentDescription>();
        }

        /// <summary>
        /// IPoker and GGPoker descriptions are keyed once per skin or brand found among the screen
        /// names, other rooms with an empty skin.
        /// </summary>
        private static Dictionary<int, List<TournamentDescription>> Load()
        {
            var setups = new Dictionary<int, List<TournamentDescription>>();

            using (var unitOfWork = new UnitOfWork(new SchoolDBContext()))
            {
                var screenNames = unitOfWork.ScreenNames.GetAll(true).ToList();
                var descriptions = unitOfWork.TournDescriptions.GetAll(true).Where(x => x.IsActive).ToList();
                // Loads MultipliersSetups while the context is open.
                descriptions.ForEach(x => x.MultipliersSetups.ToList());

                foreach (var desc in descriptions)
                {
                    var skins = desc.PokerRoom == PokerRoomEnum.IPoker || desc.PokerRoom == PokerRoomEnum.GGPoker
                        ? screenNames.Where(x => x.PokerRoom == desc.PokerRoom).Select(x => x.PokerRoomSkin()).Distinct().ToList()
                        : new List<string> { string.Empty };

                    foreach (var skin in skins)
                    {
                        var hash = HyperEvCalculator.GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, skin, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);
                        if (!setups.ContainsKey(hash))
                        {
                            setups[hash] = new List<TournamentDescription>();
                        }
                        setups[hash].Add(desc);
                    }
                }
            }

            return setups;
        }
    }
}
