using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.DLL.Audit.PartyPoker;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    /// <summary>
    /// The verification area: hand history verification with its PokerStars and Winamax popups,
    /// the audit histories, and the PartyPoker dialogs whose Download goes to
    /// TempPartyPokerAuditHistorySender.
    /// </summary>
    public class VerificationViewModel
    {
        static HTLogger _logger = AppGlobal.Loggers.BaseLogger;
        string Tag(string funcName) => $"[{nameof(VerificationViewModel)}.{funcName}] [Thread id: {Thread.CurrentThread.ManagedThreadId}]";

        public static VerificationViewModel Create() => ViewModelSource.Create(() => new VerificationViewModel());

        protected VerificationViewModel()
        {
            HandHistory = HandHistoryViewModel.Create();
            // The same instance HandHistory subscribes to, so popup changes reach its import
            // handler.
            WinamaxVerification = HandHistory.WinamaxVerificationControlViewModel;
            AuditHistory = AuditHistoryViewModel.Create();
            WinamaxAuditHistory = WinamaxAuditHistoryViewModel.Create();
        }

        protected virtual IMessageBoxService MessageBoxService => null;
        protected virtual IDialogService DialogService => null;

        public HandHistoryViewModel HandHistory { get; }
        public WinamaxVerificationControlViewModel WinamaxVerification { get; }
        public AuditHistoryViewModel AuditHistory { get; }
        public WinamaxAuditHistoryViewModel WinamaxAuditHistory { get; }
        public virtual List<PartyPokerWebAuditHistory> PartyPokerWebAuditHistory { get; protected set; }
        public virtual bool IsBusy { get; protected set; }

        /// <summary>
        /// Downloads the PartyPoker audit of the chosen period, sends it to the CRM and recalculates
        /// the rakeback of the hand history verification.
        /// </summary>
        public void DownloadPartyPokerData()
        {
            var vm = PartyPokerDownloadDataViewModel.Create();
            // Runs on every click while the dialog is open; each click gets a new sender and
            // service.
            vm.DownloadClicked = () => RunPartyPoker(nameof(DownloadPartyPokerData), async (sender, service) =>
            {
                await sender.Download(service, vm.Username, vm.Password, vm.DateRange.BeginDate, vm.DateRange.EndDate, CancellationToken.None);
                await sender.Send();
                // Recalculation runs only after both download and send complete; a failure in
                // either skips it.
                HandHistory.Recalculate();
            });
            DialogService.ShowDialog(MessageButton.OK, "PartyPoker", vm);
        }

        public void DownloadPartyPokerAudit()
        {
            var vm = PartyPokerDownloadAuditViewModel.Create();
            vm.DownloadClicked = () => RunPartyPoker(nameof(DownloadPartyPokerAudit), async (sender, service) =>
            {
                // Authorization is synchronous and runs before the download; its failure goes to
                // RunPartyPoker's message box.
                service.Authorize(vm.Username, vm.Password);
                // Replaced only when the download succeeds; a failure keeps the previous list.
                PartyPokerWebAuditHistory = await sender.DownloadWebAuditHistory(service, vm.DateRange.BeginDate, vm.DateRange.EndDate, vm.RetrieveTournamentNumbers, CancellationToken.None);
            });
            DialogService.ShowDialog(MessageButton.OK, "PartyPoker", vm);
        }

        public void VerifyPartyPokerPreviousPool()
        {
            var vm = PartyPokerVerifyPreviousPoolViewModel.Create();
            vm.DownloadClicked = () => RunPartyPoker(nameof(VerifyPartyPokerPreviousPool), async (sender, service) =>
            {
                await sender.Download(service, vm.Username, vm.Password, vm.DateRange.BeginDate, vm.DateRange.EndDate, CancellationToken.None);
                // Unlike DownloadPartyPokerData, the hand history verification is not recalculated
                // here.
                await sender.Send();
            });
            DialogService.ShowDialog(MessageButton.OK, "PartyPoker", vm);
        }

        /// <summary>
        /// async void because click callbacks cannot await it, so all failures are logged and shown
        /// here.
        /// </summary>
        async void RunPartyPoker(string funcName, Func<TempPartyPokerAuditHistorySender, PartyPokerWebService, Task> action)
        {
            IsBusy = true;
            try
            {
                // Null when there are no screen names or none for PartyPoker; it is passed on as
                // it is.
                var screenName = PlayerProfile.Instance.ScreenNames?.FirstOrDefault(x => x.PokerRoom == PokerRoomEnum.PartyPoker);
                // The mirror URL is passed as a function, so the service gets the setting's
                // current value each time it calls it, not a copy taken now.
                await action(new TempPartyPokerAuditHistorySender(_logger, screenName), new PartyPokerWebService(() => AppSettings.Instance.PartyPokerMirrorUrl));
            }
            catch (Exception ex)
            {
                _logger.Error(ex, Tag(funcName) + " Failed.");
                MessageBoxService.ShowMessage(ex.Message, "Ouch, error!", MessageButton.OK);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
