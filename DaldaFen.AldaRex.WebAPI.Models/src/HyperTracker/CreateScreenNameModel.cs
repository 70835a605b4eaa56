/*
 * Describes a screen name for a CRM user: the poker room, its reservation, the name itself and
 * whether it is active, each marked required.
 */
using DaldaFen.AldaRex.CRM.Domain;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.WebAPI.Models.HyperTracker
{
    public class CreateScreenNameModel
    {
        [Required]
        public int UserCrmID { get; set; }

        [Required]
        public PokerRoomEnum PokerRoom { get; set; }

        [Required]
        public PokerRoomReservationEnum Reservation { get; set; }

        [Required]
        public string ScreenName { get; set; }

        [Required]
        public bool IsActive { get; set; }
    }
}
