/*
 * Applies the same custom DevExpress theme as the main window to this chart window, then builds
 * its XAML content.
 */
using System.Windows;
using DevExpress.Xpf.Core;

namespace DaldaFen.AldaRex.PlayerApp.UI.Views
{
	/// <summary>
	/// Interaction logic for ChipEvChartWindow.xaml
	/// </summary>
	public partial class ChipEvChartWindow
	{

		public ChipEvChartWindow()
		{
			Theme devExpressNewTheme = new DevExpress.Xpf.Core.Theme("HyperTrackerTheme", "DevExpress.Xpf.Themes.HyperTrackerTheme.v17.1", "Standard Themes");
			devExpressNewTheme.AssemblyName = "DevExpress.Xpf.Themes.HyperTrackerTheme.v17.1";
			// Only sets the theme and does not register it, unlike the MainWindow constructor.
			DevExpress.Xpf.Core.ThemeManager.SetTheme(this, devExpressNewTheme);
			InitializeComponent();
		}

	}
}
