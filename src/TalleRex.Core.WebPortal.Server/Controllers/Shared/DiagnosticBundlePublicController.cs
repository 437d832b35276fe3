/*
 * Lets a caller without a session redeem a diagnostic bundle link code. The code and the client's
 * IP go to the WindowsAgent proxy. The download location, file name and size are returned only
 * when the bundle is ready and has a download URI.
 */
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Dto.PublicLinks;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Shared
{
    [Authorize]
    [ApiController]
    [Route("api/Shared/[controller]/[action]")]
    public class DiagnosticBundlePublicController : ControllerBaseExt, IDiagnosticBundlePublicController
    {
        public DiagnosticBundlePublicController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        [AllowAnonymous]
        public async Task<DiagnosticBundlePublicDownloadUi?> GetDownload(string linkCode)
        {
            var redemption = await Proxies.WindowsAgent.RedeemDiagnosticBundlePublicLinkAsync(linkCode, HttpRequestHelper.GetClientIP(Request));

            // An unknown code, a bundle that is not yet Ready and a missing URI all give the same
            // null, so the caller cannot tell these cases apart.
            if (redemption == null
                || redemption.Status != DiagnosticBundleRedemptionStatus.Ready
                || string.IsNullOrEmpty(redemption.DownloadUri))
            {
                return null;
            }

            return new DiagnosticBundlePublicDownloadUi
            {
                DownloadUri = redemption.DownloadUri,
                FileName = redemption.FileName,
                SizeBytes = redemption.SizeBytes,
            };
        }
    }
}
