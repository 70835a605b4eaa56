/*
 * Matches stored tournament descriptions against either a tournament record or a parsed hand
 * history, and works out their buy-in split. Both FindDescription overloads filter with a private
 * predicate. They then narrow by poker room and then by reservation, and fall back to the COM
 * reservation for GGPoker. BuyinRake picks the rake step in effect for a tournament number, and
 * BuyinPrizePool subtracts a rake from the total buy-in. The predicates use both to compare
 * buy-ins.
 */
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.DLL.GGPokerok;
using HandHistories.Objects.Hand;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    public static class TournamentDescriptionExtensions
    {
        #region domain entities

        /// <summary>
        /// Picks the step with the highest FirstTournNumber not above number, and the default
        /// long.MaxValue takes the newest step. With steps at 1 and 1000, number 999 takes the step
        /// at 1. When no step is at or below number, the rake is 0.
        /// </summary>
        public static decimal BuyinRake(this TournamentDescription desc, long number = long.MaxValue)
        {
            var step = desc.MultipliersSetups.OrderByDescending(x => x.FirstTournNumber).FirstOrDefault(x => number >= x.FirstTournNumber);

            return step == null ? 0.0m : step.BuyinRake;
        }

        /// <summary>
        /// With the default number, this is the prize pool under the newest rake step.
        /// </summary>
        public static decimal BuyinPrizePool(this TournamentDescription desc, long number = long.MaxValue)
        {
            return desc.BuyinTotalValue - desc.BuyinRake(number);
        }

        public static decimal BuyinPrizePool(this TournamentDescription desc, decimal buyinRakeValue)
        {
            return desc.BuyinTotalValue - buyinRakeValue;
        }

        #endregion

        #region non - domain entities

        public static TournamentDescription FindDescription(this Tournament tourn, 
            ScreenName screnName,
            List<TournamentDescription> tournamentDescriptions)
        {
            var temp = tournamentDescriptions
                .Where(x => x.TournamentHasDescription(tourn))
                .ToList();

            if (temp.Count == 0)
                return null;

            if (temp.Count == 1)
                return temp.First();

            // The room comes from screnName when one is given, otherwise from the tournament's own
            // screen name. It is read only when more than one description matches.
            var pokerRoom = screnName == null ? tourn.ScreenName.PokerRoom : screnName.PokerRoom;

            temp = temp.Where(x => x.PokerRoom == pokerRoom).ToList();

            if (temp.Count == 0)
                return null;

            if (temp.Count == 1)
                return temp.First();

            // The reservation comes from the same source as the room.
            var roomReservation = screnName == null ? tourn.ScreenName.PokerRoomReservation : screnName.PokerRoomReservation;

            var temp_com = temp.Where(x => x.Reservation == roomReservation).ToList();
            // Exactly one match on room and reservation wins, and more than one throws.
            if (temp_com.Count == 1)
                return temp_com.First();
            else if (temp_com.Count > 1)
                throw new Exception("Found multiple tournament descriptions: hh + room + res.");
            else if (pokerRoom == PokerRoomEnum.GGPoker)
            {
                // For GGPoker with no match on the reservation, a single COM-reservation
                // description is accepted.
                temp_com = temp.Where(x => x.Reservation == PokerRoomReservationEnum.COM).ToList();
                if (temp_com.Count == 1)
                    return temp_com.First();
                else if (temp_com.Count > 1)
                    throw new Exception("Found multiple tournament descriptions: ps com res.");
            }

            // Null when several descriptions share the room but no rule singles one out.
            return null;
        }

        /// <summary>
        /// Same narrowing as the Tournament overload, but room and reservation are supplied by the
        /// caller instead of being read from a screen name. A single first-stage match is returned
        /// even if its room differs.
        /// </summary>
        public static TournamentDescription FindDescription(this HandHistory hh, PokerRoomEnum pokerRoom, PokerRoomReservationEnum roomReservation, List<TournamentDescription> tournamentDescriptions)
        {
            var temp = tournamentDescriptions
                .Where(x => x.HandHistoryHasDescription(hh))
                .ToList();

            if (temp.Count == 0)
                return null;

            if (temp.Count == 1)
                return temp.First();

            temp = temp.Where(x => x.PokerRoom == pokerRoom).ToList();

            if (temp.Count == 0)
                return null;

            if (temp.Count == 1)
                return temp.First();

            var temp_com = temp.Where(x => x.Reservation == roomReservation).ToList();
            if (temp_com.Count == 1)
                return temp_com.First();
            else if (temp_com.Count > 1)
                throw new Exception("Found multiple tournament descriptions: hh + room + res.");
            else if (pokerRoom == PokerRoomEnum.GGPoker)
            {
                temp_com = temp.Where(x => x.Reservation == PokerRoomReservationEnum.COM).ToList();
                if (temp_com.Count == 1)
                    return temp_com.First();
                else if (temp_com.Count > 1)
                    throw new Exception("Found multiple tournament descriptions: ps com res.");
            }

            return null;
        }

        #endregion

        #region

        private static bool TournamentHasDescription(this TournamentDescription des, Tournament trn)
        {
            // For GGPoker descriptions the starting stack is not compared. For every other room it
            // must match exactly.
            if (!(des.PokerRoom == PokerRoomEnum.GGPoker || trn.StartingStackSize == des.StartingStackSize))
                return false;

            // Every field must be equal, including Speed, which the hand-history check does not
            // compare. The rake step is chosen by the tournament's Number. The prize pool is
            // recomputed from the tournament's own rake, so a total of 10 with a rake of 1 needs a
            // prize pool of 9.
            return des.PokerLimit.Equals(trn.PokerLimit)
                && des.PokerGame.Equals(trn.PokerGame)
                && des.TableSize.Equals(trn.TableSize)
                && des.Flags.Equals(trn.Flags)
                && des.Speed.Equals(trn.Speed)
                && des.Type.Equals(trn.Type)
                && des.BuyinCurrency.Equals(trn.Buyin.Currency)
                && des.BuyinRake(trn.Number).Equals(trn.Buyin.RakeValue)
                && des.BuyinPrizePool(trn.Buyin.RakeValue).Equals(trn.Buyin.PrizePoolValue);
        }

        private static bool HandHistoryHasDescription(this TournamentDescription des, HandHistory hh)
        {
            if (hh.GameDescription?.Buyin == null)
                return false;

            // Same stack rule as the tournament check, but keyed on the hand's site rather than
            // the description's room. Otherwise, the summed stacks divided by max seats must equal
            // the description's starting stack.
            if (!(hh.GameDescription.Site == HandHistories.Objects.GameDescription.SiteName.GGPoker || (hh.Players.Sum(y => y.StartingStack) / hh.GameDescription.SeatType.MaxPlayers).Equals(des.StartingStackSize)))
                return false;

            if (des.PokerLimit == hh.GameDescription.GameType.ToDomainLimit() && des.PokerGame == hh.GameDescription.GameType.ToDomainGame())
                if (des.TableSize == hh.GameDescription.SeatType.MaxPlayers)
                    if (des.Flags == (hh.GameDescription.SeatType.MaxPlayers == 3 ? TournamentFlagEnum.SpinAndGo : TournamentFlagEnum.HeadsUp))
                        if (des.Type == hh.GameDescription.PokerFormat.ToDomain())
                            if (des.BuyinCurrency == hh.GameDescription.Buyin.Currency.ToDomain())
                                if (des.BuyinRake(hh.TournamentId.Value).Equals(hh.GameDescription.Buyin.Rake))
                                    if (des.BuyinPrizePool(hh.GameDescription.Buyin.Rake).Equals(hh.GameDescription.Buyin.PrizePoolValue))
                                        return true;

            return false;
        }

        #endregion
    }
}
