/*
 * Tests two view models of the player app. The dates range editor publishes a preset period only
 * when it is closed, and keeps one preset selected at a time. The filter control builds a tree of
 * room, discipline, stack label and buy-in from a list of tournaments. UpdateFiltersList reports
 * whether the tree changed, and a checked state survives a rebuild from the same tournaments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaFen.AldaRex.CRM.Domain;
using DaldaFen.AldaRex.PlayerApp.UI.Business;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels;
using DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls;
using HandHistories.Objects.GameDescription;
using Xunit;

namespace DaldaFen.AldaRex.Tests.PlayerApp
{
    public class PeriodAndFilterTests
    {
        /// <summary>
        /// A minimal tournament for the filter tree. The buy-in is split 93% prize pool and 7%
        /// rake, so 10 becomes 9.30 plus 0.70, and TotalBuyin returns 10.
        /// </summary>
        private class Tourn : TournamentBase
        {
            public Tourn(SiteName room, TournamentFlagEnum flag, decimal stack, decimal buyin)
            {
                PokerRoom = room;
                TournamentFlag = flag;
                StartingStackSize = stack;
                Buyin = Buyin.FromBuyinRake(buyin * 0.93m, buyin * 0.07m, Currency.USD);
            }
        }

        [Fact]
        public void PresetSelectedInThePickerIsPublishedOnClose()
        {
            DatesRangeEditorViewModel editor = DatesRangeEditorViewModel.Create();
            DatesRange published = null;
            editor.DatesRangeChangedEvent += (s, e) => published = e.DatesRange;

            // Selecting a preset alone publishes nothing; only Close raises
            // DatesRangeChangedEvent.
            editor.CustomPeriods.First(x => x.Name == "Yesterday").SelectCustomPeriod();
            Assert.Equal("Yesterday", editor.SelectedCustomPeriod.Name);
            Assert.Null(published);
            editor.Close();

            DateTime yesterday = DateTime.Today.AddDays(-1);
            Assert.Equal(yesterday, published.BeginDate);
            // The range ends at the last millisecond of yesterday, not at midnight today.
            Assert.Equal(yesterday.AddDays(1).AddMilliseconds(-1), published.EndDate);
            Assert.Equal(new DateFormatProvider().Format(null, yesterday, null), editor.PeriodTextDescription);
        }

        [Fact]
        public void SelectingAnotherPresetReleasesThePreviousOne()
        {
            DatesRangeEditorViewModel editor = DatesRangeEditorViewModel.Create();
            CustomDatesRangeViewModel yesterday = editor.CustomPeriods.First(x => x.Name == "Yesterday");
            CustomDatesRangeViewModel lastWeek = editor.CustomPeriods.First(x => x.Name == "Last week");

            yesterday.SelectCustomPeriod();
            lastWeek.SelectCustomPeriod();

            // Selecting a second preset clears IsSelected on the first one and moves the editor's
            // dates to the second preset's range.
            Assert.False(yesterday.IsSelected);
            Assert.Same(lastWeek, editor.SelectedCustomPeriod);
            Assert.Equal(lastWeek.GetDatesRange().BeginDate, editor.BeginDate);
            Assert.Equal(lastWeek.GetDatesRange().EndDate, editor.EndDate);
        }

        [Fact]
        public void BuildsFilterTreeOfRoomDisciplineStackAndBuyin()
        {
            FilterControlViewModel control = FilterControlViewModel.Create();
            List<TournamentBase> tourns = new List<TournamentBase>
            {
                new Tourn(SiteName.PokerStars, TournamentFlagEnum.SpinAndGo, 500, 10),
                new Tourn(SiteName.PokerStars, TournamentFlagEnum.SpinAndGo, 500, 5),
                new Tourn(SiteName.PokerStars, TournamentFlagEnum.SpinAndGo, 300, 5),
                new Tourn(SiteName.Winamax, TournamentFlagEnum.HeadsUp, 500, 5),
            };

            // Returns true because the tree was empty before this call.
            Assert.True(control.UpdateFiltersList(tourns));

            Filter stars = control.Filters.Single(x => (SiteName)x.Source == SiteName.PokerStars);
            Filter spins = Assert.Single(stars.ChildFilters);
            Assert.Equal("Sit&Go Jackpot", spins.Name);
            // The two 300-chip spins… The one 300-chip spin falls under "Flash" and the 500-chip
            // spins under "Standard". The 500-chip buy-ins are listed in ascending order, 5 then
            // 10, although the input has 10 first.
            Assert.Equal(new[] { "Flash", "Standard" }, spins.ChildFilters.Select(x => x.Name));
            Assert.Equal(new[] { 5m, 10m }, spins.ChildFilters.Single(x => x.Name == "Standard").ChildFilters.Select(x => ((Buyin)x.Source).TotalBuyin()));
            Assert.Equal("HU", control.Filters.Single(x => (SiteName)x.Source == SiteName.Winamax).ChildFilters.Single().Name);

            // The same tournaments again bring nothing new; a checked state survives the rebuild.
            spins.ChildFilters.First().IsChecked = false;
            // The same list gives false. The unchecked "Flash" node, which is the first child,
            // keeps its state through the rebuild.
            Assert.False(control.UpdateFiltersList(tourns));
            List<Filter> published = null;
            control.FiltersChangedEvent += (s, e) => published = e.Filters;
            // The popup is opened before Close, and Close then publishes the current filters
            // through FiltersChangedEvent.
            control.ShowPopup = true;
            control.Close();
            Assert.False(published.Single(x => (SiteName)x.Source == SiteName.PokerStars).ChildFilters.Single().ChildFilters.Single(x => x.Name == "Flash").IsChecked);
        }

        [Fact]
        public void DroppedRoomCountsAsChange()
        {
            FilterControlViewModel control = FilterControlViewModel.Create();
            control.UpdateFiltersList(new List<TournamentBase> { new Tourn(SiteName.PokerStars, TournamentFlagEnum.SpinAndGo, 500, 5), new Tourn(SiteName.Winamax, TournamentFlagEnum.HeadsUp, 500, 5) });

            // A room that disappears from the list also counts as a change, and its filter node is
            // removed.
            Assert.True(control.UpdateFiltersList(new List<TournamentBase> { new Tourn(SiteName.PokerStars, TournamentFlagEnum.SpinAndGo, 500, 5) }));
            Assert.Equal(SiteName.PokerStars, (SiteName)Assert.Single(control.Filters).Source);
        }
    }
}
