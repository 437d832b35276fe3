using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net;
using System.Net.Sockets;

namespace TalleRex.Core.Providers.Web.IIs.Common;

/// <summary>
/// Base of the services that change the server itself rather than the IIS configuration: they run
/// PowerShell commands in a local runspace.
/// </summary>
[global::System.Runtime.Versioning.SupportedOSPlatform("windows")]
public class SystemScopeService
{
    protected static Collection<PSObject> ExecuteCommand(Command command)
    {
        using var runspace = RunspaceFactory.CreateRunspace();
        runspace.Open();
        using var pipeline = runspace.CreatePipeline();
        pipeline.Commands.Add(command);
        return pipeline.Invoke();
    }

    /// <summary>
    /// The server's first IPv4 address that is not a loopback address.
    /// </summary>
    protected static string GetLocalIpAddress()
    {
        return Dns.GetHostAddresses(Dns.GetHostName())
            .First(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a)).ToString();
    }
}
