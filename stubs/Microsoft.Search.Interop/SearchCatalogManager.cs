// Stand-in for Microsoft.Search.Interop (the Windows Search COM interop, not served as a package):
// a catalog whose crawl scope is a list of included URLs kept in memory.
namespace Microsoft.Search.Interop;

internal class SearchCatalogManager : ISearchCatalogManager, ISearchCrawlScopeManager
{
    private readonly List<string> included = new();

    public ISearchCrawlScopeManager GetCrawlScopeManager() => this;

    public int IncludedInCrawlScope(string pszURL)
    {
        lock (included)
            return included.Any(u => pszURL.StartsWith(u, StringComparison.OrdinalIgnoreCase)) ? 1 : 0;
    }

    public void AddUserScopeRule(string pszUrl, int fInclude, int fOverrideChildren, uint fFollowFlags)
    {
        lock (included)
        {
            if (fInclude != 0)
                included.Add(pszUrl);
            else
                included.RemoveAll(u => u.StartsWith(pszUrl, StringComparison.OrdinalIgnoreCase));
        }
    }

    public void SaveAll()
    {
    }
}
