/*
 * Exposes the current local and converted times as bindable properties, and prompts listeners to
 * reread ETNow every 100 ms.
 */
using System;
using System.ComponentModel;
using System.Timers;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Extensions;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    public class Ticker : INotifyPropertyChanged
    {
        #region CTOR

        public Ticker()
        {
            // Interval is in milliseconds, so ETNow refreshes about ten times a second.
            var timer = new Timer() {Interval = 100};
            timer.Elapsed += timer_Elapsed;
            timer.Start();
        }

        #endregion
        #region PROPERTIES

        public DateTime Now
        {
            // The timer never raises a change for Now, so bindings are not told when it moves.
            get { return DateTime.Now; }
        }

        public DateTime ETNow
        {
            get { return Extensions.UtcToEasternTime(DateTime.UtcNow); }
        }

        #endregion
        #region PRIVATE MEMBERS

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Nothing is stored; listeners reread ETNow, which is recomputed from DateTime.UtcNow.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ETNow"));
        }

        #endregion
        #region INotifyPropertyChanged IMPLEMENTATION
        
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
