/*
 * Loads the player's tournaments for a date range on a background thread, keeps the raw records,
 * and exposes them as domain tournaments plus session messages. UpdatePeriod drives the flow. It
 * resets the three lists, downloads the records, and appends notices about tournaments with
 * missing summary values. It then converts the raw records into Tournaments. The lists are null
 * until InitData or UpdatePeriod runs.
 */
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.CRM.Domain.Ex.DTOs;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.Business.AutoMap;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels.Common
{
    public class HistoryTournamentsSource : ITournamentsSource
    {
        List<TournamentDTO> _tournaments;

        public virtual List<Message> Messages { get; set; }
        public virtual List<TournamentBase> Tournaments { get; protected set; }
        /// <summary>
        /// The constructor is protected, so instances are built here through the DevExpress POCO
        /// factory.
        /// </summary>
        public static HistoryTournamentsSource Create()
        {
            return ViewModelSource.Create<HistoryTournamentsSource>(() => new HistoryTournamentsSource());
        }

        /// <summary>
        /// These two prefixes start the NoData message text and tell which kind of data is missing.
        /// </summary>
        public readonly string OnlyHH = "OnlyHH";
        public readonly string AuditAndHH = "AuditAndHH";
        protected HistoryTournamentsSource()
        {
        }
        public void InitData()
        {
            Messages = new List<Message>();
            Tournaments = new List<TournamentBase>();
            _tournaments = new List<TournamentDTO>();
        }
        public async Task UpdatePeriod(DatesRange period, CancellationToken token)
        {
            // Resetting drops messages from any earlier period, so Messages can then only hold an
            // activation notice added during this download.
            await ClearMemory();
            _tournaments = await DownloadAsync(period, token);
            var messages = new List<Message>();
            messages.AddRange(Messages);
            messages.AddRange(UpdateMessage());
            Messages = messages;
            SetTournAndRecalculate();
        }

        private Task<List<TournamentDTO>> DownloadAsync(DatesRange period, CancellationToken token)
        {
            return Task.Run(() =>
            {
                // Cancellation is checked before and after the blocking call, but the call itself
                // is not interrupted.
                token.ThrowIfCancellationRequested();
                List<TournamentDTO> result = new List<TournamentDTO>();
                try
                {
                    result = PlayerProfile.Instance.GetPlayerTournaments(period.BeginDate, period.EndDate);
                }
                catch (Exception ex)
                {
                    // An error whose text contains the activation message becomes a session
                    // message and leaves the result empty. Any other exception faults the task and
                    // surfaces through the await in UpdatePeriod.
                    if(ex.Message.Contains(PlayerProfile.Instance.ActivateScrNameMessage))
                    {
                        Messages.Add(Message.Create(ex.Message, MessageTypeEnum.None, MessageLocationEnum.Session));
                    }
                    else
                    {
                        throw ex;
                    }
                }
                token.ThrowIfCancellationRequested();
                return result;
            });
        }

        private List<Message> UpdateMessage()
        {
            List<Message> messages = new List<Message>();
            // Picks out tournaments that lack any of the money or chip summary values.
            var tournsraw = _tournaments
                .Where(x => !x.Summary.MoneyNetWon.HasValue
                    || !x.Summary.ChipNetWonNoShowdown.HasValue
                    || !x.Summary.ChipNetWonShowdown.HasValue)
                    .ToList();
            if(tournsraw != null && tournsraw.Count > 0)
            {
                if(tournsraw.Any(x=>!x.Summary.MoneyNetWon.HasValue))
                {
                    {
                        var tournsMoney = tournsraw.Where(x => !x.Summary.MoneyNetWon.HasValue).ToList();
                        // The range runs from two days before the earliest registration to two
                        // days after the latest, capped at today. For example, registrations on
                        // the 10th and 14th give the 8th to the 16th.
                        DateTime min = tournsMoney.Min(x => x.DateTimeRegister).Value.AddDays(-2).Date;
                        DateTime max = tournsMoney.Max(x => x.DateTimeRegister).Value.AddDays(2).Date > DateTime.Now.Date
                            ? DateTime.Now.Date
                            : tournsMoney.Max(x => x.DateTimeRegister).Value.AddDays(2).Date;
                        // The text has the form prefix*start*end*, with dates written as dd MMM
                        // yyyy.
                        var message = Message.Create(string.Format("{0}*{1:dd MMM yyyy}*{2:dd MMM yyyy}*", AuditAndHH, min, max), MessageTypeEnum.NoData, MessageLocationEnum.Session);
                        messages.Add(message);
                    }
                }
                // This message needs at least one tournament that has a money value but lacks a
                // chip value. Its date range, however, covers every tournament missing a chip
                // value, including those also missing money.
                if (tournsraw.Any(x => x.Summary.MoneyNetWon.HasValue && (!x.Summary.ChipNetWonNoShowdown.HasValue || !x.Summary.ChipNetWonShowdown.HasValue)))
                {
                    var tournsmoneyraw = tournsraw.Where(x => !x.Summary.ChipNetWonNoShowdown.HasValue || !x.Summary.ChipNetWonShowdown.HasValue).ToList();
                    DateTime min = tournsmoneyraw.Min(x => x.DateTimeRegister).Value.AddDays(-2).Date;
                    DateTime max = tournsmoneyraw.Max(x => x.DateTimeRegister).Value.AddDays(2).Date > DateTime.Now.Date
                        ? DateTime.Now.Date
                        : tournsmoneyraw.Max(x => x.DateTimeRegister).Value.AddDays(2).Date;
                    var message = Message.Create(string.Format("{0}*{1:dd MMM yyyy}*{2:dd MMM yyyy}*", OnlyHH, min, max), MessageTypeEnum.NoData, MessageLocationEnum.Session);
                    messages.Add(message);
                }
            }
            
            return messages;
        }

        public void SetTournAndRecalculate()
        {
            // Rebuilds the domain list from the raw records and yields an empty list when there
            // are none.
            Tournaments = _tournaments?.Select(x => x.ToDomain()).ToList() ?? new List<TournamentBase>();
        }

        public Task ClearMemory()
        {
            InitData();
            // Forces a collection after the old lists are released, and the method completes
            // synchronously.
            GC.Collect();
            return Task.CompletedTask;
        }
    }
}
