/*
 * Collects credentials and a reporting period, fetches the player's cash-game audit history
 * through an API client, and exposes the records and any failure for binding. GetAuditHistoryAsync
 * raises IsBusy, authorizes the client with the credential properties, awaits the records for the
 * period and stores them in AuditHistory. A failure goes to Errors instead, and IsBusy is lowered
 * on either path.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using DevExpress.Mvvm.DataAnnotations;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.DLL.Audit;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    /// <summary>
    /// ViewModelSource builds a runtime subclass whose virtual properties raise change
    /// notifications, which is why the constructor is protected and instances come from Create.
    /// </summary>
    [POCOViewModel]
    public class WinamaxAuditHistoryViewModel
    {
        /// <summary>
        /// Both are made anew on each fetch, and the token goes with the request.
        /// </summary>
        CancellationToken _token;
        CancellationTokenSource _tokenSource;

        public virtual bool IsBusy { get; set; }
        public virtual string BusyTitle { get; set; }

        public virtual string Email { get; set; }
        public virtual string Password { get; set; }
        public virtual DateTime BirthDate { get; set; }
        public virtual int Pincode { get; set; }
        public virtual DateTime PeriodBeginDate { get; set; }
        public virtual DateTime PeriodEndDate { get; set; }

        public virtual List<AuditRecordMap> AuditHistory { get; set; }
        public virtual List<AggregateException> Errors { get; set; }

        /// <summary>
        /// Starting values for the form; the period begins and ends on the same day.
        /// </summary>
        protected WinamaxAuditHistoryViewModel()
        {
            BusyTitle = "Retrieving data...";
            PeriodBeginDate = new DateTime(2017, 09, 01);
            PeriodEndDate = new DateTime(2017, 09, 01);
            BirthDate = new DateTime(1990, 11, 09);

            Email = "player@mail.example";
            Password = "<password>";
            Pincode = 0;
        }
        public static WinamaxAuditHistoryViewModel Create() { return ViewModelSource.Create(() => new WinamaxAuditHistoryViewModel()); }

        /// <summary>
        /// Async void, so nothing awaits it; every exception is caught and recorded in Errors,
        /// wrapped in an AggregateException when it is not one already.
        /// </summary>
        public async void GetAuditHistoryAsync()
        {
            IsBusy = true;
            _tokenSource = new CancellationTokenSource();
            _token = _tokenSource.Token;

            try
            {
                // A new list is made on each run, so only this run's failure is kept.
                Errors = new List<AggregateException>();

                var client = new WinamaxApiClient(AppSettings.Instance.WinamaxApiUrl);
                client.Authorize(Email, Password, BirthDate, Pincode);

                AuditHistory = await client.GetAuditHisotryAsync(PeriodBeginDate, PeriodEndDate, GameType.Cash, _token);

                // Reached only on success; the catch below resets IsBusy on failure.
                IsBusy = false;
            }
            catch (Exception e)
            {
                Errors.Add(e as AggregateException ?? new AggregateException(e));
                IsBusy = false;
            }
        }
    }
}
