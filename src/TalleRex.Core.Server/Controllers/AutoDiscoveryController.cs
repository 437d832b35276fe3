/*
 * Serves discovery and identity queries about this server as authorized POST actions. Each action
 * forwards to AutoDiscoveryHelper or the OS runtime helpers, or returns a fixed value, and none of
 * them read the provider settings header.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Core.Web;
using TalleRex.Core.Server.Helpers;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Server.Controllers;

[Authorize]
[Route("[controller]/[action]")]
public class AutoDiscoveryController : ApiControllerBase
{
    public AutoDiscoveryController(IServiceProvider serviceProvider) : base(serviceProvider)
    {
    }

    [HttpPost]
    public BoolResult IsInstalled(string providerName)
    {
        // An empty or unknown provider name does not throw. It comes back as a BoolResult whose
        // error codes explain the failure.
        return AutoDiscoveryHelper.IsInstalled(providerName);
    }

    [HttpPost]
    public string GetServerVersion()
    {
        return AutoDiscoveryHelper.GetServerVersion();
    }

    [HttpPost]
    public ServerConnectionInfoInstance GetServerInfo()
    {
        return AutoDiscoveryHelper.GetServerInfo();
    }

    [HttpPost]
    public string GetServerSID()
    {
        return OS.Runtime.OS.GetMachineSid();
    }

    [HttpPost]
    public Guid? GetServerGuid()
    {
        return OS.Runtime.OS.GetMachineGuid();
    }

    [HttpPost]
    public bool IsAzure()
    {
        return false;
    }

    /// <summary>
    /// The action has no body, so it succeeds only when the class-level [Authorize] check passes.
    /// That lets a caller use it to test its credentials.
    /// </summary>
    [HttpPost]
    public void AuthenticationCheck()
    {
        // do nothing
    }
}
