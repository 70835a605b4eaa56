/*
 * Matches a tournament to one tournament description from a supplied list. FindDescription narrows
 * the list by game parameters and buy-in, then by poker room, then by room reservation, with a
 * PokerStars fallback to COM. The expected rake comes from the description's multiplier setups for
 * the tournament's number.
 */
namespace DaldaFen.AldaRex.CRM.Domain
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.Linq;

    internal static class TournamentDescriptionExtensions
    {
        /// <summary>
        /// Takes the setup with the highest FirstTournNumber not above the number: with setups
        /// starting at 0 and 1000, tournament 1500 uses the 1000 setup; with none at or below, the
        /// rake is 0.
        /// </summary>
        private static decimal BuyinRake(this TournamentDescription desc, long number)
        {
            TournamentMultipliersSetup result1 = desc.MultipliersSetups.OrderByDescending(x => x.FirstTournNumber).FirstOrDefault(x => number >= x.FirstTournNumber);

            if (result1 == null) return 0.0M;

            return result1.BuyinRake;
        }

        private static decimal BuyinPrizePool(this TournamentDescription desc, decimal buyinRakeValue)
        {
            return desc.BuyinTotalValue - buyinRakeValue;
        }

        /// <summary>
        /// Returns the single match at the first step that leaves one, null when a step leaves
        /// none, and throws when several share the reservation. A null screnName means
        /// tourn.ScreenName is read, so it must be loaded.
        /// </summary>
        public static TournamentDescription FindDescription(this Tournament tourn, ScreenName screnName, List<TournamentDescription> tournamentDescriptions)
        {
            // check tournament parameters
            List<TournamentDescription> descs = tournamentDescriptions.Where(x => x.TournamentHasDescription(tourn)).ToList();
            if (descs.Count == 0) return null;
            if (descs.Count == 1) return descs.First();

            // check poker room
            PokerRoomEnum tournamentPokerRoom = screnName != null ? screnName.PokerRoom : tourn.ScreenName.PokerRoom;
            descs = descs.Where(x => x.PokerRoom == tournamentPokerRoom).ToList();
            if (descs.Count == 0) return null;
            if (descs.Count == 1) return descs.First();

            // check room reservation
            PokerRoomReservationEnum tournReservation = screnName != null ? screnName.PokerRoomReservation : tourn.ScreenName.PokerRoomReservation;
            List<TournamentDescription> analizeDescs = descs.Where(x => x.Reservation == tournReservation).ToList();
            if (analizeDescs.Count == 1) return analizeDescs.First();
            if (analizeDescs.Count > 1) throw new Exception("Found multiple tournament descriptions: ps com res.");

            // PokerStars descriptions with no exact reservation match fall back to the COM one.
            if (tournamentPokerRoom == PokerRoomEnum.PokerStars)
            {
                analizeDescs = descs.Where(x => x.Reservation == PokerRoomReservationEnum.COM).ToList();
                if (analizeDescs.Count == 1) return analizeDescs.First();
                if (analizeDescs.Count > 1) throw new Exception("Found multiple tournament descriptions: ps com res.");
            }

            return null;
        }

        /// <summary>
        /// The prize pool is derived from the tournament's own rake, so the last two checks
        /// together need the same rake and the same total: a total of 10 with rake 0.5 matches 9.5
        /// + 0.5 but not 9.6 + 0.5.
        /// </summary>
        private static bool TournamentHasDescription(this TournamentDescription des, Tournament trn)
        {
            // Starting stack is not compared for GGPoker
            if (des.PokerRoom != PokerRoomEnum.GGPoker && trn.StartingStackSize != des.StartingStackSize) return false;
            
            return des.PokerLimit == trn.PokerLimit 
                && des.PokerGame == trn.PokerGame
                && des.TableSize == trn.TableSize
                && des.Flags == trn.Flags 
                && des.Speed == trn.Speed 
                && des.Type == trn.Type
                && des.BuyinCurrency == trn.Buyin.Currency
                && des.BuyinRake(trn.Number) == trn.Buyin.RakeValue
                && des.BuyinPrizePool(trn.Buyin.RakeValue) == trn.Buyin.PrizePoolValue;
        }
    }
}
