using System.Collections.ObjectModel;

namespace Solmetix.Data.Model
{
    /// <summary>
    /// Casts each item with as, so items that are not a T are passed to customizeItem and added to
    /// the list as null.
    /// </summary>
    public static class SearchResponseItemsHelper<T> where T : SearchResponseItem
    {
        public static void SearchResultsCollection(ObservableCollection<T> list, SearchResponse searchResponse, CustomizeItem customizeItem)
        {
            foreach (SearchResponseItem item in searchResponse.Items)
            {
                var castedItem = item as T;
                if (customizeItem != null)
                {
                    customizeItem(castedItem);
                }

                list.Add(castedItem);
            }
        }

        public static void SearchResultsCollection(ObservableCollection<T> list, SearchResponse searchResponse)
        {
            SearchResultsCollection(list, searchResponse, null);
        }
    }
}
