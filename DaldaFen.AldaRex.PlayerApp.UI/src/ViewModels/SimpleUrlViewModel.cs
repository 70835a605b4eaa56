using DevExpress.Mvvm.POCO;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    /// <summary>
    /// Dialog content asking for a link and, when IsPassword is set, its password.
    /// </summary>
    public class SimpleUrlViewModel
    {
        public static SimpleUrlViewModel Create() => ViewModelSource.Create(() => new SimpleUrlViewModel());

        protected SimpleUrlViewModel()
        {
        }

        public virtual string Url { get; set; }

        public virtual string Password { get; set; }

        public virtual bool IsPassword { get; set; }
    }
}
