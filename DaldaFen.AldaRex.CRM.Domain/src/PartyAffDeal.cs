/*
 * Holds one deal record: a login and name, the partner, the deal type and percent, a start date
 * and a reservation setting.
 */
using System;

namespace DaldaFen.AldaRex.CRM.Domain
{
    public class PartyAffDeal
    {
        public string Login { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime? StartDate { get; set; }

        public PartyAffPartnerEnum? Partner { get; set; }
        public PartyAffDealTypeEnum? DealType { get; set; }
        public double? DealPercent { get; set; }
        public PokerRoomReservationEnum Reservation { get; set; }

        /// <summary>
        /// Clears only the deal terms. Login, the names, Partner and Reservation keep their values.
        /// </summary>
        public void Reset()
        {
            StartDate = null;
            DealType = null;
            DealPercent = null;
        }
    }
}
