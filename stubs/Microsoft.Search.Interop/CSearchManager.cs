// Stand-in for Microsoft.Search.Interop (the Windows Search COM interop, not served as a package):
// the search manager, which hands out the catalogs by name.
namespace Microsoft.Search.Interop;

public interface CSearchManager
{
    ISearchCatalogManager GetCatalog(string pszCatalog);
}
