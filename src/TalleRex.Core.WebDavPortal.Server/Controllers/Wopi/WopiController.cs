/*
 * Builds the iframe URL that opens a file in Office Online through WOPI, for signed-in callers.
 * The view, edit and convert actions follow the same path: check the caller's rights, find the
 * configured Office Online item whose extension matches the file, create an access token for the
 * user and file, and point WOPISrc at the CheckFileInfo endpoint using the token's id. Edit and
 * convert fall back to the view action when the caller lacks the OwaEdit permission. A separate
 * action reports the configured extensions and whether an Office Online section exists.
 */
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.WebDav.Core.Config.WebConfigSections.Core;
using TalleRex.WebDav.Core.Owa;
using TalleRex.WebDav.Core.Security.Authorization.Enums;
using System.IO;

namespace TalleRex.Core.WebDavPortal.Server.Controllers.Wopi;

[ApiController]
[Route("api/[controller]/[action]")]
[Authorize]
public class WopiController : ControllerBase, IWopiController
{
    private readonly AccessTokenManager _tokenManager;
    private readonly WopiServer _wopiServer;
    private readonly ApiAuthManager _authManager;
    /// <summary>
    /// Supplies the Office Online base URL and the per-extension items; when its OfficeOnline
    /// section is null, every open action throws and no extensions are reported.
    /// </summary>
    private readonly WebDavConfig _config;
    private readonly WebDavAuthorizationService _authorizationService;

    public WopiController(
        AccessTokenManager tokenManager, 
        WopiServer wopiServer, 
        ApiAuthManager authManager, 
        WebDavConfig config, 
        WebDavAuthorizationService authorizationService)
    {
        _tokenManager = tokenManager;
        _wopiServer = wopiServer;
        _authManager = authManager;
        _config = config;
        _authorizationService = authorizationService;
    }
    
    [HttpPost]
    public async Task<WopiDocumentDto> ViewFile(string filePath)
    {
        // A missing user throws before any authorization lookup runs.
        var user = _authManager.User 
                   ?? throw new UnauthorizedAccessException();

        var hasAccess = await _authorizationService.HasAccessAsync(filePath);
        
        if (!hasAccess)
        {
            throw new UnauthorizedAccessException("Access denied.");
        }
        
        // The extension keeps its leading dot and is compared case-insensitively, so
        // "a/Report.DOCX" gives ".DOCX" and matches a configured ".docx"; a file with no extension
        // gives an empty string.
        var extension = Path.GetExtension(filePath);
        var officeOnlineItem = _config.OfficeOnline?.Items?.FirstOrDefault(x => 
                                   string.Equals(x.Extension, extension, StringComparison.OrdinalIgnoreCase))
                               ?? throw new ArgumentException("Office Online does not support extension '" + extension + "'");

        // Get an access token for the Office Web Apps Server to use
        var wopiFilesToken = await _tokenManager.CreateToken(user, filePath);
        var wopiHostBaseUrl = await PortalAddress.WopiHostBaseUrlAsync(Request);
        // Only the token id goes into WOPISrc; the token value itself travels separately as the
        // access_token parameter.
        var wopiSrc = $"{wopiHostBaseUrl}/api/WopiFiles/CheckFileInfo?id={wopiFilesToken.Id}";
        var iframeUrl = BuildOwaUrl(officeOnlineItem.OwaView, wopiSrc, wopiFilesToken.AccessToken);

        // FolderPath drops the last '/' segment, so "a/b/c.docx" gives "a/b" and "c.docx" gives an
        // empty string. TokenTtl is the whole number of milliseconds left before expiry, measured
        // against UtcNow, and is negative if the token has already expired.
        var document = new WopiDocumentDto
        {
            IframeUrl = iframeUrl,
            FileName = Path.GetFileName(filePath),
            FolderPath = string.Join('/', filePath.Split('/').SkipLast(1)),
            AccessTokenId = wopiFilesToken.Id,
            TokenTtl = (long)(wopiFilesToken.ExpirationDate - DateTime.UtcNow).TotalMilliseconds
        };
        return document;
    }

    [HttpPost]
    public async Task<WopiDocumentDto> EditFile(string filePath)
    {
        var user = _authManager.User 
            ?? throw new UnauthorizedAccessException();

        var permissions = await _authorizationService.GetPermissionsAsync(filePath);
        
        // Callers without OwaEdit get a read-only viewer URL rather than an error; ViewFile
        // repeats the user and access checks on its own.
        if (!permissions.HasFlag(WebDavPermissions.OwaEdit))
        {
            return await ViewFile(filePath);
        }
        
        var extension = Path.GetExtension(filePath);
        
        var officeOnlineItem = _config.OfficeOnline?.Items?.FirstOrDefault(x => 
                                   string.Equals(x.Extension, extension, StringComparison.OrdinalIgnoreCase))
                               ?? throw new ArgumentException("Office Online does not support extension '" + extension + "'");

        // Get an access token for the Office Web Apps Server to use
        var wopiFilesToken = await _tokenManager.CreateToken(user, filePath);
        string wopiHostBaseUrl = await PortalAddress.WopiHostBaseUrlAsync(Request);
        var wopiSrc = $"{wopiHostBaseUrl}/api/WopiFiles/CheckFileInfo?id={wopiFilesToken.Id}";
        // Uses the item's editor path, where ViewFile uses the view path.
        var iframeUrl = BuildOwaUrl(officeOnlineItem.OwaEditor, wopiSrc, wopiFilesToken.AccessToken);
        var document = new WopiDocumentDto
        {
            IframeUrl = iframeUrl,
            FileName = Path.GetFileName(filePath),
            FolderPath = string.Join('/', filePath.Split('/').SkipLast(1)),
            AccessTokenId = wopiFilesToken.Id,
            TokenTtl = (long)(wopiFilesToken.ExpirationDate - DateTime.UtcNow).TotalMilliseconds
        };
        return document;
    }
    
    [HttpPost]
    public async Task<WopiDocumentDto> ConvertFile(string filePath)
    {
        var user = _authManager.User
                   ?? throw new UnauthorizedAccessException();
        
        var permissions = await _authorizationService.GetPermissionsAsync(filePath);
        
        if (!permissions.HasFlag(WebDavPermissions.OwaEdit))
        {
            return await ViewFile(filePath);
        }
        
        var extension = Path.GetExtension(filePath);
        
        var officeOnlineItem = _config.OfficeOnline?.Items?.FirstOrDefault(x => 
                                   string.Equals(x.Extension, extension, StringComparison.OrdinalIgnoreCase))
                               ?? throw new ArgumentException("Office Online does not support extension '" + extension + "'");

        // An item with an empty or null OwaConvert opens in its editor path instead, so conversion
        // and editing share one URL shape.
        var editorType = !string.IsNullOrEmpty(officeOnlineItem.OwaConvert) ? officeOnlineItem.OwaConvert : officeOnlineItem.OwaEditor;

        // Get an access token for the Office Web Apps Server to use
        var wopiFilesToken = await _tokenManager.CreateToken(user, filePath);
        string wopiHostBaseUrl = await PortalAddress.WopiHostBaseUrlAsync(Request);
        var wopiSrc = $"{wopiHostBaseUrl}/api/WopiFiles/CheckFileInfo?id={wopiFilesToken.Id}";
        
        var iframeUrl = BuildOwaUrl(editorType, wopiSrc, wopiFilesToken.AccessToken);
        
        var document = new WopiDocumentDto
        {
            IframeUrl = iframeUrl,
            FileName = Path.GetFileName(filePath),
            FolderPath = string.Join('/', filePath.Split('/').SkipLast(1)),
            AccessTokenId = wopiFilesToken.Id,
            TokenTtl = (long)(wopiFilesToken.ExpirationDate - DateTime.UtcNow).TotalMilliseconds
        };
        
        return document;
    }
    
    [HttpPost]
    public Task<WopiExtensionsDto> GetSupportedExtensions()
    {
        // Returns an empty array when the section or its items are missing; IsEnabled is true
        // whenever the section exists, even if it lists no items.
        var extensions = _config.OfficeOnline?.Items?.Select(x => x.Extension).ToArray() ?? [];
        
        return Task.FromResult(new WopiExtensionsDto
        {
            Extensions = extensions,
            IsEnabled = _config.OfficeOnline is not null
        });
    }

    /// <summary>
    /// Joins the base URL and owaPath with a single '/' by trimming any trailing slashes from the
    /// base, then appends WOPISrc directly, with no '?' inserted, so any query separator has to
    /// come from owaPath itself. For example, base "host/" with owaPath "view?" gives
    /// "host/view?WOPISrc=...". A missing Url leaves a URL that starts with "/". The token is
    /// written in "N" format, 32 hex digits without hyphens.
    /// </summary>
    private string BuildOwaUrl(string owaPath, string wopiSrc, Guid accessToken)
    {
        var url = _config.OfficeOnline?.Url?.TrimEnd('/') ?? "";

        // wopisrc and access_token must be encoded
        return $"{url}/{owaPath}" +
               $"WOPISrc={Uri.EscapeDataString(wopiSrc)}" +
               $"&access_token={Uri.EscapeDataString(accessToken.ToString("N"))}";
    }
}
