namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{

    using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

    /// <summary>
    /// Actions of the WebPortal server's EDiscoverySearchController, called by the client through its proxy.
    /// </summary>
    public interface IEDiscoverySearchController
    {
        Task<bool> IsEDiscoverySearchInProgress(int accountId);

        Task StartEDiscoverySearch(int packageId, int orgItemId, int accountId, EDiscoverySearchRequestUi request);

        Task<string> GetCurrentUserEmail();
    }
}
