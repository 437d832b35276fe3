/*
 * Lets API-key clients manage per-device entries behind the Passwords proxy: generating and
 * removing stored passwords by description, saving BitLocker recovery keys, and checking whether a
 * drive's key is stored. Each call uses the DeviceGuid from the base controller, and no action
 * takes a device id from the request. The remove and save actions log any exception before
 * rethrowing it, so the failure still reaches the client.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.ApiModel.Passwords;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.CustomAttributes;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using Log = TalleRex.Base.Log;

namespace TalleRex.WebDavPortal.Controllers.Api.v2;

public class PasswordManagerController : BaseApi2Controller
{
    private readonly IProxyProvider _proxyProvider;

    public PasswordManagerController(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task<string> GenerateOrganizationPassword(GenerateDeviceLocalAdminPasswordModel model)
    {
        var result = await _proxyProvider.Passwords.GenerateDevicePasswordAsync(DeviceGuid, model.Description, model.IsPrivate);
        return result;
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task RemoveDeviceLocalAdminPassword(RemoveDeviceLocalAdminPasswordModel model)
    {
        try
        {
            await _proxyProvider.Passwords.RemoveDevicePasswordAsync(DeviceGuid, model.Description);
        }
        catch (System.Exception ex)
        {
            Log.Log.WriteError(ex);
            throw;
        }
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task SaveBitLockerRecoveryKey(BitLockerRecoveryKeyInfo[] keys)
    {
        try
        {
            await _proxyProvider.Passwords.SaveBitLockerRecoveryKeysAsync(DeviceGuid, keys);
        }
        catch (System.Exception ex)
        {
            Log.Log.WriteError(ex);
            throw;
        }
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task<bool> IsBitLockerKeySaved([FromBody] string driveLetter)
    {
        var result = await _proxyProvider.Passwords.IsBitLockerKeySavedAsync(DeviceGuid, driveLetter, true);
        return result;
    }
}
