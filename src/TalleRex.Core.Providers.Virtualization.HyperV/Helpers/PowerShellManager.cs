using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace TalleRex.Core.Providers.Virtualization.HyperV.Helpers;

/// <summary>
/// One PowerShell runspace for a provider operation, with the given modules imported. With a
/// computer name it either opens the runspace on that computer over WinRM (remoteRunspace) or
/// runs locally and passes -ComputerName to the commands that ask for it. Dispose it when done.
/// </summary>
public sealed class PowerShellManager : IDisposable
{
    private readonly Runspace _runspace;
    private readonly bool _remoteRunspace;

    /// <summary>The computer the commands act on; null or empty for the local one.</summary>
    public string? ComputerName { get; }

    public PowerShellManager(PSCredential? credential, string? computerName, string[]? modules = null,
        bool remoteRunspace = false)
    {
        ComputerName = computerName;
        _remoteRunspace = remoteRunspace && !string.IsNullOrEmpty(computerName);

        if (_remoteRunspace)
        {
            var connection = new WSManConnectionInfo { ComputerName = computerName, Credential = credential };
            _runspace = RunspaceFactory.CreateRunspace(connection);
        }
        else
        {
            _runspace = RunspaceFactory.CreateRunspace();
        }
        _runspace.Open();

        if (modules is { Length: > 0 })
        {
            var import = new Command("Import-Module");
            import.Parameters.Add("Name", modules);
            Execute(import);
        }
    }

    /// <summary>
    /// Runs the command and returns its output. With addComputerNameParameter, a local runspace
    /// that targets another computer adds -ComputerName. An error the command writes throws.
    /// </summary>
    public Collection<PSObject> Execute(Command command, bool addComputerNameParameter = false)
    {
        if (addComputerNameParameter && !_remoteRunspace && !string.IsNullOrEmpty(ComputerName)
            && !command.Parameters.Any(p => string.Equals(p.Name, "ComputerName", StringComparison.OrdinalIgnoreCase)))
        {
            command.Parameters.Add("ComputerName", ComputerName);
        }

        HyperVLog.DebugCommand(command);

        using var powerShell = System.Management.Automation.PowerShell.Create();
        powerShell.Runspace = _runspace;
        powerShell.Commands.AddCommand(command);
        var results = powerShell.Invoke();

        if (powerShell.HadErrors && powerShell.Streams.Error.Count > 0)
        {
            var error = powerShell.Streams.Error[0];
            throw new InvalidOperationException(
                $"{command.CommandText} failed: {error.Exception?.Message ?? error.ToString()}", error.Exception);
        }
        return results;
    }

    public void Dispose() => _runspace.Dispose();
}
