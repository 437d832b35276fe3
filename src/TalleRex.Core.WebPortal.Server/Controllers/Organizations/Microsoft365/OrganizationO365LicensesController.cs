/*
 * Returns Office 365 license statistics for an organization item, mapped into the UI shape.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.o365;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Microsoft365
{
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Microsoft365/[controller]/[action]")]
    public class OrganizationO365LicensesController : ControllerBaseExt, IOrganizationO365LicensesController
    {
        public OrganizationO365LicensesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
            : base(proxies, authorizedUser)
        {
        }

        [HttpPost]
        public async Task<O365LicenseStatisticsUi> GetO365LicenseStatistics(int orgItemId)
        {
            // Any exception from the proxy call or the mapping is swallowed. The caller then gets
            // the mapping of a default-constructed O365LicenseStatistics, so a failure looks like
            // statistics holding only default values.
            try
            {
                var statistics = await Proxies.MicrosoftOnline.GetO365LicenseStatisticsAsync(orgItemId);
                return statistics.ToO365LicenseStatisticsUi();
            }
            catch
            {
                return new O365LicenseStatistics().ToO365LicenseStatisticsUi();
            }
        }
    }
}
