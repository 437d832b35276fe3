/*
 * Authorized API controller for Exchange Online storage figures of an organization item.
 * Recalculate asks the ExchangeOnline proxy to recompute disk space. The two reads come from
 * EOStorageSpaceService.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.StorageSpace;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.ExchangeOnline;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.ExchangeOnline
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/ExchangeOnline/[controller]/[action]")]
    public class ExchangeOnlineStorageSpaceController(
        IProxyProvider proxyProvider,
        AuthorizedUserProvider authorizedUser,
        EOStorageSpaceService storageSpaceService)
        : ControllerBaseExt(proxyProvider, authorizedUser), IExchangeOnlineStorageSpaceController
    {
        private readonly EOStorageSpaceService _storageSpaceService = storageSpaceService;

        /// <summary>
        /// With no HTTP verb attribute and an attribute route, this action and the two below match
        /// any HTTP method, unlike the POST-only actions of the sibling controllers.
        /// </summary>
        public async Task Recalculate(int itemId)
        {
            await Proxies.ExchangeOnline.CalculateExchangeOnlineOrganizationDiskspaceAsync(itemId);
        }

        public async Task<long> GetAllocatedDiskSpace(int itemId)
        {
            // The value is passed through from GetAllMailboxesStorageUsageInMb without conversion,
            // so its unit is whatever that service returns.
            var result = await _storageSpaceService.GetAllMailboxesStorageUsageInMb(itemId);
            return result;
        }
     
        public async Task<EOMailboxStorageUsageBreakdownUi> GetStorageUsageBreakdown(int itemId)
        {
            var result = await _storageSpaceService.GetStorageUsageBreakdown(itemId);
            return result;
        }
    }
}
