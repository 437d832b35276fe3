using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies;

[ApiController]
[Route("api/Settings/Policies/[controller]/[action]")]
[Authorize]
public class SystemPoliciesController
    : ControllerBaseExt, ISystemPoliciesController
{
    private readonly UserSettingsService _userSettingsService;
    private static Control CurrentControl => Control.UserAccountPolicySettings_EditSettings;

    public SystemPoliciesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, UserSettingsService userSettingsService)
        : base(proxies, authorizedUser)
    {
        _userSettingsService = userSettingsService;
    }


    /// <summary>
    /// Get Policy Settings
    /// </summary>
    /// <param name="userId">Id of user related with space</param>
    /// <returns></returns>
    [HttpPost]
    public Task<OsPolicyUi> GetOsPolicySettings(int userId)
        => _userSettingsService.GetUserSettings<OsPolicyUi>(userId, UserSettings.OS_POLICY);

    /// <summary>
    /// Save Policy Settings
    /// </summary>
    /// <param name="userId">Id of user related with space</param>
    /// <param name="policyModel">Current policy model</param>
    /// <returns></returns>
    [HttpPost]
    public async Task<OsPolicyUi> SaveOsPolicySettings(int userId, OsPolicyUi policyModel)
    {
        await _userSettingsService.UpdateUserSettings(userId, UserSettings.OS_POLICY, policyModel, CurrentControl);
        var result = await GetOsPolicySettings(userId);
        return result;
    }


    /// <summary>
    /// Get Policy Settings
    /// </summary>
    /// <param name="userId">Id of user related with space</param>
    /// <returns></returns>
    [HttpPost]
    public Task<IpGeolocationPolicyUi> GetIpGeolocationPolicyPolicySettings(int userId)
        => _userSettingsService.GetUserSettings<IpGeolocationPolicyUi>(userId, UserSettings.IP_GEOLOCATION_POLICY);

    /// <summary>
    /// Save Policy Settings
    /// </summary>
    /// <param name="userId">Id of user related with space</param>
    /// <param name="policyModel">Current policy model</param>
    /// <returns></returns>
    [HttpPost]
    public async Task<IpGeolocationPolicyUi> SaveIpGeolocationPolicyPolicySettings(int userId, IpGeolocationPolicyUi policyModel)
    {
        // Clear Cache
        await _userSettingsService.ClearUserSettingsCache(userId, UserSettings.IP_GEOLOCATION_POLICY);

        await _userSettingsService.UpdateUserSettings(userId, UserSettings.IP_GEOLOCATION_POLICY, policyModel, CurrentControl);
        var result = await GetIpGeolocationPolicyPolicySettings(userId);
        return result;
    }
}
