using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace JalleVia.Models
{
    /// <summary>
    /// An ObservableCollection that UpdateRange brings in line with a new list: items equivalent
    /// to one already held update it (updateCallback, else they replace it), new ones are added,
    /// and those no longer in the list are removed.
    /// </summary>
    public class ObservableListCollection<T> : ObservableCollection<T>
    {
        private readonly IEqualityComparer<T> equivalence;
        private readonly Func<T, T, bool> updateCallback;

        public ObservableListCollection() : this(Enumerable.Empty<T>())
        {
        }

        public ObservableListCollection(IEnumerable<T> items, IEqualityComparer<T> equivalence = null, Func<T, T, bool> updateCallback = null) : base(items)
        {
            this.equivalence = equivalence ?? EqualityComparer<T>.Default;
            this.updateCallback = updateCallback;
        }

        public void UpdateRange(IEnumerable<T> items)
        {
            var list = items.ToList();
            for (int i = Count - 1; i >= 0; i--)
                if (!list.Any(x => equivalence.Equals(x, this[i])))
                    RemoveAt(i);
            foreach (var item in list)
            {
                int index = -1;
                for (int i = 0; i < Count && index < 0; i++)
                    if (equivalence.Equals(this[i], item))
                        index = i;
                if (index < 0)
                    Add(item);
                else if (updateCallback == null || !updateCallback(this[index], item))
                    this[index] = item;
            }
        }
    }
}
