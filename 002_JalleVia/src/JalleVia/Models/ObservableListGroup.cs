/*
 * Observable group keyed by Key that hands the optional equivalence comparer and update callback
 * to ObservableListCollection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalleVia.Models
{

    public class ObservableListGroup<TKey, TItem> : ObservableListCollection<TItem>
    {
        public TKey Key { get; }

        /// <summary>
        /// The base starts from an empty sequence, and the items are loaded through UpdateRange
        /// only after Key has been set.
        /// </summary>
        public ObservableListGroup(TKey key, IEnumerable<TItem> items, IEqualityComparer<TItem> equivalence = null, Func<TItem, TItem, bool> updateCallback = null) : base(Enumerable.Empty<TItem>(), equivalence, updateCallback)
        {
            Key = key;
            this.UpdateRange(items);
        }
    }
}
