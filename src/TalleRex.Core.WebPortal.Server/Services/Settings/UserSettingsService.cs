/*
 * Reads and writes per-user settings through the user proxy, converting between raw UserSettings
 * records and typed PolicyUiBase models. Typed reads fetch the record, which throws ApiException
 * when it is missing, map it with WebMapperDispatch and mark secret fields through
 * SecretSettingsRegistry. Most typed reads then let SetOverrideSettings fill Source and
 * OverrideEnabled from the target user's role. Typed writes map the model back, merge secrets from
 * the stored record unless the source is platform, validate, and pick the proxy update call from
 * the current control's page.
 */
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Services.Settings;

public class UserSettingsService : IScopedService
{
    private readonly AuthorizedUserProvider _authorizedUser;
    private readonly IProxyProvider _proxyProvider;
    /// <summary>
    /// Used only by GetAuthorizerSettings, and only for peer users, to resolve PeerRoleService.
    /// </summary>
    private readonly IServiceProvider _serviceProvider;

    public UserSettingsService(IProxyProvider proxyProvider,
        AuthorizedUserProvider authorizedUser, IServiceProvider serviceProvider)
    {
        _proxyProvider = proxyProvider;
        _authorizedUser = authorizedUser;
        _serviceProvider = serviceProvider;
    }

    /// <summary>
    /// When the proxy returns null, an ApiException naming the setting is thrown instead, so
    /// callers never receive null.
    /// </summary>
    public async Task<UserSettings> GetUserSettings(int userId, string settingsName)
    {
        var userSettings = await _proxyProvider.Users.GetUserSettingsAsync(userId, settingsName) ??
                           throw new ApiException($"Setting '{settingsName}' not found");

        return userSettings;
    }

    /// <summary>
    /// Uses the host-level lookup and has the same not-found rule as GetUserSettings.
    /// </summary>
    public async Task<UserSettings> GetUserHostSettings(int userId, string settingsName)
    {
        var userSettings = await _proxyProvider.Users.GetUserHostSettingsAsync(userId, settingsName) ??
                           throw new ApiException($"Setting '{settingsName}' not found");

        return userSettings;
    }

    public async Task<TSettingsModel> GetUserSettings<TSettingsModel>(int userId, string settingsName) where TSettingsModel : PolicyUiBase
    {
        var settings = await GetUserSettings(userId, settingsName);
        var model = await GetUserSettings<TSettingsModel>(userId, settings);

        return model;
    }

    /// <summary>
    /// The order matters: SetUseExisting needs both the mapped model and its source record, and
    /// SetOverrideSettings runs last so its Source and OverrideEnabled replace whatever the mapper
    /// produced.
    /// </summary>
    public async Task<TSettingsModel> GetUserSettings<TSettingsModel>(int userId, UserSettings userSettings)
        where TSettingsModel : PolicyUiBase
    {
        var model = WebMapperDispatch.FromUserSettings<TSettingsModel>(userSettings);

        SecretSettingsRegistry.SetUseExisting(model, userSettings, userId);

        await SetOverrideSettings(userId, userSettings, model);

        return model;
    }

    /// <summary>
    /// Unlike the user-level typed read, this skips SetOverrideSettings, so Source and
    /// OverrideEnabled keep their mapped values.
    /// </summary>
    public async Task<TSettingsModel> GetUserHostSettings<TSettingsModel>(int userId, string settingsName)
        where TSettingsModel : PolicyUiBase
    {
        var userSettings = await GetUserHostSettings(userId, settingsName);
        var model = WebMapperDispatch.FromUserSettings<TSettingsModel>(userSettings);

        SecretSettingsRegistry.SetUseExisting(model, userSettings, userId);

        return model;
    }

    /// <summary>
    /// Builds the user's authorizer settings from the user's own record, then takes the owner
    /// policy's flags to decide what the user may change.
    /// </summary>
    public async Task<DocAuthorizerSettingsUi> GetAuthorizerSettings(int userId)
    {
        var authorizerPolicy = await _proxyProvider.Users.GetAuthorizerOwnerPolicyAsync() ??
                               throw new ApiException($"Setting '{UserSettings.AUTHORIZER_POLICY}' not found");

        var docPolicyUi = WebMapper.ToAccessToAuthorizerSettingsUi(authorizerPolicy);

        var userDocPolicy = await GetUserSettings(userId, UserSettings.AUTHORIZER_POLICY);
        var userAuthorizerDocPolicyUi = WebMapper.ToDocAuthorizerSettingsUi(userDocPolicy);
        // This flag always comes from the owner policy, never from the user's record.
        userAuthorizerDocPolicyUi.AllowDisableSendingAuthMessage = docPolicyUi.DocAllowToDisableSendingAuthorizationMes;

        var user = await _authorizedUser.GetUser();
        // Source is set to OverrideHost in every case, without the record-ownership check used in
        // SetOverrideSettings.
        userAuthorizerDocPolicyUi.Source = SettingsSource.OverrideHost;
        if (user.IsPeer)
        {
            var peerRoleService = _serviceProvider.GetRequiredService<PeerRoleService>();
            userAuthorizerDocPolicyUi.OverrideEnabled =
                await peerRoleService.HasPerm(user, TalleRex.Base.Access.PeerPerm.SettingsAuthSecurityAccess,
                    RoleAccessTypeUi.Write);
        }
        else
        {
            // For non-peers, an Administrator is always allowed to override; any other role is
            // allowed only when the owner policy enables peer override.
            userAuthorizerDocPolicyUi.OverrideEnabled = user.Role == UserRole.Administrator ||
                                                        docPolicyUi.DocEnableOverrideAuthorizerPeer;
        }

        return userAuthorizerDocPolicyUi;
    }

    /// <summary>
    /// Returns a freshly constructed model with no stored values; the record is fetched only to
    /// compute the override fields, and a missing record still throws.
    /// </summary>
    public async Task<TSettingsModel> GetEmptyUserSettings<TSettingsModel>(int userId, string settingsName)
        where TSettingsModel : PolicyUiBase
    {
        var settings = await GetUserSettings(userId, settingsName);
        var model = Activator.CreateInstance<TSettingsModel>();
        // Null is passed because no stored record backs this model's values.
        SecretSettingsRegistry.SetUseExisting(model, null, userId);

        await SetOverrideSettings(userId, settings, model);

        return model;
    }


    public async Task UpdateUserSettings(UserSettings userSettings, Control? currentControl = null, SettingsSource settingsSource = SettingsSource.None)
    {
        ValidateUserSettings(userSettings, currentControl, settingsSource);

        // For the platform source the record is replaced by one carrying only UserId and
        // SettingsName, so no settings values are sent.
        if (settingsSource is SettingsSource.platform)
            userSettings = new UserSettings
            {
                UserId = userSettings.UserId,
                SettingsName = userSettings.SettingsName
            };

        var page = currentControl?.Page;
        // Both the account policy page and the mail template page go to
        // UpdateUserAccountPolicySettingsAsync; a null control, or any other page, uses the
        // generic UpdateUserSettingsAsync.
        var response = await (page == Page.UserAccountPolicySettings
            ? _proxyProvider.Users.UpdateUserAccountPolicySettingsAsync(userSettings.UserId, userSettings)
            : page == Page.UserAccountMailTemplateSettings
                ? _proxyProvider.Users.UpdateUserAccountPolicySettingsAsync(userSettings.UserId, userSettings)
                : page == Page.Ecommerce
                    ? _proxyProvider.Users.UpdateEcommerceCreditSettingsAsync(userSettings.UserId, userSettings)
                    : _proxyProvider.Users.UpdateUserSettingsAsync(userSettings.UserId, userSettings));

        // The proxy reports failure in its response instead of throwing, so the response is
        // checked and turned into an ApiException.
        if (ApiExceptionHelper.IsError(response))
            throw ApiExceptionHelper.CreateApiException(response);
    }

    public async Task UpdateUserSettings<TSettingsModel>(int userId, string settingsName,
        TSettingsModel settingsModel, Control? currentControl = null) where TSettingsModel : PolicyUiBase
    {
        var userSettings = WebMapperDispatch.ToUserSettings(settingsModel);
        userSettings.UserId = userId;
        userSettings.SettingsName = settingsName;

        // The stored record is read only when its values will be kept; with the platform source
        // UpdateUserSettings discards them anyway.
        if (settingsModel.Source != SettingsSource.platform)
        {
            var storedSettings = await _proxyProvider.Users.GetUserSettingsAsync(userId, settingsName);
            SecretSettingsRegistry.RestoreStored(settingsModel, userSettings, storedSettings, userId);
            SecretSettingsRegistry.KeepUntouched(settingsModel.GetType(), userSettings, storedSettings, userId);
        }
        await UpdateUserSettings(userSettings, currentControl, settingsModel.Source);
    }
    
    /// <summary>
    /// Unlike UpdateUserSettings, this runs no validation or secret merging, and the proxy task is
    /// returned without checking its response.
    /// </summary>
    public Task UpdateAssetTypesSettings<TSettingsModel>(int userId, string settingsName, TSettingsModel? settingsModel, Control? currentControl)
        where TSettingsModel : PolicyUiBase
    {
        var userSettings = WebMapperDispatch.ToUserSettings(settingsModel);
        userSettings.UserId = userId;
        userSettings.SettingsName = settingsName;

        return _proxyProvider.Users.UpdateAssetTypesSettingsAsync(userSettings.UserId, userSettings);
    }

    public async Task ClearUserSettingsCache(int userId, string settingsName)
    {
        await _proxyProvider.Users.ClearUserSettingsCacheAsync(userId, settingsName);
    }

    /// <summary>
    /// The role comes from the logged-in peer when the target is the current user, and otherwise
    /// from a lookup by id.
    /// </summary>
    private async Task SetOverrideSettings<TSettingsModel>(int userId, UserSettings userSettings, 
        TSettingsModel model) where TSettingsModel : PolicyUiBase
    {
        var user = await _authorizedUser.GetUser();
        var userRole = 
            user.UserId == userId ?
                (await _proxyProvider.Users.GetCurrentLoggedPeerAsync()).Role
                :
                await _proxyProvider.Users.GetUserRoleByIdAsync(userId);
        
        // A record whose UserId differs from the requested user is treated as coming from the
        // platform.
        model.Source = userSettings.UserId == userId ? SettingsSource.OverrideHost : SettingsSource.platform;
        // Resellers can always override. The User role can override only the Azure and device
        // backup report policies. Any other role, such as Administrator, gets false here.
        model.OverrideEnabled = userRole == UserRole.Reseller ||
                                (userRole == UserRole.User &&
                                 (userSettings.SettingsName == UserSettings.AZURE_BACKUP_REPORT_POLICY ||
                                  userSettings.SettingsName == UserSettings.DEVICE_BACKUP_REPORT_POLICY));
    }

    /// <summary>
    /// Throws ArgumentNullException for a null record and ArgumentException for a blank name or a
    /// bad source and control pair.
    /// </summary>
    private static void ValidateUserSettings(UserSettings userSettings, Control? currentControl, SettingsSource settingsSource)
    {
        if (userSettings == null)
        {
            throw new ArgumentNullException(nameof(userSettings), $"'{nameof(userSettings)}' can not be null");
        }

        if (string.IsNullOrWhiteSpace(userSettings.SettingsName))
        {
            throw new ArgumentException($"'{nameof(userSettings)}.{nameof(userSettings.SettingsName)}' can not be null, empty or whitespace",
                nameof(userSettings));
        }

        // The defaults (None with a null control) pass; a control given together with source None
        // is rejected.
        if (settingsSource is SettingsSource.None && currentControl != null)
        {
            throw new ArgumentException($"'{nameof(settingsSource)}' can not be '{SettingsSource.None}' when '{nameof(currentControl)}' is not 'null'", nameof(settingsSource));
        }
    }
}
