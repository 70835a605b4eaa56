using DevExpress.Mvvm.POCO;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.MainMenu
{
    /// <summary>
    /// An entry of the main menu; a notice links to it to open that view.
    /// </summary>
    public class NavigationItemViewModel
    {
        public static NavigationItemViewModel Create(ViewName view) => ViewModelSource.Create(() => new NavigationItemViewModel(view));

        protected NavigationItemViewModel(ViewName view)
        {
            View = view;
        }

        public virtual ViewName View { get; protected set; }
    }
}
