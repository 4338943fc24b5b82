/*
 * Keeps items whose Name begins with SearchQuery, ignoring case under the current culture. An
 * empty query passes every item, so the filter has no effect until a query is set.
 */
using System;

namespace DRATEVEL.NetworkIdentityManager
{
    class ADFilterSearchName : ADFilter
    {
        private string _searchQuery;

        public string SearchQuery
        {
            get
            {
                return _searchQuery;
            }

            set
            {
                _searchQuery = value;
            }
        }

        public ADFilterSearchName()
        {
            SearchQuery = "";
        }
         
        public override bool Filter(ADItem item)
        {
            if (SearchQuery == "")
            {                                        
                return true;
            }
            else
            {
                // A name shorter than the query can never start with it, so it is rejected before
                // StartsWith runs; for example, query "Anna" rejects the name "Ann".
                if (item.Name.Length >= SearchQuery.Length)
                {
                    return (item.Name.StartsWith(SearchQuery, StringComparison.CurrentCultureIgnoreCase));
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
