/*
 * Two enums whose Display attributes carry the names to show, plus hints for hiding and ordering
 * the version choices.
 */
namespace DaldaFen.AldaRex.DLL.CalroVel
{
    using System.ComponentModel.DataAnnotations;

    public enum PokerTrackerEnum
    {
        [Display(Name = "Holdem Manager 2")]
        HoldemManager,
        [Display(Name = "Poker Tracker 4")]
        PokerTracker
    }

    public enum PT4VersionEnum
    {
        /// <summary>
        /// AutoGenerateField false keeps None out of generated lists that honor it.
        /// </summary>
        [Display(AutoGenerateField = false)]
        None,
        [Display(Name = "PT4 version 4.14.21", Order = 1)]
        V_4_14_21,
        /// <summary>
        /// Order 0 lists 4.14.22 before 4.14.21 wherever Order is honored.
        /// </summary>
        [Display(Name = "PT4 version 4.14.22", Order = 0)]
        V_4_14_22
    }
}
