/*
 * Exposes POST endpoints for a first-setup wizard, each a thin wrapper that forwards to the Auth
 * or System service of the injected proxy provider. The three Auth-backed endpoints allow
 * anonymous callers and pass along the requesting client's IP, while the rest require an
 * authenticated user. Results returned as error codes are checked with ApiExceptionHelper.IsError
 * and thrown as API exceptions, and thrown business errors are likewise rewrapped. Proxy settings
 * are copied field by field between the wire model and the provider's settings object, with the
 * password handled separately by SystemSecrets.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.OS;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.FirstSetup;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using SystemSettings = TalleRex.Core.WebPortal.Server.Services.Settings.SystemSettings;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.FirstSetup;

/// <summary>
/// The API for the First Setup view.
/// </summary>
[Authorize]
[Route("api/[controller]/[action]")]
[ApiController]
public class FirstSetupController(IProxyProvider proxyProvider) : ControllerBase, IFirstSetupController
{
    private readonly IProxyProvider _proxyProvider = proxyProvider;

    /// <summary>
    /// The first-setup credential change always targets this user id, whatever the caller sends.
    /// </summary>
    private const int USER_ADMIN_ID = 1;

    [AllowAnonymous]
    [HttpPost]
    public async Task ChangeUserFirstUsernameAndPassword(string username, string newPassword)
    {
        var clientIp = TalleRex.Core.WebPortal.Server.Helpers.HttpRequestHelper.GetClientIP(this.Request);
        // Username and password go to the Auth service as received; its returned code, not an
        // exception, signals failure and is checked below.
        var errorCode = await _proxyProvider.Auth.ChangeUserFirstUsernameAndPasswordAsync(USER_ADMIN_ID, username, newPassword, clientIp);

        if (ApiExceptionHelper.IsError(errorCode))
        {
            throw ApiExceptionHelper.CreateApiException(errorCode);
        }
    }

    [AllowAnonymous]
    [HttpPost]
    public async Task<PasswordPolicy> GetPasswordPolicy(int userId)
    {
        var clientIP = TalleRex.Core.WebPortal.Server.Helpers.HttpRequestHelper.GetClientIP(this.Request);
        try
        {
            // Failures from this call arrive as BusinessErrorException rather than as an error
            // code, so they are caught and converted to an API exception.
            var passwordPolicy = await _proxyProvider.Auth.GetFirstInstallPasswordPolicyAsync(userId, clientIP);
            return WebMapper.ToPasswordPolicy(passwordPolicy);
        }
        catch (TalleRex.Providers.Base.Common.BusinessErrorException ex)
        {
            throw ApiExceptionHelper.CreateApiException(ex);
        }
    }

    [AllowAnonymous]
    [HttpPost]
    public async Task<bool> IsFirstInstallCheck()
    {
        var clientIp = TalleRex.Core.WebPortal.Server.Helpers.HttpRequestHelper.GetClientIP(Request);
        // When no client IP can be determined, this short-circuits to false without calling the
        // Auth service.
        return clientIp != null && await _proxyProvider.Auth.IsFirstInstallAsync(clientIp);
    }

    [HttpPost]
    public async Task<ProxyStepModel> GetProxySettings()
    {
        //Get current values
        var settings = await _proxyProvider.System.GetProxySettingsAsync();

        //Map values
        var model = new ProxyStepModel
        {
            Enabled = settings.Enabled,
            Address = settings.Address,
            UseCredentials = settings.UseCredentials,
            UserName = settings.UserName
        };

        //Fill password
        SystemSettings.SystemSecrets.HideProxy(model, settings);

        return model;
    }

    [HttpPost]
    public async Task SetProxySettings(ProxyStepModel model)
    {
        // A null model still yields a default settings object, so a request without a body saves
        // defaults instead of failing.
        var proxySettings = model != null
            ? new TalleRex.Providers.Base.Common.ProxySettings
            {
                Enabled = model.Enabled,
                Address = model.Address,
                UseCredentials = model.UseCredentials,
                UserName = model.UserName
            }
            : new TalleRex.Providers.Base.Common.ProxySettings();

        if (model != null)
        {
            // The existing-password flag is passed as true only when UseExistingPassword, Enabled
            // and UseCredentials are all set; for example, Enabled true with UseCredentials false
            // passes false alongside model.Password.
            SystemSettings.SystemSecrets.SetProxyPassword(
                proxySettings,
                model.UseExistingPassword && model.Enabled && model.UseCredentials,
                model.Password);
        }

        //Save the new settings
        var errorCode = await _proxyProvider.System.SetProxySettingsAsync(proxySettings);

        if (ApiExceptionHelper.IsError(errorCode))
        {
            throw ApiExceptionHelper.CreateApiException(errorCode);
        }
    }

    [HttpPost]
    public async Task<UpdateStepModel> GetLatestVersionNumber()
    {
        var latestVersion = await _proxyProvider.System.GetLatestVersionNumberAsync();

        // The service reports failure by returning a result enum's numeric value as a string;
        // either of these two values becomes a CannotGetLatestApplianceVersion error, and any
        // other string is treated as the version.
        if (latestVersion == ((int)ES.Core.ServiceResults.FollowingsServiceResults.UnableToConnect).ToString() ||
            latestVersion == ((int)ES.Core.ServiceResults.FollowingsServiceResults.UnableToDetermine).ToString())
        {
            throw ApiExceptionHelper.CreateApiException((int)ES.Core.ServiceResults.FirstSetupServiceResults.CannotGetLatestApplianceVersion);
        }

        // Pairs the latest available version with the running application version so the client
        // can compare them.
        return new UpdateStepModel
        {
            LastVersion = latestVersion,
            AppVersion = Runtime.AppVersion
        };
    }

    [HttpPost]
    public async Task<bool> CheckHasCryptoKeyForUpgrade()
    {
        var hasCryptoKey = await _proxyProvider.System.CheckHasCryptoKeyForUpgradeAsync();
        return hasCryptoKey;
    }

    [HttpPost]
    public async Task<bool> AreAllPasswordsSalted()
    {
        var arePasswordSalted = await _proxyProvider.System.AreAllPasswordsSaltedAsync();
        return arePasswordSalted;
    }

    [HttpPost]
    public async Task SaltAllPasswords()
    {
        // Nothing is returned; any failure from the service propagates to the caller as thrown.
        await _proxyProvider.System.SaltAllPasswordsAsync();
    }

    [HttpPost]
    public async Task<bool> MasterKeyExists()
    {
        var masterKeyExists = await _proxyProvider.System.MasterKeyExistsAsync();
        return masterKeyExists;
    }

    [HttpPost]
    public async Task CreateMasterKey(string password)
    {
        try
        {
            await _proxyProvider.System.CreateMasterKeyAsync(password);
        }
        catch (Exception e)
        {
            // A message containing "Password validation failed", in any letter case, yields the
            // localized complexity message; every other exception yields the generic save-error
            // message, so the underlying exception text is not sent to the client.
            if (e.Message.Contains("Password validation failed", StringComparison.InvariantCultureIgnoreCase))
                throw ApiExceptionHelper.CreateApiException(new TalleRex.Providers.Base.Common.BusinessErrorException(new TalleRex.Providers.Base.Common.BusinessError[] { new() { Message = Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<FirstSetupController>(this, "FirstSetupWizard_EncryptionPassswordComplexity") } }));

            throw ApiExceptionHelper.CreateApiException(new TalleRex.Providers.Base.Common.BusinessErrorException(new TalleRex.Providers.Base.Common.BusinessError[] { new() { Message = Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<FirstSetupController>(this, "FirstSetupWizard_Enabled_Encryption_Settings_Save_Error") } }));
        }
    }
}
