/*
 * Three hand-state filter choices, valued 0 to 2, each with a Display label.
 */
using System.ComponentModel.DataAnnotations;

namespace DaldaFen.AldaRex.PlayerApp.UI.Business
{
    public enum HandStateFilterEnum
    {
        [Display(Name = "All")]
        All = 0,
        [Display(Name = "Covered")]
        Covered = 1,
        [Display(Name = "Not Covered")]
        NotCovered = 2
    }
}
