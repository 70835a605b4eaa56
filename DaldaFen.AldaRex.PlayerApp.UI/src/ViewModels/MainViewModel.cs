using System.Collections.Generic;
using System.Linq;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Banners;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.MainMenu;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    /// <summary>
    /// DataContext of the main window after sign-in: the main menu switching between the areas,
    /// the banner of the shown area, the notices and the tray icon. Create it once the main
    /// window exists (the banner follows the window state).
    /// </summary>
    public class MainViewModel
    {
        readonly Dictionary<ViewName, object> _views;

        public static MainViewModel Create() => ViewModelSource.Create(() => new MainViewModel());

        protected MainViewModel()
        {
            Messages = MessageViewModel.Create();
            Banner = BannerViewModel.Create();
            NotifyIcon = ViewModelSource.Create(() => new NotifyIconViewModel());
            _views = new Dictionary<ViewName, object>
            {
                { ViewName.Session, SessionViewModel.Create(Messages) },
                { ViewName.Verification, VerificationViewModel.Create() },
                { ViewName.Converter, RangeConverterViewModel.Create() },
                { ViewName.Settings, SettingsViewModel.Create() },
            };
            MenuItems = _views.Keys.Select(NavigationItemViewModel.Create).ToList();
            SelectedMenuItem = MenuItems.First();
        }

        public List<NavigationItemViewModel> MenuItems { get; }
        public virtual NavigationItemViewModel SelectedMenuItem { get; set; }
        public virtual object CurrentView { get; protected set; }
        public MessageViewModel Messages { get; }
        public BannerViewModel Banner { get; }
        public NotifyIconViewModel NotifyIcon { get; }

        /// <summary>
        /// Opens the area of a menu item, such as the one a notice links to.
        /// </summary>
        public void Navigate(NavigationItemViewModel item)
        {
            SelectedMenuItem = MenuItems.FirstOrDefault(x => x.View == item?.View) ?? SelectedMenuItem;
        }

        protected void OnSelectedMenuItemChanged()
        {
            if (SelectedMenuItem == null) return;
            CurrentView = _views[SelectedMenuItem.View];
            Banner.Navigate(SelectedMenuItem.View);
        }
    }
}
