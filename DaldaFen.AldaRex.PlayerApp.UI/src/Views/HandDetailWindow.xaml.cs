/*
 * Gives the hand detail window the custom DevExpress theme before building its XAML content.
 */
using DevExpress.Xpf.Core;
using System.Windows;

namespace DaldaFen.AldaRex.PlayerApp.UI.Views
{
	/// <summary>
	/// Interaction logic for HandDetailWindow.xaml
	/// </summary>
	public partial class HandDetailWindow
	{

		public HandDetailWindow()
		{
			Theme devExpressNewTheme = new DevExpress.Xpf.Core.Theme("HyperTrackerTheme", "DevExpress.Xpf.Themes.HyperTrackerTheme.v17.1", "Standard Themes");
			devExpressNewTheme.AssemblyName = "DevExpress.Xpf.Themes.HyperTrackerTheme.v17.1";
			// Set before InitializeComponent, in the same order as MainWindow, and without calling
			// RegisterTheme here.
			DevExpress.Xpf.Core.ThemeManager.SetTheme(this, devExpressNewTheme);
			InitializeComponent();
		}

	}
}
