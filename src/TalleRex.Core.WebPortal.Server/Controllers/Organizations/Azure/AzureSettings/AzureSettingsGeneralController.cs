/*
 * Exposes the Azure settings screen's server actions as authorized POST endpoints, plus one GET
 * file download, that forward to AzureSettingsGeneralService or straight to the MicrosoftOnline
 * and SharePointOnline proxies inherited from ControllerBaseExt. Several actions resolve the
 * portal's public base URL from the current request through PortalAddress and hand it to the
 * service for building links and redirect targets. Two OAuth steps read a query-string-shaped
 * value from ASP.NET Core session state, parse it and remove it: AuthProcessFinish under a fixed
 * key, GenerateBprt under a caller-supplied key. After saving settings, saving app permissions or
 * regenerating a tenant app, the controller runs CheckAppPermissionsCompliance on the model it
 * returns.
 */
using System.Threading.Tasks;
using System;
using System.Linq;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSettings;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Server.Helpers;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure.AzureSettings;

/// <summary>
/// Routes resolve to api/Organizations/Azure/AzureSettings/AzureSettingsGeneral/{method name}. The
/// class-level [Authorize] covers every action, and [ApiController] binds complex parameters such
/// as AzureSettingsModel from the request body while simple ones come from the query.
/// </summary>
[Route("api/Organizations/Azure/AzureSettings/[controller]/[action]")]
[ApiController]
[Authorize]
public class AzureSettingsGeneralController : ControllerBaseExt, IAzureSettingsGeneralController
{

    private readonly AzureSettingsGeneralService _azureSettingsGeneralService;

    public AzureSettingsGeneralController(IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        AzureSettingsGeneralService azureSettingsGeneralService) : base(proxies, authorizedUser)
    {
        _azureSettingsGeneralService = azureSettingsGeneralService;
    }

    [HttpPost]
    public async Task<AzureSettingsModel> BindAzureSettingsStep1(int orgItemId, int packageId, AzureSettingsModel model,
        UserRoleUi? loggedUserRole, int? loggedUserEffectiveUserId)
    {
        // Step1 and Step2 are separate endpoints with identical signatures, and both pass the
        // caller-supplied role and effective user id through unchanged.
        var res = await _azureSettingsGeneralService.BindAzureSettingsStep1(orgItemId, packageId, model, loggedUserRole, loggedUserEffectiveUserId);
        return res;
    }

    [HttpPost]
    public async Task<AzureSettingsModel> BindAzureSettingsStep2(int orgItemId, int packageId, AzureSettingsModel model,
        UserRoleUi? loggedUserRole, int? loggedUserEffectiveUserId)
    {
        var res = await _azureSettingsGeneralService.BindAzureSettingsStep2(orgItemId, packageId, model, loggedUserRole, loggedUserEffectiveUserId);
        return res;
    }

    [HttpPost]
    public async Task ChangeOneDriveRetentionPeriod(int orgItemId, int oneDriveRetentionDays)
    {
        // The day count goes straight to the SharePointOnline proxy, with no range check at this
        // level.
        await Proxies.SharePointOnline.SetSharePointOneDriveRetentionDaysAsync(orgItemId, oneDriveRetentionDays);
    }

    [HttpPost]
    public async Task<AzureSettingsModel> SaveAzureSettings(AzureSettingsModel model, int orgItemId,
        int? effectiveUserId, int packageId, int userId, UserRoleUi? loggedUserRole)
    {
        // Appends /PasswordsListView to the public base URL resolved from this request; new Uri
        // throws UriFormatException if the result is not an absolute URI.
        var passwordListUri = new Uri($"{await PortalAddress.PublicBaseUrlAsync(Request)}/PasswordsListView");

        // The app permission flags saved next are read from the model the service returns, not
        // from the request model.
        var newModel = await _azureSettingsGeneralService.SaveAzureSettings(model, orgItemId, effectiveUserId, packageId, userId,
            loggedUserRole, passwordListUri);

        // Persist the App Permissions settings of the saved model as part of the Azure Settings save.
        await _azureSettingsGeneralService.SaveAppPermissionsSettings(
            newModel.AppPermissionsReadOnly,
            newModel.AppPermissionsAllowUserManagement,
            orgItemId
        );

        // Refresh the compliance snapshot so the returned model reflects current state.
        await _azureSettingsGeneralService.CheckAppPermissionsCompliance(newModel, orgItemId);

        return newModel;
    }

    [HttpPost]
    public async Task<AzureSettingsModel> CheckAppPermissionsCompliance(AzureSettingsModel model, int orgItemId)
    {
        await _azureSettingsGeneralService.CheckAppPermissionsCompliance(model, orgItemId);
        // Returns the same instance it was given, so any change the service makes reaches the
        // caller only by modifying that instance.
        return model;
    }

    [HttpPost]
    public async Task<AzureSettingsModel> SaveAppPermissionsSettings(AzureSettingsModel model, int orgItemId)
    {
        await _azureSettingsGeneralService.SaveAppPermissionsSettings(
            model.AppPermissionsReadOnly,
            model.AppPermissionsAllowUserManagement,
            orgItemId
        );
        // Refresh the compliance snapshot after the save so the returned model reflects current state.
        await _azureSettingsGeneralService.CheckAppPermissionsCompliance(model, orgItemId);
        return model;
    }

    [HttpPost]
    public async Task<string> GetAuthProcessStartUrl(AzureSettingsModel model, string mode, int orgItemId,
        int userId, int packageId)
    {
        var hostUrl = await PortalAddress.PublicBaseUrlAsync(Request);
        var res = await _azureSettingsGeneralService.GetAuthProcessStartUrl(model, mode, orgItemId, userId, hostUrl,
            packageId);
        return res;
    }

    [HttpPost]
    public async Task<ListItem[]?> GetFreeTenants(int orgItemId)
    {
        var tenants = await Proxies.MicrosoftOnline.GetResellerFreeContractsAsync(orgItemId);
        // The "D" format gives the 36-character hyphenated GUID, which becomes the item value,
        // while the default domain name is shown as text.
        return tenants.Value.Select(t => new ListItem { Value = t.TenantId.ToString("D"), Text = t.DefaultDomainName }).ToArray();
    }

    [HttpPost]
    public async Task<ListItem[]?> GetFreeTenantDomains(string freeTenant)
    {
        var domains = await Proxies.MicrosoftOnline.GetO365AllTenantDomainsByTenantIdAsync(freeTenant);
        // Each domain name serves as both value and text.
        return domains.Select(t => new ListItem { Value = t.Name, Text = t.Name }).ToArray();
    }

    [HttpPost]
    public async Task UnbindCustomer(int orgItemId)
    {
        await Proxies.MicrosoftOnline.CleanUpO365LocalOnlyAsync(orgItemId);
    }

    [HttpPost]
    public async Task AuthProcessFinish(UserRoleUi? loggedUserRole, int? loggedUserEffectiveUserId)
    {
        try
        {
            // A missing session entry becomes an empty string, so the parsing below fails on
            // int.Parse rather than on a null reference.
            var query = HttpContext.Session.GetString(AzureSettingsModel.TenantAdminOAuthKey) ?? string.Empty;
            var queryParts = query.Split('&').ToArray();
            var code = queryParts.FirstOrDefault(o => o.StartsWith("code="))?.Substring("code=".Length);
            // Split('=').Last() keeps only the text after the final '=' in the state pair, and no
            // URL decoding happens here.
            var state = queryParts.FirstOrDefault(o => o.StartsWith("state="))
                ?.Split('=').Last() ?? string.Empty;
            // State must carry at least five '|'-separated fields: org id, package id, user id,
            // mode and password ids. For "12|3|45|new|7" this gives orgId 12, packageId 3, userId
            // "45", mode "new" and pswIds "7". Fewer fields throw IndexOutOfRangeException, and
            // non-numeric ids throw FormatException.
            var ioss = state.Split('|').ToArray();
            var orgId = int.Parse(ioss[0]);
            var packageId = int.Parse(ioss[1]);
            var userId = ioss[2];
            var mode = ioss[3];
            var pswIds = ioss[4];
            var hostUrl = await PortalAddress.PublicBaseUrlAsync(Request);

            // The error check runs after the state fields are parsed. When an error field is
            // present, it becomes the ApiException caption and error_description becomes the
            // message, or an empty string if absent.
            var error = queryParts.FirstOrDefault(o => o.StartsWith("error="))?.Split('=')
                .Last();
            if (!string.IsNullOrEmpty(error))
            {
                var errorDescription = queryParts
                    .FirstOrDefault(o => o.StartsWith("error_description="))?.Split('=').Last();
                throw new ApiException(new[] { new ApiError { Caption = error, Message = errorDescription ?? "" } });
            }

            await _azureSettingsGeneralService.AuthProcessFinish(code!, userId, orgId, mode, hostUrl, pswIds,
                packageId,
                loggedUserRole,
                loggedUserEffectiveUserId);
        }
        finally
        {
            // Removing the entry in finally consumes each stored response once, whether the finish
            // succeeds, fails during parsing or throws the ApiException.
            HttpContext.Session.Remove(AzureSettingsModel.TenantAdminOAuthKey);
        }
    }

    [HttpPost]
    public async Task<AzureSettingsModel?> RegenerateTenantApp(AzureSettingsModel model, int orgItemId)
    {
        var result = await _azureSettingsGeneralService.RegenerateTenantApp(model, orgItemId);
        // A null result skips the compliance check and is returned as null.
        if (result != null)
        {
            // Refresh the compliance snapshot so the returned model reflects the app's current state.
            await _azureSettingsGeneralService.CheckAppPermissionsCompliance(result, orgItemId);
        }
        return result;
    }

    /// <summary>
    /// Recreates the read-only tenant application.
    /// Counterpart of <see cref="RegenerateTenantApp"/> for the read-only tenant app.
    /// </summary>
    [HttpPost]
    public async Task<AzureSettingsModel?> RegenerateTenantAppReadOnly(AzureSettingsModel model, int orgItemId)
    {
        var result = await _azureSettingsGeneralService.RegenerateTenantAppReadOnly(model, orgItemId);
        if (result != null)
        {
            await _azureSettingsGeneralService.CheckAppPermissionsCompliance(result, orgItemId);
        }
        return result;
    }

    [HttpPost]
    public async Task<bool> CheckIsExternalTenant(int orgItemId, int? loggedUserEffectiveUserId)
    {
        var res = await _azureSettingsGeneralService.CheckIsExternalTenant(orgItemId, loggedUserEffectiveUserId);
        return res;
    }

    [HttpPost]
    public async Task RegisterTenantApp(int orgItemId)
    {
        await _azureSettingsGeneralService.RegisterTenantApp(orgItemId);
    }

    [HttpPost]
    public async Task CreateCustomerPostProcessing(int orgItemId, string? emailForSendCustomerAgreement, int userId)
    {
        var hostUrl = await PortalAddress.PublicBaseUrlAsync(Request);
        // A null email is passed on as an empty string.
        await _azureSettingsGeneralService.CreateCustomerPostProcessing(orgItemId,
            emailForSendCustomerAgreement ?? string.Empty, hostUrl, userId);
    }
    
    [HttpPost]
    public async Task<OrganizationSecurityGroupUi[]> GetAllO365SecurityGroups(int orgItemId)
    {
        var result = await Proxies.MicrosoftOnline.GetAllO365SecurityGroupsAsync(orgItemId);
        // A null proxy result is mapped as an empty collection, so callers get an empty array
        // instead of null.
        return WebMapper.ToArray(result ?? [], WebMapper.ToOrganizationSecurityGroupUi);
    }

    [HttpPost]
    public async Task<DirectoryRoleUi[]?> GetAllO365DirectoryRoles(int orgItemId)
    {
        var result = await Proxies.MicrosoftOnline.GetDirectoryRoleTemplatesAsync(orgItemId);
        return WebMapper.ToArray(result ?? [], WebMapper.ToDirectoryRoleUi);
    }

    [HttpPost]
    public async Task SendPartnerInvitation(int orgItemId)
    {
        await Proxies.MicrosoftOnline.SendPartnerInvitationLetterAsync(orgItemId);
    }

    [HttpPost]
    public async Task ResetDeltaLink(int orgItemId)
    {
        await Proxies.MicrosoftOnline.ResetDeltaLinkAsync(orgItemId);
    }

    [HttpPost]
    public async Task<string[]> GetGdapPolicyNames()
    {
        var result = await Proxies.MicrosoftOnline.GetGdapPolicyNamesAsync();
        // Null from the proxy becomes an empty array.
        return result ?? [];
    }

    [HttpPost]
    public async Task<string> GetBprtAuthStartUrl(int orgItemId, int packageId, int userId)
    {
        var hostUrl = await PortalAddress.PublicBaseUrlAsync(Request);
        var res = await _azureSettingsGeneralService.GetBprtAuthStartUrl(orgItemId, packageId, userId, hostUrl);
        return res;
    }

    /// <summary>
    /// expirationDays falls back to 180 when the request omits it, and redirectUri is forwarded
    /// unchanged to the proxy together with the code.
    /// </summary>
    [HttpPost]
    public async Task GenerateBprt(int orgItemId, string sessionKey, string redirectUri, int expirationDays = 180)
    {
        // The entry is removed right after reading and before any validation, so a second call
        // with the same key finds nothing and fails with "OAuth session expired.".
        var res = HttpContext.Session.GetString(sessionKey);
        HttpContext.Session.Remove(sessionKey);
        if (string.IsNullOrEmpty(res))
            throw new Exception("OAuth session expired.");

        // HTML-encoded ampersands are turned back into '&' so ParseQueryString sees separate
        // parameters; ParseQueryString also URL-decodes the values.
        var parameters = System.Web.HttpUtility.ParseQueryString(res.Replace("&amp;", "&"));
        var authCode = parameters["code"];
        if (string.IsNullOrEmpty(authCode))
            throw new Exception("No authorization code found in OAuth response.");

        await Proxies.MicrosoftOnline.GenerateBprtAsync(orgItemId, authCode, redirectUri, expirationDays);
    }

    [HttpPost]
    public async Task<AzureSettingsModelBulkTokenUi> RunBprtHealthChecks(int orgItemId)
    {
        var result = await _azureSettingsGeneralService.RunBprtHealthChecksAsync(orgItemId);
        return result;
    }

    [HttpPost]
    public async Task RepairBprtCaPolicyExclusions(int orgItemId)
    {
        await _azureSettingsGeneralService.RepairBprtCaPolicyExclusionsAsync(orgItemId);
    }

    [HttpPost]
    public async Task RepairDeviceJoinQuota(int orgItemId)
    {
        await _azureSettingsGeneralService.RepairDeviceJoinQuotaAsync(orgItemId);
    }

    [HttpPost]
    public async Task RepairWcdAppConsent(int orgItemId)
    {
        await _azureSettingsGeneralService.RepairWcdAppConsentAsync(orgItemId);
    }

    [HttpPost]
    public async Task<byte[]> DownloadBprtProvisioningPackage(int orgItemId)
    {
        // The package bytes go back in the response body; with the default JSON formatter a byte[]
        // is written as a base64 string.
        var result = await _azureSettingsGeneralService.DownloadBprtProvisioningPackageAsync(orgItemId);
        return result;
    }

    /// <summary>
    /// GET twin of the download above, hidden from API descriptions. It returns the same bytes as
    /// an attachment named AzureAD.ppkg with a generic binary content type.
    /// </summary>
    [HttpGet]
    [ApiExplorerSettings(IgnoreApi = true)]
    public async Task<IActionResult> DownloadBprtProvisioningPackageFile(int orgItemId)
    {
        var result = await _azureSettingsGeneralService.DownloadBprtProvisioningPackageAsync(orgItemId);
        return File(result, "application/octet-stream", "AzureAD.ppkg");
    }
}
