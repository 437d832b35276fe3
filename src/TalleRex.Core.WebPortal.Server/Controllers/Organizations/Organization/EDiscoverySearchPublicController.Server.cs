/*
 * Lets anyone who holds a link code download an eDiscovery search result without signing in,
 * because AllowAnonymous on both actions overrides the controller-level Authorize. GetDownloadUri
 * asks the open MicrosoftOnline proxy for the result file name, passing the client IP. It turns
 * that name into an absolute URL on the requesting host that points to DownloadResult, which then
 * streams the file in fixed-size chunks.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

/// <summary>
/// Server implementation of EDiscoverySearchPublicController.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Organization/[controller]/[action]")]
public class EDiscoverySearchPublicController : ControllerBaseExt, IEDiscoverySearchPublicController
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="EDiscoverySearchPublicController"/> class.
    /// </summary>
    public EDiscoverySearchPublicController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    #endregion

    #region Methods

    [HttpPost]
    [AllowAnonymous]
    public async Task<Uri> GetDownloadUri(string linkCode)
    {
        var fileName = await Proxies.MicrosoftOnlineOpen.GetEDiscoverySearchResultFileNameAsync(linkCode, HttpRequestHelper.GetClientIP(Request));
        // A null or empty file name yields a null URI instead of a link.
        if(string.IsNullOrEmpty(fileName))
            return null;
        var baseUrl = $"{Request.Scheme}://{Request.Host}";
        var result = $"{baseUrl}/api/Organizations/Organization/EDiscoverySearchPublic/DownloadResult" + 
                     $"?linkCode={Uri.EscapeDataString(linkCode)}&fileName={Uri.EscapeDataString(fileName)}";
        return new Uri(result);
    }

    [HttpGet]
    [AllowAnonymous]
    public async Task DownloadResult(string linkCode, string fileName)
    {
        HttpContext.Response.Clear();
        // The fileName query value only names the saved attachment; the content itself is looked
        // up by link code and client IP.
        HttpContext.Response.Headers.Append("Content-Disposition", new Microsoft.Net.Http.Headers.ContentDispositionHeaderValue("attachment") { FileName = fileName }.ToString());
        HttpContext.Response.ContentType = "application/octet-stream";

        long offset = 0;
        string ipAddress = HttpRequestHelper.GetClientIP(Request);
        byte[] chunk;
        // Chunks of 5000000 bytes are requested at growing offsets and written straight to the
        // response body. The loop ends on the first chunk shorter than that size; for example, a
        // 12000000-byte result arrives as 5000000, 5000000 and 2000000.
        do
        {
            chunk = await Proxies.MicrosoftOnlineOpen
                .GetEDiscoverySearchResultChunkAsync(linkCode, ipAddress, offset, 5000000);
            await HttpContext.Response.Body.WriteAsync(chunk, 0, chunk.Length);
            offset += 5000000;
        } while (chunk.Length == 5000000);
    }

    #endregion
}
