using Microsoft.Web.Administration;

namespace TalleRex.Core.Providers.Web.IIs.Common;

/// <summary>
/// Base of the IIS configuration services: each call opens its own ServerManager over the server's
/// applicationHost configuration, which the caller disposes.
/// </summary>
[global::System.Runtime.Versioning.SupportedOSPlatform("windows")]
public class ConfigurationModuleService
{
    public ServerManager GetServerManager()
    {
        return new ServerManager();
    }
}
