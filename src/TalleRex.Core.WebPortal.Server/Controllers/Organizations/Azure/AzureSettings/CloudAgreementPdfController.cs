/*
 * Serves a cloud agreement PDF, fetched by id through the MicrosoftOnlineOpen proxy, from a GET
 * endpoint at api/CloudAgreementPdf/Get.
 */
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Server.Common;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure.AzureSettings;

[Route("api/[controller]/[action]")]
public class CloudAgreementPdfController : ControllerBaseExt
{
    [HttpGet]
    public async Task<IActionResult> Get(string id)
    {
        var res = await Proxies.MicrosoftOnlineOpen.GetCloudAgreementPdfAsync(id);
        // No download name is given, so no attachment disposition is set and browsers can show the
        // PDF inline.
        return File(res, "application/pdf");
    }

    public CloudAgreementPdfController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }
}
