/*
 * Three tournament-state filter choices, valued 0 to 2, each with a Display label.
 */
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    public enum TournamentStateFilterEnum
    {
        [Display(Name = "All")]
        All = 0,
        [Display(Name = "Complete")]
        Complete = 1,
        [Display(Name = "Not Complete")]
        NotNotComplete = 2
    }
}
