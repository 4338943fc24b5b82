/*
 * Provides the base for card filters and a named collection that combines them the same way
 * ADFilters does for directory items. Each CardFilter starts enabled, and CardFilters accepts a
 * card only when every enabled filter returns true. An empty or fully disabled collection accepts
 * everything.
 */
using System.Collections;

namespace DRATEVEL.NetworkIdentityManager
{
    public abstract class CardFilter
    {
        private bool _enabled;

        abstract public bool Filter(Card card);

        public bool Enabled
        {
            get
            {
                return _enabled;
            }

            set
            {
                _enabled = value;
            }
        }

        public CardFilter()
        {
            Enabled = true;
        }
    }

    public class CardFilters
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

        public CardFilters()
        {
            Filters = new Hashtable();
        }

        public CardFilter Add(string name, CardFilter filter)
        {
            // Assigning through the indexer replaces any filter already stored under the same name
            // instead of throwing, as Hashtable.Add would.
            Filters[name] = filter;

            return filter;
        }

        public void Clear()
        {
            Filters.Clear();
        }

        public CardFilter GetFilter(string name)
        {
            // For an unknown name the Hashtable indexer yields null, and the cast passes that null
            // through to the caller.
            return (CardFilter)Filters[name];
        }

        // Filter the item (returnes true if filter must add item)
        public bool Filter(Card item)
        {
            foreach (DictionaryEntry pair in Filters)
            {
                CardFilter filter = (CardFilter)pair.Value;

                // Evaluation stops at the first enabled filter that rejects the card.
                if (filter.Enabled && !filter.Filter(item))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
