/*
 * Serves authorized POST endpoints for Remote Desktop Services settings, with the route built from
 * the controller and action names. Custom RDP defaults live in the RDS provider and are read and
 * written through Proxies.RDS. Defaults, policy and profile disk settings are stored as user
 * settings, keyed by userId and a UserSettings constant, through UserSettingsService. Each save
 * writes first and then calls the matching get method, so the response shows what was stored
 * rather than echoing the posted model.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV.Rds;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.RemoteDesktopServices;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Policies;

[ApiController]
[Route("api/Settings/Policies/[controller]/[action]")]
[Authorize]
public class RdsPoliciesController
    : ControllerBaseExt, IRdsPoliciesController
{
    private readonly UserSettingsService _userSettingsService;
    /// <summary>
    /// Every user-setting write in this controller passes this same Control value to
    /// UpdateUserSettings, whichever RDS setting group is being saved.
    /// </summary>
    private static Control CurrentControl => Control.UserAccountPolicySettings_EditSettings;

    public RdsPoliciesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, UserSettingsService userSettingsService)
        : base(proxies, authorizedUser)
    {
        _userSettingsService = userSettingsService;
    }
        

    #region Rds

    /// <summary>
    /// Get settings for RemoteDesktopService in the provider
    /// </summary>
    [HttpPost]
    public async Task<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>> GetRdsCustomDefaultsSettings(int userId)
    {
        // Get settings from provider
        var settings = await Proxies.RDS.GetRdpSettingsAsync();
        // Each provider setting is converted to its UI model by WebMapper, keeping the provider's
        // order in the array.
        var models = settings.ToArray(WebMapper.ToRdsCollectionCustomSettingUi);
        // Keys come from each model's Code, so two provider settings mapping to the same code
        // would make ToDictionary throw an ArgumentException.
        return models.ToDictionary(x => x.Code, x => x);
    }

    /// <summary>
    /// Get Policy Settings
    /// </summary>
    /// <param name="userId">Id of user related with space</param>
    /// <returns></returns>
    [HttpPost]
    public async Task<SettingsRdsDefaults> GetRdsDefaultsSettings(int userId)
    {
        // The type argument and the RDS_DEFAULTS key must stay paired, because the same key is
        // written by SaveRdsDefaultsSettings with a SettingsRdsDefaults model.
        var settings = await _userSettingsService.GetUserSettings<SettingsRdsDefaults>
            (userId, UserSettings.RDS_DEFAULTS);

        return settings;
    }

    /// <summary>
    /// Get Policy Settings
    /// </summary>
    /// <param name="userId">Id of user related with space</param>
    /// <returns></returns>
    [HttpPost]
    public async Task<SettingsRdsPolicy> GetRdsPolicySettings(int userId)
    {
        // RDS_POLICY is read as SettingsRdsPolicy, matching the type SaveRdsPolicySettings stores
        // under that key.
        var settings = await _userSettingsService.GetUserSettings<SettingsRdsPolicy>
            (userId, UserSettings.RDS_POLICY);

        return settings;
    }



    /// <summary>
    /// Get Policy Settings
    /// </summary>
    /// <param name="userId">Id of user related with space</param>
    /// <returns></returns>
    [HttpPost]
    public async Task<SettingsRdsProfileDisks> GetRdsProfileDisksSettings(int userId)
    {
        // RDS_PROFILE_DISKS is read as SettingsRdsProfileDisks, matching the type
        // SaveRdsProfileDisksSettings stores under that key.
        var settings = await _userSettingsService.GetUserSettings<SettingsRdsProfileDisks>
            (userId, UserSettings.RDS_PROFILE_DISKS);

        return settings;
    }


    /// <summary>
    /// Save settings
    /// </summary>
    [HttpPost]
    public async Task<IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi>> SaveRdsCustomDefaultsSettings
        (int userId, IDictionary<RdpSettingCodeUi, RdsCollectionCustomSettingUi> model)
    {
        // Save in provider
        await Proxies.RDS.UpdateRdpSettingsAsync(model.Select(x => x.Value).ToArray(WebMapper.ToRdpCollectionSetting));

        // Get current settings
        var result = await GetRdsCustomDefaultsSettings(userId);
        // The result comes from a fresh provider read, so it can differ from model. When saving,
        // only the dictionary's values were mapped and sent, so keys that disagree with a value's
        // Code have no effect.
        return result;
    }

    /// <summary>
    /// Save settings
    /// </summary>
    [HttpPost]
    public async Task<SettingsRdsDefaults> SaveRdsDefaultsSettings(int userId, SettingsRdsDefaults model)
    {

        // save
        await _userSettingsService.UpdateUserSettings
            (userId, UserSettings.RDS_DEFAULTS, model, CurrentControl);

        // get settings
        var result = await GetRdsDefaultsSettings(userId);
        // The returned settings are reread after the update finishes, so the caller sees the
        // stored state for userId.
        return result;
    }
    
    /// <summary>
    /// Save settings
    /// </summary>
    [HttpPost]
    public async Task<SettingsRdsPolicy> SaveRdsPolicySettings(int userId, SettingsRdsPolicy model)
    {

        // save
        await _userSettingsService.UpdateUserSettings
            (userId, UserSettings.RDS_POLICY, model, CurrentControl);

        // get settings
        var result = await GetRdsPolicySettings(userId);
        // Awaiting the update before this read ensures the reread cannot return the state from
        // before the save.
        return result;
    }

    /// <summary>
    /// Save settings
    /// </summary>
    [HttpPost]
    public async Task<SettingsRdsProfileDisks> SaveRdsProfileDisksSettings(int userId, SettingsRdsProfileDisks model)
    {
        // save
        await _userSettingsService.UpdateUserSettings
            (userId, UserSettings.RDS_PROFILE_DISKS, model, CurrentControl);

        // get settings
        var result = await GetRdsProfileDisksSettings(userId);
        // As with the other saves, the response is the reread value, not the posted model.
        return result;
    }
    #endregion

}
