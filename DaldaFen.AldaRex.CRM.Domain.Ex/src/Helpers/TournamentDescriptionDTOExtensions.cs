/*
 * Matches tournament description DTOs against a parsed hand history and works out their buy-in
 * split. BuyinRake picks the rake step in effect for a tournament number, and the BuyinPrizePool
 * overloads subtract a rake from the total buy-in. FindDescription keeps the descriptions that
 * HandHistoryHasDescription accepts, then narrows them first by room and then by reservation.
 */
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.DLL.GGPokerok;
using HandHistories.Objects.Hand;
using HandHistories.Objects.Players;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DaldaFen.AldaRex.CRM.Domain.Ex.Helpers
{
    public static class TournamentDescriptionDTOExtensions
    {
        #region domain entities

        /// <summary>
        /// Returns the rake of the step with the highest FirstTournNumber not above number. With
        /// steps at 1 (rake 0.07) and 1000 (rake 0.05), number 1500 gives 0.05 and number 500 gives
        /// 0.07. Number 0 matches no step and gives 0.
        /// </summary>
        public static decimal BuyinRake(this TournamentDescriptionDTO desc, long number)
        {
            var step = desc.MultipliersSetups.OrderByDescending(x => x.FirstTournNumber).FirstOrDefault(x => number >= x.FirstTournNumber);

            return step == null ? 0.0m : step.BuyinRake;
        }

        /// <summary>
        /// Total 10 with a step rake of 0.7 gives a prize pool of 9.3.
        /// </summary>
        public static decimal BuyinPrizePool(this TournamentDescriptionDTO desc, long number)
        {
            return desc.BuyinTotalValue - desc.BuyinRake(number);
        }

        public static decimal BuyinPrizePool(this TournamentDescriptionDTO desc, decimal buyinRakeValue)
        {
            return desc.BuyinTotalValue - buyinRakeValue;
        }

        #endregion

        #region non - domain entities

        /// <summary>
        /// A single match is returned at once, before room or reservation is checked, so it may
        /// belong to another room.
        /// </summary>
        public static TournamentDescriptionDTO FindDescription(this HandHistory hh, PokerRoomEnum pokerRoom, PokerRoomReservationEnum roomReservation, List<TournamentDescriptionDTO> tournamentDescriptions)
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

            // Exactly one match on room and reservation wins, and more than one throws rather than
            // picking one at random.
            var temp_com = temp.Where(x => x.Reservation == roomReservation).ToList();
            if (temp_com.Count == 1)
                return temp_com.First();
            else if (temp_com.Count > 1)
                throw new Exception("Found multiple tournament descriptions: hh + room + res.");
            else if (pokerRoom == PokerRoomEnum.GGPoker)
            {
                // For GGPoker with no match on the given reservation, a single COM-reservation
                // description is taken instead.
                temp_com = temp.Where(x => x.Reservation == PokerRoomReservationEnum.COM).ToList();
                if (temp_com.Count == 1)
                    return temp_com.First();
                else if (temp_com.Count > 1)
                    throw new Exception("Found multiple tournament descriptions: ps com res.");
            }

            // Reached when several descriptions share the room but neither rule picks out exactly
            // one.
            return null;
        }

        #endregion

        #region

        private static bool HandHistoryHasDescription(this TournamentDescriptionDTO des, HandHistory hh)
        {
            // Hands without a buy-in can't be compared on rake or prize pool, so they never match.
            if (hh.GameDescription?.Buyin == null)
                return false;

            // Starting stack is estimated as the sum of player stacks divided by max seats. Six
            // players holding 1500 each on a 6-max table gives 1500. GGPoker hands skip this
            // check: GGPoker descriptions hold stack 0 and take the tournament's own.
            if (!(hh.GameDescription.Site == HandHistories.Objects.GameDescription.SiteName.GGPoker || (hh.Players.Sum(y => y.StartingStack) / hh.GameDescription.SeatType.MaxPlayers).Equals(des.StartingStackSize)))
                return false;

            // The flag comes from the seat count: a 3-max hand needs SpinAndGo and any other size
            // needs HeadsUp. The rake step is chosen by the hand's tournament id, which must have
            // a value.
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
