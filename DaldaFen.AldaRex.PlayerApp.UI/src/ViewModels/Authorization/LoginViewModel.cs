/*
 * Backs the login view. It restores remembered credentials, runs the profile login on a worker
 * thread, and then notifies the caller. On success it awaits SuccessLogin and then saves the
 * credentials and the logged-in flag. On failure it logs the error, shows a message and raises
 * LoginFailed. The Connecting flag blocks overlapping attempts and is always cleared at the end.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Authorization
{
    public class LoginViewModel
    {
        static HTLogger _logger = AppGlobal.Loggers.BaseLogger;
        string Tag(string funcName) => $"[{nameof(LoginViewModel)}.{funcName}] [Thread id: {Thread.CurrentThread.ManagedThreadId}]";
        public Func<Task> SuccessLogin;

        public event Action LoginFailed;

        /// <summary>
        /// The constructor is protected, so instances come from here. ViewModelSource builds a
        /// DevExpress POCO proxy whose virtual properties raise change notifications.
        /// </summary>
        public static LoginViewModel Create()
            => ViewModelSource.Create(() => new LoginViewModel());

        protected LoginViewModel()
        {
            LoadFromSettings();
        }

        public virtual string UserName { get; set; }
        public virtual string Password { get; set; }
        public virtual bool RememberMe { get; set; }
        public virtual bool Connecting { get; set; }
        public virtual string Message { get; set; }

        protected virtual IMessageBoxService MessageBoxService { get { return null; } }
        protected virtual IDispatcherService DispatcherService { get { return null; } }

        /// <summary>
        /// Reloads from settings, replacing any unsaved values typed into the fields.
        /// </summary>
        public void OnLoaded() { LoadFromSettings(); }

        /// <summary>
        /// Pressing Return submits the current fields. Login catches its own exceptions, so this
        /// async void handler doesn't surface them.
        /// </summary>
        public async void KeyDown(object obj)
        {
            if (obj is KeyEventArgs e && e.Key == Key.Return)
                await Login(UserName, Password);
        }

        public void OpenWebUrl(string url)
        {
            // UseShellExecute makes the system's default handler for the URL open it.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
        }

        public async Task Login(string username, string password)
        {
            UserName = username;
            Password = password;
            await Login();
        }

        public async Task Login()
        {
            // Guards against re-entry: while one attempt is in progress, further calls, such as a
            // repeated Enter key, return at once.
            if (Connecting) return;
            try
            {
                Message = null;
                Connecting = true;

                // The login call is blocking, so it runs on the thread pool to keep the UI
                // responsive.
                await Task.Run(() => PlayerProfile.Instance.Login(UserName, Password));

                // Awaited before saving, so if the callback throws, the catch path runs and the
                // settings are not written.
                if (SuccessLogin != null) await SuccessLogin();
                SaveToSettings(true);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"{Tag(nameof(Login))} Failed to player profile login.");
                Message = $"Ouch, error! {ex.Message}";
                LoginFailed?.Invoke();
            }
            finally
            {
                Connecting = false;
            }
        }

        void LoadFromSettings()
        {
            // When no choice has been stored yet, remembering defaults to on.
            RememberMe = AppSettings.Instance.RememberMe ?? true;
            UserName = RememberMe ? AppSettings.Instance.Username : null;
            Password = RememberMe ? AppSettings.Instance.Password : null;
        }

        /// <summary>
        /// With RememberMe off, the stored username and password are overwritten with null, so
        /// earlier saved credentials are removed.
        /// </summary>
        void SaveToSettings(bool loggedIn)
        {
            AppSettings.Instance.RememberMe = RememberMe;
            AppSettings.Instance.Username = RememberMe ? this.UserName : null;
            AppSettings.Instance.Password = RememberMe ? this.Password : null;
            AppSettings.Instance.IsLogin = loggedIn;
            AppSettings.Save();
        }
    }
}
