/*
 * Holds named ADFilter instances and combines them with AND, so an item is kept only if every
 * enabled filter accepts it. Filters are keyed by name in a Hashtable, so adding under an existing
 * name replaces the earlier filter, and GetFilter returns null for an unknown name.
 */
using System.Collections;

namespace DRATEVEL.NetworkIdentityManager
{
    public class ADFilters
    {
        private Hashtable _filters;       

        protected Hashtable Filters
        {
            get
            {
                return _filters;
            }

            set
            {
                _filters = value;
            }
        }

        public ADFilters()
        {
            Filters = new Hashtable();
        }

        public ADFilter Add(string name, ADFilter filter)
        {
            Filters[name] = filter;

            return filter;
        }

        public void Clear()
        {
            Filters.Clear();
        }

        public ADFilter GetFilter(string name)
        {
            return (ADFilter)Filters[name];
        }

        // Filter the item (returnes true if filter must add item)
        public bool Filter(ADItem item)
        {
            foreach (DictionaryEntry pair in Filters)
            {
                ADFilter filter = (ADFilter)pair.Value;

                // Disabled filters are skipped, so an empty or fully disabled set accepts every
                // item. Evaluation follows Hashtable order and stops at the first rejection.
                if (filter.Enabled && !filter.Filter(item))
                {
                    return false;
                }
            }

            return true;
        }
    }

}
