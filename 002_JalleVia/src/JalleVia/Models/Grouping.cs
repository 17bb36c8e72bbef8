/*
 * ObservableCollection that carries a Key and is filled once, at construction, from the given
 * sequence.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace JalleVia.Models
{
    public class Grouping<K, T> : ObservableCollection<T>
    {
        public K Key { get; private set; }
        public IEnumerable<T> DanhBas { get; private set; }

        public Grouping(K key, IEnumerable<T> items)
        {
            Key = key;
            foreach (var item in items)
                this.Items.Add(item);
            // DanhBas is the same inner list, not a copy, so later changes to the collection show
            // through it.
            DanhBas = this.Items;
        }
    }
}
