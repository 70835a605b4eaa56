/*
 * Carries a new reservation value for the screen name identified by ScreenNameID, with both fields
 * marked required for validation.
 */
using DaldaFen.AldaRex.CRM.Domain;
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.WebAPI.Models.HyperTracker
{
    public class ChangeScreenNameReservationModel
    {
        [Required]
        public int ScreenNameID { get; set; }

        [Required]
        public PokerRoomReservationEnum Reservation { get; set; }
    }
}
