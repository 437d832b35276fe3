namespace TalleRex.Core.WebPortal.Controllers
{

    using TalleRex.Core.WebPortal.Dto.GlobalSearch;

    /// <summary>
    /// Actions of the WebPortal server's GlobalSearchController, called by the client through its proxy.
    /// </summary>
    public interface IGlobalSearchController
    {
        Task<SearchResultGroup[]> Search(string text);
    }
}
