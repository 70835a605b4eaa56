using DaldaFen.AldaRex.PlayerApp.UI.Business;
using HandHistories.Objects.GameDescription;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    public static class TournamentExtension
    {
        /// <summary>
        /// PartyPoker shares its rake with the player, so the rake of its tournaments is not
        /// known to be paid in full.
        /// </summary>
        public static bool IsPartyPokerRakeShareTourn(this TournamentBase tourn)
        {
            return tourn.PokerRoom == SiteName.PartyPoker && tourn.Buyin != null && tourn.Buyin.Rake > 0;
        }
    }
}
