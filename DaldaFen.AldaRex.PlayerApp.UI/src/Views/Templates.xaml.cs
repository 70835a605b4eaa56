using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Authorization;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Banners;

namespace DaldaFen.AldaRex.PlayerApp.UI.Views
{
	/// <summary>
	/// The views of the view models; here only what a binding cannot do: the password box, the
	/// events the sign-in and the banner take, and the two windows no view model opens.
	/// </summary>
	public partial class Templates
	{
		public Templates()
		{
			InitializeComponent();
		}

		static T ViewModel<T>(object sender) => (T)((FrameworkElement)sender).DataContext;

		void Login_KeyDown(object sender, KeyEventArgs e) => ViewModel<LoginViewModel>(sender).KeyDown(e);

		async void Login_Click(object sender, RoutedEventArgs e) => await ViewModel<LoginViewModel>(sender).Login();

		void Password_Loaded(object sender, RoutedEventArgs e) => ((PasswordBox)sender).Password = ViewModel<LoginViewModel>(sender).Password ?? string.Empty;

		void Password_Changed(object sender, RoutedEventArgs e) => ViewModel<LoginViewModel>(sender).Password = ((PasswordBox)sender).Password;

		void Main_SizeChanged(object sender, SizeChangedEventArgs e) => ViewModel<MainViewModel>(sender).Banner.SizeChanged(e);

		void Banner_MouseEnter(object sender, MouseEventArgs e) => ViewModel<BannerViewModel>(sender).BannerMouseEnter();

		void Banner_MouseLeave(object sender, MouseEventArgs e) => ViewModel<BannerViewModel>(sender).BannerMouseLeave();

		void TournamentDetail_Click(object sender, RoutedEventArgs e)
		{
			if (((FrameworkElement)sender).Tag is TournamentDetailViewModel tournament)
				new TournamentDetailWindow { DataContext = tournament, Owner = Window.GetWindow((DependencyObject)sender) }.Show();
		}

		/// <summary>
		/// Chip EV and chips won summed over the tournaments in the order played.
		/// </summary>
		void ChipEvChart_Click(object sender, RoutedEventArgs e)
		{
			if (!(((FrameworkElement)sender).Tag is IEnumerable<TournamentBase> tournaments))
				return;
			double chipEv = 0, chipNetWon = 0;
			var points = tournaments.OrderBy(x => x.FirstHandDateTime).Select((x, i) => new TournamentChartPoint(x)
			{
				ArgMember = i + 1,
				ValueMember = chipEv += (double)(x.Summary.ChipEvWon ?? 0),
				RealValue = chipNetWon += (double)(x.Summary.ChipNetWon ?? 0),
			}).ToList();
			new ChipEvChartWindow { DataContext = points, Owner = Window.GetWindow((DependencyObject)sender) }.Show();
		}
	}
}
