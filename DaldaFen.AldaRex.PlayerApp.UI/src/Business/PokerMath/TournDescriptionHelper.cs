/*
 * Caches active tournament descriptions in a static dictionary keyed by a tournament-type hash
 * from HyperEvCalculator, so that a played tournament can be matched to its descriptions. The
 * cache is built on first use from the player profile. For iPoker and GGPoker, each description is
 * stored once for each distinct skin or brand among the player's screen names in that room, and
 * other rooms use an empty string instead. FindDescription can rebuild the cache when it is older
 * than a given number of seconds and then looks up the tournament's hash. FindMultipliersSetup
 * picks the setup that applies to a given tournament number.
 */
using System;
using System.Collections.Generic;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using MoreLinq;
using System.Linq;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath
{
    public static class TournDescriptionHelper
    {
        /// <summary>
        /// Serializes the age check and rebuild done in Init(int).
        /// </summary>
        private static object locker = new object();

        private static Dictionary<int, List<TournamentDescriptionDTO>> _setups;
        private static DateTime _lastInit;

        /// <summary>
        /// Runs the first full build, including the profile refresh, when the class is first
        /// touched.
        /// </summary>
        static TournDescriptionHelper()
        {
            Init();
        }

        public static void Init(int refreshAfterSeconds)
        {
            lock (locker)
            {
                // For example, with refreshAfterSeconds 300 and a build made 301 seconds ago, the
                // cache is rebuilt. FindDescription's default of int.MaxValue leaves the first
                // build in place.
                if ((DateTime.UtcNow - _lastInit).TotalSeconds > refreshAfterSeconds)
                {
                    Init();
                }
            }
        }

        public static void Init()
        {
            // A new dictionary replaces the old one, so descriptions that became inactive or were
            // removed drop out.
            _setups = new Dictionary<int, List<TournamentDescriptionDTO>>();

            // The profile is refreshed before its screen names are read, so newly added accounts
            // are counted.
            PlayerProfile.Instance.RefreshPlayerInfo();

            var myscreenNames = PlayerProfile.Instance.ScreenNames;
            var descriptions = PlayerProfile.Instance.GetTournamentDescriptions();

            // Uses the enum skin's text, or the free-text skin when the enum is null. Distinct
            // keeps one key per skin.
            var iPokerSkins = myscreenNames.Where(x => x.PokerRoom == PokerRoomEnum.IPoker).Select(x => x.IPokerSkin?.ToString() ?? x.IPokerSkinOther).Distinct().ToList();
            var balls = myscreenNames.Where(x => x.PokerRoom == PokerRoomEnum.GGPoker).Select(x => x.GGNetworkBrandName).Distinct().ToList();

            foreach(var desc in descriptions.Where(x => x.IsActive))
            {
                if(desc.PokerRoom == PokerRoomEnum.IPoker)
                {
                    // If the player has no screen names in this room, its descriptions are not
                    // cached at all.
                    foreach(var iPokerSkin in iPokerSkins)
                    {
                        var hash = HyperEvCalculator.GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, iPokerSkin, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);

                        if (!_setups.ContainsKey(hash))
                        {
                            _setups[hash] = new List<TournamentDescriptionDTO>();
                        }

                        // Several descriptions can share a hash, and all of them are kept as
                        // candidates.
                        _setups[hash].Add(desc);
                    }
                }
                else if (desc.PokerRoom == PokerRoomEnum.GGPoker)
                {
                    foreach (var ball in balls)
                    {
                        var hash = HyperEvCalculator.GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, ball, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);

                        if (!_setups.ContainsKey(hash))
                        {
                            _setups[hash] = new List<TournamentDescriptionDTO>();
                        }

                        _setups[hash].Add(desc);
                    }
                }
                else
                {
                    var hash = HyperEvCalculator.GetTournamentTypeHash(desc.PokerRoom, desc.Reservation, string.Empty, desc.Flags, desc.Speed, desc.StartingStackSize, desc.BuyinCurrency, desc.BuyinTotalValue);

                    if (!_setups.ContainsKey(hash))
                    {
                        _setups[hash] = new List<TournamentDescriptionDTO>();
                    }

                    _setups[hash].Add(desc);
                }
            }

            // Stamped after the build finishes, which is the time Init(int) measures against.
            _lastInit = DateTime.UtcNow;
        }

        public static List<TournamentDescriptionDTO> FindDescription(TournamentBase tournament, PokerRoomEnum pokerRoom, PokerRoomReservationEnum pokerRoomReservation, int refreshAfterSeconds = int.MaxValue)
        {
            Init(refreshAfterSeconds);

            var key = HyperEvCalculator.GetTournamentTypeHash(tournament, pokerRoom, pokerRoomReservation);
            // A miss returns a new empty list, while a hit returns the cached list itself, so
            // changes made by the caller change the cache.
            if (!_setups.ContainsKey(key))
                return new List<TournamentDescriptionDTO>();

            return _setups[key];
        }

        public static TournamentMultipliersSetupDTO FindMultipliersSetup(TournamentDescriptionDTO desc, long tournNumber)
        {
            // Picks the latest setup whose FirstTournNumber is not above tournNumber. For example,
            // with setups starting at 100 and 500, tournament 300 uses the first and tournament
            // 600 uses the second.
            return desc.MultipliersSetups.Where(x => tournNumber >= x.FirstTournNumber).MaxBy(x => x.FirstTournNumber);
        }
    }
}
