/*
 * Gives signed-in callers a package's context and the display title of a quota. The context comes
 * from the packages proxy and is mapped to a UI object. The title is built by PackageQuotasService
 * from the quota name, its description and optional Office 365 add-on details, which the
 * controller passes through unchanged.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Shared.Quotas;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared.Quotas
{
    [Authorize]
    [ApiController]
    [Route("api/Shared/Quotas/[controller]/[action]")]
    public class  QuotaViewerController: ControllerBaseExt, IQuotaViewerController
    {
        private readonly PackageQuotasService _packageQuotasService;

        public QuotaViewerController(PackageQuotasService packageQuotasService, IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
            _packageQuotasService = packageQuotasService;
        }

        [HttpPost]
        public async Task<PackageContextUi> GetPackageContext(int packageId)
        {
            // The second argument is fixed at false for every request, so callers cannot change
            // it.
            var packageContext = await Proxies.Packages.GetPackageContextAsync(packageId, false);
            return WebMapper.ToPackageContextUi(packageContext);
        }

        /// <summary>
        /// When the request omits the optional add-on flag and unit type, they arrive as null and
        /// are passed on as null.
        /// </summary>
        [HttpPost]
        public async Task<string> GetQuotaTitle(string quotaName, string quotaDescription, bool? isO365Addon = null, string o365UnitType = null)
        {
            var result = await _packageQuotasService.GetQuotaTitle(quotaName, quotaDescription, isO365Addon, o365UnitType);
            return result;
        }
    }
}
