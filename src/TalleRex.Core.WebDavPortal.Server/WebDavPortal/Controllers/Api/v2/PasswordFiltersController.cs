/*
 * Forwards password-filter calls from API-key clients to the backend PasswordFilter proxy and
 * returns its boolean answer unchanged. Each action first logs the user name and a fingerprint of
 * the supplied key, writing neither the key nor the password. It then copies the model's Key,
 * Password and UserName into the proxy's request type.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Server.ApiModel.Passwords;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Controllers.Api.Base;
using TalleRex.Core.WebDavPortal.Server.CustomAttributes;
using TalleRex.Core.WebDavPortal.Server.Helpers;
using TalleRex.EnterpriseServer.Base.PasswordFilter;
using Log = TalleRex.Base.Log;

namespace TalleRex.WebDavPortal.Controllers.Api.v2;

public class PasswordFiltersController : BaseApi2Controller
{
    private readonly IProxyProvider _proxyProvider;

    public PasswordFiltersController(IProxyProvider proxyProvider)
    {
        _proxyProvider = proxyProvider;
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task<bool> PasswordChangeNotify(PasswordFilteringModel model)
    {
        Log.Log.WriteInfo("PasswordChangeNotify Api2 [key " + SecretFingerprint.Of(model.Key) + "]: " + model.UserName);
        var result =
            await _proxyProvider.PasswordFilter.PasswordChangeNotifyAsync(new PasswordChangeNotifyRequestModel
            {
                Key = model.Key,
                Password = model.Password,
                Username = model.UserName
            });
        return result;
    }

    [HttpPost]
    [JwtAuthorize(AgentRoles.ApiKey)]
    public async Task<bool> PasswordFilter(PasswordFilteringModel model)
    {
        // Same flow as PasswordChangeNotify, but the request goes to PasswordFilterAsync, so the
        // returned bool is that call's result.
        Log.Log.WriteInfo("PasswordFilter Api2 [key " + SecretFingerprint.Of(model.Key) + "]: " + model.UserName);
        var result =
            await _proxyProvider.PasswordFilter.PasswordFilterAsync(new PasswordFilterRequestModel
            {
                Key = model.Key,
                Password = model.Password,
                Username = model.UserName
            });
        return result;
    }
}
