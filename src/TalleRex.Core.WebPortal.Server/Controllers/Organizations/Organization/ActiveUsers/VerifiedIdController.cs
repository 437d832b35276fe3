/*
 * Handles Verified ID credentials for an organization's users. Status lookup, issuance requests
 * and resets go straight to the MicrosoftOnline proxy. Both calls that return a credential use
 * MapStatus to build the UI model. IsVerifiedIdAvailable combines the organization's own setting
 * with the provider's configuration check.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.VerifiedId;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
public class VerifiedIdController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : ControllerBaseExt(proxies, authorizedUser), IVerifiedIdController
{
    [HttpPost]
    public async Task<VerifiedIdStatusUi> GetVerifiedIdStatus(int orgItemId, int accountId)
    {
        VerifiedIdCredentialInfo result = await Proxies.MicrosoftOnline.GetVerifiedIdStatusAsync(orgItemId, accountId);
        return MapStatus(result);
    }

    [HttpPost]
    public async Task<VerifiedIdStatusUi> CreateVerifiedIdIssuanceRequest(int orgItemId, int accountId)
    {
        VerifiedIdCredentialInfo result = await Proxies.MicrosoftOnline.CreateVerifiedIdIssuanceRequestAsync(orgItemId, accountId);
        return MapStatus(result);
    }

    [HttpPost]
    public async Task ResetVerifiedId(int orgItemId, int accountId)
    {
        await Proxies.MicrosoftOnline.ResetVerifiedIdAsync(orgItemId, accountId);
    }

    [HttpPost]
    public async Task<bool> IsVerifiedIdAvailable(int orgItemId)
    {
        // The organization setting is checked first, so missing settings or a disabled flag return
        // false without asking the proxy whether Verified ID is configured.
        TalleRex.Providers.Base.HostedSolution.OrganizationGeneralSettings settings = await Proxies.Organizations.GetOrganizationGeneralSettingsExtendedAsync(orgItemId);
        if (settings == null || !settings.EnableVerifiedId)
        {
            return false;
        }
        return await Proxies.MicrosoftOnline.IsVerifiedIdConfiguredAsync(orgItemId);
    }
    
    /// <summary>
    /// A null credential maps to status 0 with every other field null. Status is converted through
    /// its integer value, so the two status enums must keep matching numeric values.
    /// </summary>
    private static VerifiedIdStatusUi MapStatus(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.VerifiedIdCredentialInfo result)
    {
        return new VerifiedIdStatusUi
        {
            Status = (VerifiedIdCredentialStatusUi)(result == null ? 0 : (int)result.Status),
            IssuedOn = result?.IssuedOn,
            Url = result?.Url,
            PinCode = result?.PinCode,
            Expiry = result?.Expiry
        };
    }
}
