/*
 * Sets up and runs the main window. The constructor exits at once if another process with the same
 * name exists. Otherwise it registers a custom DevExpress theme, applies it and builds the XAML,
 * timing each step. Closing is always cancelled: when logged in, the window is only minimized and
 * hidden. When not logged in, its position and size are saved to settings and the app shuts down.
 * MainWindow_Loaded reads those saved bounds back.
 */
using DaldaFen.AldaRex.PlayerApp.UI.Business.Helpers;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using DevExpress.Xpf.Core;

namespace DaldaFen.AldaRex.PlayerApp.UI
{
	/// <summary>
	/// Логика взаимодействия для MainWindow.xaml
	/// </summary>
	public partial class MainWindow
	{
		public MainWindow()
		{
			var stopwatch = StopwatchLogger.StartNew("MainWindow.Constructor", AppGlobal.Loggers.DebugLogger);
			string thisprocessname = Process.GetCurrentProcess().ProcessName;

			// The list includes this process, so a count of 2 or more means another copy is
			// already running.
			if (Process.GetProcesses().Count(p => p.ProcessName == thisprocessname) > 1)
			{
				MessageBox.Show("HyperTracker is already running and currently is hidden to the system tray. Please go to the system tray and try restore it.",
					"HyperTracker is already running!", MessageBoxButton.OK);

				// Leaves before any theme or component setup, with exit code 0.
				Environment.Exit(0);
			}
			stopwatch.Log("Checked for multiple instances");

			Theme devExpressNewTheme = new DevExpress.Xpf.Core.Theme("HyperTrackerTheme",
				"DevExpress.Xpf.Themes.HyperTrackerTheme.v17.1", "Standard Themes");
			devExpressNewTheme.AssemblyName = "DevExpress.Xpf.Themes.HyperTrackerTheme.v17.1";
			Theme.RegisterTheme(devExpressNewTheme);
			stopwatch.Log("Theme.RegisterTheme executed");
			// Applied before InitializeComponent, so the controls built from XAML start under this
			// theme.
			DevExpress.Xpf.Core.ThemeManager.SetTheme(this, devExpressNewTheme);
			stopwatch.Log("ThemeManager.SetTheme executed");

			InitializeComponent();

			stopwatch.Log("InitializeComponent executed");
			stopwatch.Stop();
		}

		private void MainWindow_Closing(object sender, CancelEventArgs e)
		{
			// Because of this cancel, closing never destroys the window itself; only
			// ShutdownApplication ends the program.
			e.Cancel = true;

			if (AppSettings.Instance.IsLogin)
			{
				this.WindowState = WindowState.Minimized;
				this.Hide();
			}
			else
			{
				// Bounds are stored only on this branch and are read back by MainWindow_Loaded on
				// the next start.
				AppSettings.Instance.LocationX = this.Left;
				AppSettings.Instance.LocationY = this.Top;
				AppSettings.Instance.WindowWidth = this.Width;
				AppSettings.Instance.WindowHeight = this.Height;

				AppSettings.Save();

				AppGlobal.ShutdownApplication();
			}
		}

		private void MainWindow_Loaded(object sender, RoutedEventArgs e)
		{
			this.Left = AppSettings.Instance.LocationX.Value;
			this.Top = AppSettings.Instance.LocationY.Value;
			this.Width = AppSettings.Instance.WindowWidth.Value;
			this.Height = AppSettings.Instance.WindowHeight.Value;
		}

		private void Exit_Click(object sender, RoutedEventArgs e)
		{
			AppGlobal.ShutdownApplication();
		}
	}
}
