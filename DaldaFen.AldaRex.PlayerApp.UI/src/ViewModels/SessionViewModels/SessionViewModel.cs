/*
 * Shows the player's tournaments from the server for a chosen period, narrowed by the filter tree,
 * together with a pool profit calculator over the tournaments that remain. A date change reloads
 * the period through HistoryTournamentsSource, passes its notices to the shared MessageViewModel,
 * rebuilds the filter tree from the loaded tournaments and then filters; a filter change only
 * filters again. The constructor raises the first date change itself, so loading starts during
 * creation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels._Common;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels.Common;
using HandHistories.Objects.GameDescription;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.SessionViewModels
{
    /// <summary>
    /// The session area: the player's tournaments of the chosen period from the server, narrowed
    /// by the filter tree, their missing-data notices, and the pool profit calculator over them.
    /// </summary>
    public class SessionViewModel
    {
        static HTLogger _logger = AppGlobal.Loggers.BaseLogger;
        readonly MessageViewModel _messages;
        string Tag(string funcName) => $"[{nameof(SessionViewModel)}.{funcName}] [Thread id: {Thread.CurrentThread.ManagedThreadId}]";

        public static SessionViewModel Create(MessageViewModel messages) => ViewModelSource.Create(() => new SessionViewModel(messages));

        /// <summary>
        /// Starts on the current session (from today when no session began yet) and loads it.
        /// </summary>
        protected SessionViewModel(MessageViewModel messages)
        {
            // The main window's notice list, shared with the other areas; each reload appends the
            // session's notices to it.
            _messages = messages;
            TournamentsSource = HistoryTournamentsSource.Create();
            TournamentsSource.InitData();
            FilterControlViewModel = FilterControlViewModel.Create();
            FilterControlViewModel.FiltersChangedEvent += (s, e) => UpdateTournaments();
            DatesRangeEditorViewModel = DatesRangeEditorViewModel.Create(true);
            DatesRangeEditorViewModel.DatesRangeChangedEvent += OnDatesRangeChanged;
            // Set before the date editor initialises, so when no session has begun yet, the first
            // session starts today.
            AppSettings.Instance.CurrentSessionBeginDate = AppSettings.Instance.CurrentSessionBeginDate ?? DateTime.Today;
            DatesRangeEditorViewModel.InitData();
            // This starts the first load. OnDatesRangeChanged is async void, so the constructor
            // returns before the load finishes.
            DatesRangeEditorViewModel.RaiseDatesRangeChangedEvent();
        }

        /// <summary>
        /// The POCO proxy supplies this service; the ?. at the error message covers an instance
        /// that has none.
        /// </summary>
        protected virtual IMessageBoxService MessageBoxService => null;

        public HistoryTournamentsSource TournamentsSource { get; }
        public FilterControlViewModel FilterControlViewModel { get; }
        public DatesRangeEditorViewModel DatesRangeEditorViewModel { get; }
        public virtual List<TournamentBase> Tournaments { get; protected set; }
        public virtual PoolProfitCalculatorViewModel PoolProfitCalculatorViewModel { get; protected set; }
        public virtual bool IsBusy { get; protected set; }

        async void OnDatesRangeChanged(object sender, DatesRangeChangedArgs e)
        {
            IsBusy = true;
            try
            {
                // This load cannot be cancelled because it gets CancellationToken.None.
                await TournamentsSource.UpdatePeriod(e.DatesRange, CancellationToken.None);
                TournamentsSource.Messages.ForEach(_messages.AddMessage);
                // The tree is rebuilt before filtering, so its nodes are the rooms, flags, stacks
                // and buy-ins of the newly loaded tournaments.
                FilterControlViewModel.UpdateFiltersList(TournamentsSource.Tournaments);
                UpdateTournaments();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, Tag(nameof(OnDatesRangeChanged)) + " Failed to load the session.");
                MessageBoxService?.ShowMessage(ex.Message, "Ouch, error!", MessageButton.OK);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Keeps the tournaments whose room, discipline, stack and buy-in are all checked in the tree.
        /// </summary>
        void UpdateTournaments()
        {
            // A tournament is kept only if there is a checked node at each of four nested levels:
            // its room, a flag under that room, a stack under that flag and a buy-in under that
            // stack. For example, if the room and flag are checked but the stack node is not,
            // every tournament with that stack is dropped, even when its buy-in is checked. The
            // buy-in is compared with Equals; the other levels are compared by their cast values.
            Tournaments = TournamentsSource.Tournaments.Where(t => FilterControlViewModel.Filters.Any(r => r.IsChecked && (SiteName)r.Source == t.PokerRoom
                && r.ChildFilters.Any(d => d.IsChecked && (TournamentFlagEnum)d.Source == t.TournamentFlag
                && d.ChildFilters.Any(k => k.IsChecked && (decimal)k.Source == t.StartingStackSize
                && k.ChildFilters.Any(b => b.IsChecked && b.Source.Equals(t.Buyin)))))).ToList();
            try
            {
                // A calculator failure is only logged. The filtered list still updates, and the
                // previous calculator stays in place.
                PoolProfitCalculatorViewModel = PoolProfitCalculatorViewModel.Create(Tournaments, FilterControlViewModel.UseEuroCurrency);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, Tag(nameof(UpdateTournaments)) + " Failed to create the pool profit calculator.");
            }
        }
    }
}
