// Stand-in for Microsoft.Search.Interop (the Windows Search COM interop, not served as a package):
// the folders a catalog indexes.
namespace Microsoft.Search.Interop;

public interface ISearchCrawlScopeManager
{
    /// <summary>Non-zero when the URL is inside an included scope rule.</summary>
    int IncludedInCrawlScope(string pszURL);

    void AddUserScopeRule(string pszUrl, int fInclude, int fOverrideChildren, uint fFollowFlags);

    void SaveAll();
}
