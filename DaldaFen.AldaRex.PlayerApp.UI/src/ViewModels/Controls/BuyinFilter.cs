/*
 * Leaf filter for one buy-in that hangs under a parent filter and cannot hold children of its own.
 * It is built through ViewModelSource so its virtual properties raise change notifications, and
 * its visibility follows the parent's.
 */
namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels.Controls
{
    using System;
    using DevExpress.Mvvm;
    using DevExpress.Mvvm.DataAnnotations;
    using DevExpress.Mvvm.POCO;
    using HandHistories.Objects.GameDescription;

    public class BuyinFilter : Filter
    {
        public static BuyinFilter Create(Buyin buyin, bool isChecked = true)
        {
            return ViewModelSource.Create<BuyinFilter>(() => new BuyinFilter(buyin, isChecked));
        }

        protected BuyinFilter(Buyin buyin, bool isChecked)
        {
            Source = buyin;
            Type = buyin.GetType();
            // The display name is the buy-in's total amount as text.
            Name = buyin.TotalBuyin().ToString();
            IsChecked = isChecked;
        }

        public override void Add(Filter filter)
        {
            throw new NotSupportedException();
        }

        public override void Remove(Filter filter)
        {
            throw new NotSupportedException();
        }

        public override void UpdateState()
        {
            // With no parent the lifted comparison is false, so the filter is hidden; once
            // attached, it is shown only while the parent is both visible and checked.
            IsVisible = Parent?.ChildFilters.Count > 0 ? (Parent?.IsVisible ?? true) && (Parent?.IsChecked ?? true) : false;
        }
    }
}
