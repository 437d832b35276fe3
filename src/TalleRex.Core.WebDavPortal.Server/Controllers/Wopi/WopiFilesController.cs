/*
 * Serves the WOPI file endpoints for Office Online editing. Each action looks up a stored access
 * token by id and checks it the same way: a missing token gives 404, an expired one gives 401, and
 * a wrong access_token gives 401. CheckFileInfo reports file metadata and whether the file can be
 * edited. GetFileContents returns the raw bytes. SaveFile overwrites the file with the request
 * body, but only when the caller holds both Write and OwaEdit permissions.
 */
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.WebDav.Core.Owa;
using TalleRex.WebDav.Core.Security.Authorization.Enums;

namespace TalleRex.Core.WebDavPortal.Server.Controllers.Wopi;

[ApiController]
[Route("api/[controller]/[action]")]
public class WopiFilesController: ControllerBase
{
    private readonly WopiServer _wopiServer;
    private readonly AccessTokenManager _tokenManager;
    private readonly WebDavManager _webDavManager;
    private readonly IProxyProvider _proxyProvider;
    private readonly WebDavAuthorizationService _authorizationService;

    public WopiFilesController(WopiServer wopiServer, AccessTokenManager tokenManager, WebDavManager webDavManager,
        IProxyProvider proxyProvider, WebDavAuthorizationService authorizationService)
    {
        _wopiServer = wopiServer;
        _tokenManager = tokenManager;
        _webDavManager = webDavManager;
        _proxyProvider = proxyProvider;
        _authorizationService = authorizationService;
    }
    [HttpGet]
    public async Task<IActionResult> CheckFileInfo(int id, [FromQuery(Name = "access_token")] string accessToken)
    {
        var token = await _tokenManager.GetToken(id);
        if (token == null)
            return NotFound(new { details = "Access token not found" });
        // The expiry is compared against UTC, so stored expiration dates must also be UTC.
        if (token.ExpirationDate < DateTime.UtcNow)
            return Unauthorized(new { details = "Access token expired" });
        // A value that isn't a GUID and a GUID that doesn't match both get the same 401, so the
        // caller can't tell the two apart.
        if (!Guid.TryParse(accessToken, out var presented) || presented != token.AccessToken)
            return Unauthorized(new { details = "Access token not valid" });
        // Takes the last path segment, so "/docs/report.docx" gives "report.docx". A null path
        // gives "unknown".
        var fileName = token.FilePath?.Split('/').Last() ?? "unknown";
        var file = await _webDavManager.GetResource(token.FilePath);
        var permissions = await _authorizationService.GetPermissionsAsync(token.FilePath);
        // Editing needs both flags. With Write alone, the file is reported read-only and rename,
        // update and locks are all turned off.
        var canWrite = permissions.HasFlag(WebDavPermissions.Write) && permissions.HasFlag(WebDavPermissions.OwaEdit);
        // The Version value is built from the LastModified ticks, so it changes every time the
        // file is saved.
        return Ok(new
        {
            BaseFileName = fileName, 
            Size = file.ContentLength, 
            UserId = token.AccountId.ToString(), 
            Version = file.LastModified.Ticks.ToString(), 
            SupportsRename = canWrite, 
            SupportsUpdate = canWrite, 
            SupportsLocks = canWrite, 
            ReadOnly = !canWrite
        });
    }

    [HttpGet]
    public async Task<IActionResult> GetFileContents(int id, [FromQuery(Name = "access_token")] string accessToken)
    {
        var token = await _tokenManager.GetToken(id);
        if (token == null)
            return NotFound();
        if (token.ExpirationDate < DateTime.UtcNow)
            return Unauthorized();
        if (!Guid.TryParse(accessToken, out var presented) || presented != token.AccessToken)
            return Unauthorized();
        // No permission check is made beyond the token, so anyone with a valid token can read the
        // file.
        var file = await _webDavManager.GetFileBytes(token.FilePath);
        return File(file, "application/octet-stream");
    }

    [HttpPost]
    public async Task<IActionResult> SaveFile(int id, [FromQuery(Name = "access_token")] string accessToken)
    {
        var token = await _tokenManager.GetToken(id);
        if (token == null)
            return NotFound();
        if (token.ExpirationDate < DateTime.UtcNow)
            return Unauthorized();
        if (!Guid.TryParse(accessToken, out var presented) || presented != token.AccessToken)
            return Unauthorized();
        var permissions = await _authorizationService.GetPermissionsAsync(token.FilePath);
        if (!(permissions.HasFlag(WebDavPermissions.Write) && permissions.HasFlag(WebDavPermissions.OwaEdit)))
            return Unauthorized();
        // The whole request body is buffered in memory before upload, so memory use grows with the
        // size of the file.
        using var ms = new MemoryStream();
        await Request.Body.CopyToAsync(ms);
        await _webDavManager.UploadFile(token.FilePath, ms.ToArray());
        return Ok();
    }
}
