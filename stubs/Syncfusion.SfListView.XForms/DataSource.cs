// Stand-in for Syncfusion.DataSource: the items a list shows, sorted by its SortDescriptors
// (property values compared as IComparable, in the order the descriptors were added).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Syncfusion.DataSource
{
    public enum ListSortDirection { Ascending, Descending }

    public class SortDescriptor
    {
        public string PropertyName { get; set; }
        public ListSortDirection Direction { get; set; }
    }

    /// <summary>
    /// Only sorting: the library's DataSource also groups items with GroupDescriptors and filters
    /// them with Filter, which this stub lacks, so DisplayItems never holds group headers.
    /// </summary>
    public class DataSource
    {
        IEnumerable source;

        public DataSource()
        {
            SortDescriptors.CollectionChanged += (sender, e) => Refresh();
        }

        public ObservableCollection<SortDescriptor> SortDescriptors { get; } = new ObservableCollection<SortDescriptor>();

        /// <summary>The source's items in the order they are shown.</summary>
        public IList<object> DisplayItems { get; private set; } = new List<object>();

        public event EventHandler DisplayItemsChanged;

        public IEnumerable Source
        {
            get => source;
            set
            {
                if (source is INotifyCollectionChanged oldItems)
                    oldItems.CollectionChanged -= OnSourceChanged;
                source = value;
                if (source is INotifyCollectionChanged newItems)
                    newItems.CollectionChanged += OnSourceChanged;
                Refresh();
            }
        }

        void OnSourceChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();

        void Refresh()
        {
            IEnumerable<object> items = source?.Cast<object>() ?? Enumerable.Empty<object>();
            IOrderedEnumerable<object> sorted = null;
            foreach (var descriptor in SortDescriptors)
            {
                Func<object, object> key = item => item?.GetType().GetProperty(descriptor.PropertyName)?.GetValue(item);
                bool descending = descriptor.Direction == ListSortDirection.Descending;
                sorted = sorted == null
                    ? (descending ? items.OrderByDescending(key) : items.OrderBy(key))
                    : (descending ? sorted.ThenByDescending(key) : sorted.ThenBy(key));
            }
            DisplayItems = (sorted ?? items).ToList();
            DisplayItemsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
