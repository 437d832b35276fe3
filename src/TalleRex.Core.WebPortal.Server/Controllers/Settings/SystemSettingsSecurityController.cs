/*
 * Serves the security-improvement actions of the system settings. Every action is an authorized
 * POST and delegates to Proxies.System. GetSecurityImprovementModel queries master-key existence,
 * the two encryption-conversion states, maintenance mode, password salting and whether field
 * encryption is running, then derives the UI flags from them. CreateMasterKey and
 * EncryptMoreFields run their operation and then rebuild that model, so the caller gets the
 * updated state in the same response.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

[ApiController]
[Route("api/Settings/[controller]/[action]")]
[Authorize()]
public class SystemSettingsSecurityController : ControllerBaseExt, ISystemSettingsSecurityController
{
    public SystemSettingsSecurityController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    [HttpPost]
    public async Task<SecurityImprovementModel> GetSecurityImprovementModel()
    {
        var model = new SecurityImprovementModel();

        // The three states are awaited one after another, and all the flags below are derived from
        // them.
        var masterKeyExists = await Proxies.System.MasterKeyExistsAsync();
        var isEncryptionConverted = await Proxies.System.IsSQLEncryptionConvertedAsync();
        var isMoreEncryptionConverted = await Proxies.System.IsMoreFieldsEncryptedAsync();

        // Of the create, convert, convert-more and converted flags, exactly one is true for any
        // input. No key gives create. A key without conversion gives convert. Conversion without
        // the extra fields gives convert-more. Both conversions give converted.
        model.SecurityCreateEncryptionVisible = !masterKeyExists;
        // Backup is offered whenever a master key exists, whatever the conversion state.
        model.SecurityBackupEncryptionVisible = masterKeyExists;
        model.SecurityConvertEncryptionVisible = masterKeyExists && !isEncryptionConverted;
        model.SecurityConvertMoreFieldsVisible = masterKeyExists && isEncryptionConverted && !isMoreEncryptionConverted;
        // Converting more fields is enabled only while the system reports
        // MaintenanceMode.Maintenance.
        model.ConvertMoreFieldsEnabled = await Proxies.System.GetMaintenanceModeAsync() == MaintenanceMode.Maintenance;
        model.SecurityConvertedEncryptionVisible = masterKeyExists && isEncryptionConverted && isMoreEncryptionConverted;
        // The salting option is shown whenever AreAllPasswordsSaltedAsync returns false.
        model.SecuritySaltedPasswordsVisible = ! await Proxies.System.AreAllPasswordsSaltedAsync();
        model.IsEncryptMoreFieldsRunning = await Proxies.System.IsEncryptMoreFieldsRunningAsync();

        return model;
    }
    [HttpPost]
    public async Task SaltAllPasswords()
    {
        await Proxies.System.SaltAllPasswordsAsync();
    }

    [HttpPost]
    public async Task<SecurityImprovementModel> CreateMasterKey(string passwordString)
    {
        await Proxies.System.CreateMasterKeyAsync(passwordString);
        // The model is rebuilt after the key is created, so the create flag turns off and the
        // backup and convert flags come on in one round trip.
        var result = await GetSecurityImprovementModel();
        return result;
    }
    [HttpPost]
    public async Task<bool> AreAllPasswordsSalted()
    {
        var result = await Proxies.System.AreAllPasswordsSaltedAsync();
        return result;
    }

    [HttpPost]
    public async Task ConvertEncryption()
    {
        await Proxies.System.ConvertEncryptedsAsync();
    }

    [HttpPost]
    public async Task<SecurityImprovementModel> EncryptMoreFields()
    {
        await Proxies.System.EncryptMoreFieldsAsync();
        var result = await GetSecurityImprovementModel();
        return result;
    }
}
