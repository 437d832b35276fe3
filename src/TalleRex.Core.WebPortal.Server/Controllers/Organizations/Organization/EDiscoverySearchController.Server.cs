/*
 * Exposes eDiscovery search operations for signed-in users: checking whether a search is running
 * for an account, starting a new search over selected archives, and reading the current user's
 * email. Each call forwards to the MicrosoftOnline proxy or to the authorized-user provider.
 * Before forwarding, the start call stamps the search with the caller's user id and converts the
 * UI request into backend filter objects.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

/// <summary>
/// Server implementation of EDiscoverySearchController.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Organization/[controller]/[action]")]
public class EDiscoverySearchController : ControllerBaseExt, IEDiscoverySearchController
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EDiscoverySearchController"/> class.
    /// </summary>
    public EDiscoverySearchController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    #endregion

    #region Methods

    [HttpPost]
    public async Task<bool> IsEDiscoverySearchInProgress(int accountId)
    {
        // The proxy's answer is returned as is, and this controller keeps no record of running
        // searches.
        bool isEDiscoverySearchInProgress = await Proxies.MicrosoftOnline.IsEDiscoverySearchInProgressAsync(accountId);
        return isEDiscoverySearchInProgress;
    }

    /// <summary>
    /// The search is attributed to the signed-in user's id from AuthorizedUser, not to any id sent
    /// by the client. The archive ids and the report recipient are passed straight from the request
    /// to the proxy.
    /// </summary>
    [HttpPost]
    public async Task StartEDiscoverySearch(int packageId, int orgItemId, int accountId, EDiscoverySearchRequestUi request)
    {
        // Get current user id
        int userId = (await AuthorizedUser.GetUser()).UserId;

        // Convert PST filters from UI to backend format
        var filters = WebMapper.ToPstSearchFilters(request);

        // Start the search
        await Proxies.MicrosoftOnline.StartEDiscoverySearchAsync(
            packageId,
            orgItemId,
            accountId,
            request.ArchiveIds,
            filters,
            request.SendReportTo,
            userId);
    }

    [HttpPost]
    public async Task<string> GetCurrentUserEmail()
    {
        var me = await AuthorizedUser.GetUser();
        return me.Email;
    }

    #endregion
}
