/*
 * Adds a RetrieveTournamentNumbers flag to the PartyPoker download dialog. The texts and the date
 * range wiring all come from PartyPokerDownloadDataViewModel.
 */
using DevExpress.Mvvm.POCO;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    public class PartyPokerDownloadAuditViewModel : PartyPokerDownloadDataViewModel
    {
        public virtual bool RetrieveTournamentNumbers { get; set; }

        protected PartyPokerDownloadAuditViewModel()
        {
        }

        /// <summary>
        /// The new modifier hides the base Create, so the proxy built here is of this derived type.
        /// </summary>
        public static new PartyPokerDownloadAuditViewModel Create()
        {
            return ViewModelSource.Create(() => new PartyPokerDownloadAuditViewModel());
        }
    }
}
