/*
 * Holds a named custom period option: the two commands toggle IsSelected, and the date range is
 * not stored but produced by the supplied delegate each time GetDatesRange is invoked. Create must
 * be used so the virtual properties gain change notification.
 */
using DevExpress.Mvvm;
using DevExpress.Mvvm.POCO;
using System;

namespace DaldaFen.AldaRex.PlayerApp.UI.ViewModels
{
    public class CustomDatesRangeViewModel
    {
        public static CustomDatesRangeViewModel Create(string name, Func<DatesRange> getDatesRange)
        {
            return ViewModelSource.Create(() => new CustomDatesRangeViewModel(name, getDatesRange));
        }

        protected CustomDatesRangeViewModel(string name, Func<DatesRange> getDatesRange)
        {
            Name = name;
            GetDatesRange = getDatesRange;
        }

        public void SelectCustomPeriod()
        {
            IsSelected = true;
        }

        public void UnSelectCustomPeriod()
        {
            IsSelected = false;
        }

        public virtual string Name { get; set; }

        public virtual bool IsSelected { get; set; }
        public Func<DatesRange> GetDatesRange { get; set; }
    }
}
