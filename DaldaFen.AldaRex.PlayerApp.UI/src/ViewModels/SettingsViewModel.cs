using DaldaFen.AldaRex.PlayerApp.UI.Business.PokerMath;
using DaldaFen.AldaRex.PlayerApp.UI.Helpers;
using DevExpress.Mvvm.POCO;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    /// <summary>
    /// Holds the two HyperEV calculators of the signed-in player, shared by every view model.
    /// An instance is the settings area: notifications, performance and the autostart shortcut.
    /// </summary>
    public class SettingsViewModel
    {
        public static SettingsViewModel Create() => ViewModelSource.Create(() => new SettingsViewModel());

        protected SettingsViewModel()
        {
            NotificationSettings = NotificationSettingsViewModel.Create();
            PerformanceSettings = PerformanceSettingsViewModel.Create();
        }

        public NotificationSettingsViewModel NotificationSettings { get; }

        public PerformanceSettingsViewModel PerformanceSettings { get; }

        public void CreateStartupShortcut() => ShortcutHelper.CreateStartupFolderShortcut();

        public void DeleteStartupShortcut() => ShortcutHelper.DeleteStartupFolderShortcuts(System.IO.Path.GetFileName(System.Environment.ProcessPath));

        public static HyperEvCalculator DefaultCalculator { get; set; }

        public static HyperEvCalculator ContractCalculator { get; set; }

        /// <summary>
        /// Builds both calculators from the player's screen names, current pool contracts and the
        /// tournament descriptions, which the hand classification also reads. Runs after sign-in.
        /// </summary>
        public static void UpdateCalculators()
        {
            var profile = PlayerProfile.Instance;
            var screenNames = profile.ScreenNames;
            var poolContracts = profile.GetPlayerPoolContracts(0);
            var descriptions = profile.GetTournamentDescriptions();

            DefaultCalculator = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Default, screenNames, poolContracts, descriptions);
            ContractCalculator = HyperEvCalculator.CreateCalculator(HyperEvCalculatorType.Contract, screenNames, poolContracts, descriptions);
            DomainTournamentHelper.DomainTournamentDescriptions = descriptions;
        }
    }
}
