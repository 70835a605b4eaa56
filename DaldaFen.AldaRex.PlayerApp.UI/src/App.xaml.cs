using System.Threading.Tasks;
using System.Windows;
using DevExpress.Mvvm;
using DevExpress.Mvvm.UI;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Authorization;
using DaldaFen.AldaRex.PlayerApp.UI.Views;

namespace DaldaFen.AldaRex.PlayerApp.UI
{
	/// <summary>
	/// Opens the main window on the sign-in; after sign-in loads the calculators and starts the
	/// main menu with its areas and the banners. The window hides to the tray while signed in, so the
	/// application ends only through AppGlobal.ShutdownApplication.
	/// </summary>
	public partial class App
	{
		private void Application_Startup(object sender, StartupEventArgs e)
		{
			ServiceContainer.Default.RegisterService(new MessageBoxService());
			ServiceContainer.Default.RegisterService(new DispatcherService());
			ServiceContainer.Default.RegisterService(new OpenFileDialogService());
			ServiceContainer.Default.RegisterService(new SaveFileDialogService());
			ServiceContainer.Default.RegisterService(new DialogService());
			ClientVersion.Version = typeof(App).Assembly.GetName().Version.ToString();

			AppSettings settings = AppSettings.Instance;

			MainWindow = new MainWindow();
			LoginViewModel login = LoginViewModel.Create();
			login.SuccessLogin = OnSuccessLogin;
			MainWindow.DataContext = login;
			MainWindow.Show();
		}

		/// <summary>
		/// The action log gets the startup now and the shutdown when AppGlobal shuts the application
		/// down; a failed shutdown entry is only logged, so the shutdown goes on.
		/// </summary>
		private async Task OnSuccessLogin()
		{
			await Task.Run(() =>
			{
				SettingsViewModel.UpdateCalculators();
				PlayerProfile.Instance.SendActionLog(PlayerProfile.Instance.OnApplicationStartup(ClientVersion.Version));
			});
			AppGlobal.AppShutdown += (s, e) =>
			{
				try
				{
					PlayerProfile.Instance.SendActionLog(PlayerProfile.Instance.OnApplicationShutdown());
				}
				catch (System.Exception ex)
				{
					AppGlobal.Loggers.BaseLogger.Error(ex, "[App.AppShutdown] Failed to send the shutdown log.");
				}
			};
			MainWindow.DataContext = MainViewModel.Create();
		}
	}
}
