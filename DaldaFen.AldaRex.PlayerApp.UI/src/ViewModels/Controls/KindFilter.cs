/*
 * Group filter that owns buy-in child filters and keeps a tri-state "select all stakes" value in
 * step with them. Add and Remove subscribe to or detach from each child's change notifications and
 * then recompute visibility. Setting SelectAllStakes pushes the value down to every child, while a
 * change on any child recomputes the tri-state upward. A flag keeps these two directions from
 * feeding back into each other. UpdateState sets this filter's own state first and then cascades
 * down to the children.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    using System.Linq;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using HandHistories.Objects.GameDescription;
    using MoreLinq;

    public class KindFilter : Filter
    {
        public static KindFilter Create(decimal source, string name, bool isChecked = true)
        {
            return ViewModelSource.Create<KindFilter>(() => new KindFilter(source, name, isChecked));
        }

        protected KindFilter(decimal source, string name, bool isChecked)
        {
            ChildFilters = new System.Collections.ObjectModel.ObservableCollection<Filter>();
            Source = source;
            Type = name.GetType();
            Name = name;
            IsChecked = isChecked;
        }

        public virtual bool? SelectAllStakes { get; set; }

        public virtual bool IsSelectedAllStakesVisible { get; set; }

        public override void Add(Filter filter)
        {
            // Every child's Source must be a Buyin for these casts to work; a child whose buy-in
            // equals an existing one is ignored and is not subscribed.
            if (ChildFilters.Any(x => ((Buyin)x.Source).Equals((Buyin)filter.Source)))
            {
                return;
            }

            // The parent is set before UpdateState so the child's visibility is computed against
            // this filter.
            filter.Parent = this;
            ((INotifyPropertyChanged)filter).PropertyChanged += ChildFilter_PropertyChanged;

            ChildFilters.Add(filter);

            UpdateState();
        }

        public override void Remove(Filter filter)
        {
            ((INotifyPropertyChanged)filter).PropertyChanged -= ChildFilter_PropertyChanged;
            ChildFilters.Remove(filter);

            UpdateState();
        }

        private bool _skipUpdate = false;

        public void OnSelectAllStakesChanged()
        {
            // Null is the mixed state that the children themselves produce, so it leaves their
            // checks untouched.
            if (!SelectAllStakes.HasValue)
            {
                return;
            }

            // Each child change would otherwise recompute SelectAllStakes mid-loop, possibly to
            // null, and the loop's later SelectAllStakes.Value reads would then fail.
            _skipUpdate = true;
            foreach (var childFilter in ChildFilters)
            {
                childFilter.IsChecked = SelectAllStakes.Value;
            }

            _skipUpdate = false;
        }

        private void ChildFilter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_skipUpdate)
            {
                return;
            }

            // Any property change on a child triggers this; for example, 3 children with 2 checked
            // give null, all checked give true and none checked give false.
            this.SelectAllStakes = ChildFilters.All(x => x.IsChecked) ? true : ChildFilters.Any(x => x.IsChecked) ? (bool?)null : false;
        }

        public override void UpdateState()
        {
            // Shown if it has children or has siblings, and only while its parent is visible and
            // checked; a top-level filter with children is always shown.
            IsVisible = ChildFilters.Count() > 0 || Parent?.ChildFilters.Count() > 1 ? (Parent?.IsVisible ?? true) && (Parent?.IsChecked ?? true) : false;
            IsSelectedAllStakesVisible = ChildFilters.Count() > 1 && IsVisible && IsChecked;
            // Children update after this filter's own state because their visibility reads the
            // parent's IsVisible and IsChecked.
            ChildFilters.ForEach(x => x.UpdateState());
        }
    }
}
