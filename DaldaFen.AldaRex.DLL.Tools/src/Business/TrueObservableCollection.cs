using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DaldaFen.AldaRex.DLL.Tools.Business
{
    /// <summary>
    /// An ObservableCollection that also raises CollectionChanged (Reset) when a property of one
    /// of its items changes. Items that do not notify changes are held like in the base class.
    /// </summary>
    public class TrueObservableCollection<T> : ObservableCollection<T>
    {
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            Subscribe(item);
        }

        protected override void SetItem(int index, T item)
        {
            Unsubscribe(this[index]);
            base.SetItem(index, item);
            Subscribe(item);
        }

        protected override void RemoveItem(int index)
        {
            Unsubscribe(this[index]);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
                Unsubscribe(item);
            base.ClearItems();
        }

        void Subscribe(T item)
        {
            if (item is INotifyPropertyChanged notifying)
                notifying.PropertyChanged += ItemPropertyChanged;
        }

        void Unsubscribe(T item)
        {
            if (item is INotifyPropertyChanged notifying)
                notifying.PropertyChanged -= ItemPropertyChanged;
        }

        void ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
