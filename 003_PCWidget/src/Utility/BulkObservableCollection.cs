using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace PCWidget.Utility
{
    /// <summary>
    /// ObservableCollection that changes many items with one Reset notification.
    /// </summary>
    public class BulkObservableCollection<T> : ObservableCollection<T>
    {
        public BulkObservableCollection()
        {
        }

        public BulkObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public void AddRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            foreach (T item in items)
            {
                Items.Add(item);
            }
            RaiseReset();
        }

        public void RemoveRange(int index, int count)
        {
            CheckReentrancy();
            for (int i = 0; i < count; i++)
            {
                Items.RemoveAt(index);
            }
            RaiseReset();
        }

        /// <summary>Replaces the whole content with the given items.</summary>
        public void ReplaceRange(IEnumerable<T> items)
        {
            CheckReentrancy();
            // The source may be this collection itself, so it is copied before clearing.
            var newItems = items.ToList();
            Items.Clear();
            foreach (T item in newItems)
            {
                Items.Add(item);
            }
            RaiseReset();
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
