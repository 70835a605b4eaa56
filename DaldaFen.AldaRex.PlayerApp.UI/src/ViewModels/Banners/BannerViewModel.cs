/*
 * Shows an advertising banner that depends on the current view. It keeps one rotator per view and
 * runs two background loops from construction onward. The download loop polls the ad state every
 * ten minutes and refills the rotators only when the count or timestamp changes. The rotation loop
 * picks the next banner every five minutes. Navigate cuts the rotation wait short so the new
 * view's banners appear at once. The shared `_onPause` flag, set by mouse hover and by minimizing
 * the main window, halts both downloading and rotating.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.PlayerApp.UI.Business.Helpers;
using DaldaFen.AldaRex.WebAPI.Models.Banners;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Banners
{
    public class BannerViewModel
    {
        static HTLogger _logger = AppGlobal.Loggers.BaseLogger;

        /// <summary>
        /// Holds one rotator for each view that can show banners; both loops read it, so it is
        /// filled before they start.
        /// </summary>
        Dictionary<ViewName, BannerRotator> _banners;
        /// <summary>
        /// Lets Navigate cancel the pending rotation delay. The source is replaced after each
        /// cancellation because a cancelled source stays cancelled.
        /// </summary>
        CancellationTokenSource _rotateTokenSource;
        ViewName _currentView;
        /// <summary>
        /// The last ad state applied, compared with each new poll to skip refetching unchanged
        /// banners.
        /// </summary>
        AdvStateModel _advState;
        string Tag(string funcName) => $"[{nameof(BannerViewModel)}.{funcName}] [Thread id: {Thread.CurrentThread.ManagedThreadId}]";

        public static BannerViewModel Create()
            => ViewModelSource.Create(() => new BannerViewModel());

        TimeSpan _rotateDely = TimeSpan.FromMinutes(5);
        TimeSpan _downloadDely = TimeSpan.FromMinutes(10);
        TimeSpan _rotateErrorDely = TimeSpan.FromMinutes(10);
        TimeSpan _downloadFailDely = TimeSpan.FromMinutes(10);

        protected BannerViewModel()
        {
            InitBannersDictionary();
            // Reads Application.Current.MainWindow at construction, so the main window must
            // already exist.
            SubscribeToMainWindowStateEvent();

            // run download banner task
            Task.Factory.StartNew(() => DownloadBanners(), TaskCreationOptions.LongRunning);
            // run rotation banner task
            Task.Factory.StartNew(() => RotateBanners(), TaskCreationOptions.LongRunning);
        }

        public virtual Visibility Visibility { get; set; }

        bool _onPause;

        /// <summary>
        /// Size.Empty has negative infinite dimensions, so the banner stays collapsed until the
        /// first SizeChanged.
        /// </summary>
        Size _parentSize = Size.Empty;

        /// <summary>
        /// The POCO proxy calls UpdateVisibility whenever Banner is replaced.
        /// </summary>
        [BindableProperty(OnPropertyChangedMethodName = nameof(UpdateVisibility))]
        public virtual AdvBannerModel Banner { get; set; }

        public void SizeChanged(SizeChangedEventArgs obj)
        {
            _parentSize = obj.NewSize;
            UpdateVisibility();
        }

        public void BannerClick()
        {
            // Only absolute http or https URLs are opened.
            if (Banner != null && IsValidURL(Banner.Url)) System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(Banner.Url) { UseShellExecute = true });
        }

        public void BannerMouseEnter()
        {
            _onPause = true;
        }

        public void BannerMouseLeave()
        {
            _onPause = false;
        }

        public void Navigate(ViewName viewName)
        {
            _currentView = viewName;
            _rotateTokenSource?.Cancel();
        }

        protected void UpdateVisibility()
        {
            // The banner shows only with an image and room for it: for example, 601 wide by 600
            // high is visible, while 600 wide or 599 high is collapsed.
            Visibility = Banner?.Image == null || _parentSize.Height < 600 || _parentSize.Width <= 600
                ? Visibility.Collapsed : Visibility.Visible;
        }

        async Task RotateBanners()
        {
            _rotateTokenSource?.Cancel();
            _rotateTokenSource = new CancellationTokenSource();
            while (true)
            {
                try
                {
                    try
                    {
                        await Task.Delay(_rotateDely, _rotateTokenSource.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // After a cancellation the loop does not wait again; it goes straight on
                        // to pick a banner for the new view.
                        _rotateTokenSource = new CancellationTokenSource();
                    }

                    // A view without a rotator, or a paused state, keeps the current banner
                    // unchanged.
                    if (_banners.ContainsKey(_currentView) && !_onPause)
                        Banner = _banners[_currentView].Next();
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, $"{Tag(nameof(RotateBanners))} Filed to rotate banners.");
                    // Backs off for ten minutes after an unexpected failure before rotating again.
                    await Task.Delay(_rotateErrorDely);
                }
            }
        }

        async Task DownloadBanners()
        {
            while (true)
            {
                try
                {
                    // check minimized mode and login
                    if (!_onPause && PlayerProfile.Instance.UserCrmID != null && AppSettings.Instance.IsLogin)
                    {
                        // get banner state
                        var state = PlayerProfile.Instance.GetAdvState();
                        if (state == null)
                        {
                            await Task.Delay(_downloadDely);
                            continue;
                        }

                        // check is new banner state
                        if (_advState != null && _advState.Count == state.Count && _advState.TimeStamp == state.TimeStamp)
                        {
                            await Task.Delay(_downloadDely);
                            continue;
                        }

                        // get banners
                        var banners = PlayerProfile.Instance.GetAdvBanners(adPlace: BannerPlace.HT_Session);
                        // A null result leaves that view's rotator with its previous banners.
                        if (banners != null) _banners[ViewName.Session].SetBanners(banners);

                        var banners2 = PlayerProfile.Instance.GetAdvBanners(adPlace: BannerPlace.HT_Verification);
                        if (banners2 != null) _banners[ViewName.Verification].SetBanners(banners2);

                        var banners3 = PlayerProfile.Instance.GetAdvBanners(adPlace: BannerPlace.HT_Converter);
                        if (banners3 != null) _banners[ViewName.Converter].SetBanners(banners3);

                        var banners4 = PlayerProfile.Instance.GetAdvBanners(adPlace: BannerPlace.HT_Settings);
                        if (banners4 != null) _banners[ViewName.Settings].SetBanners(banners4);

                        // The state is recorded only after all four fetches succeed, so a failure
                        // midway makes the next cycle fetch again.
                        _advState = state;
                    }

                    // wait for next Download
                    await Task.Delay(_downloadDely);
                }
                catch (Exception ex)
                {
                    // API errors are logged as warnings and other failures as errors; both wait
                    // ten minutes before retrying.
                    if (ApiError.IsApiError(ex))
                        _logger.Warning(ex, $"{Tag(nameof(RotateBanners))} Failed to download banners.");
                    else
                        _logger.Error(ex, $"{Tag(nameof(RotateBanners))} Failed to download banners.");
                    await Task.Delay(_downloadFailDely);
                }
            }
        }

        void SubscribeToMainWindowStateEvent()
        {
            Application.Current.MainWindow.StateChanged += (s, e) =>
            {
                var mainWindow = (Window)s;
                // Pauses when the window is minimized and resumes on any other state.
                _onPause = mainWindow.WindowState == WindowState.Minimized;
            };
        }

        void InitBannersDictionary()
        {
            _banners = new Dictionary<ViewName, BannerRotator>();
            // A rotator is added for None as well, so that key is present in the dictionary.
            _banners.Add(ViewName.None, new BannerRotator());
            _banners.Add(ViewName.Session, new BannerRotator());
            _banners.Add(ViewName.Verification, new BannerRotator());
            _banners.Add(ViewName.Converter, new BannerRotator());
            _banners.Add(ViewName.Settings, new BannerRotator());
        }

        /// <summary>
        /// Requires an absolute URI with an http or https scheme; blank text or a relative path
        /// fails.
        /// </summary>
        bool IsValidURL(string url)
        {
            if (string.IsNullOrWhiteSpace(url)) return false;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) return false;
            return uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps;
        }

    }
}
