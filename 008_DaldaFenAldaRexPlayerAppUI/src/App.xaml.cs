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

		private async Task OnSuccessLogin()
		{
			await Task.Run(() => SettingsViewModel.UpdateCalculators());
			MainWindow.DataContext = MainViewModel.Create();
		}
	}
}
