/*
 * Three room tracking states; NotTrack and TrackError share the same "Not Tracked" label.
 */
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.PokerRoomSettings
{
    public enum RoomSettingsState
    {
        [Display(Name = "Not Tracked")]
        NotTrack,
        [Display(Name = "Tracked")]
        Track,
        [Display(Name = "Not Tracked")]
        TrackError
    }
}
