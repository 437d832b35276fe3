// Stand-in for Microsoft.Search.Interop (the Windows Search COM interop, not served as a package):
// one index catalog.
namespace Microsoft.Search.Interop;

public interface ISearchCatalogManager
{
    ISearchCrawlScopeManager GetCrawlScopeManager();
}
