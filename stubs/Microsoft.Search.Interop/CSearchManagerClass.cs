// Stand-in for Microsoft.Search.Interop (the Windows Search COM interop, not served as a package):
// the search manager's class; its catalogs live in memory for the life of the process.
using System.Collections.Concurrent;

namespace Microsoft.Search.Interop;

public class CSearchManagerClass : CSearchManager
{
    private static readonly ConcurrentDictionary<string, ISearchCatalogManager> Catalogs = new(StringComparer.OrdinalIgnoreCase);

    public ISearchCatalogManager GetCatalog(string pszCatalog)
    {
        return Catalogs.GetOrAdd(pszCatalog, _ => new SearchCatalogManager());
    }
}
