/*
 * Base for search results, each exposing the Guid of the search request it answers.
 */
namespace Solmetix.Data.Model
{
    public abstract class SearchResult
    {
        public abstract System.Guid HandleForSearchRequest { get; }
    }
}
