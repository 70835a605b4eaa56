/*
 * Four message kinds: None at 0, and three others that carry Display label texts.
 */
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common
{
    public enum MessageTypeEnum
    {
        None,
        [Display(Name = "No data for some period in the request")]
        NoData,
        [Display(Name = "Tracking settings")]
        TrackingSettings,
        [Display(Name = "Can't track")]
        CantTrack
    }
}
