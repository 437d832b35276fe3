using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;

namespace TalleRex.Core.Providers.MicrosoftOnline;

/// <summary>
/// Base of the local PowerShell helpers: opens a default runspace (no modules imported), runs a
/// command in it handing back its error records, and closes it (a null runspace is ignored, so it can
/// be called from a finally block after a failed open).
/// </summary>
public class RunspaceHelper
{
    protected Runspace OpenRunspace()
    {
        var runspace = RunspaceFactory.CreateRunspace(InitialSessionState.CreateDefault());
        runspace.Open();
        return runspace;
    }

    public Collection<PSObject> ExecuteShellCommand(Runspace runspace, Command command, out object[] errors)
    {
        return runspace.ExecuteShellCommand(command, false, null, out errors);
    }

    public void CloseRunspace(Runspace? runspace)
    {
        if (runspace == null)
        {
            return;
        }

        if (runspace.RunspaceStateInfo.State == RunspaceState.Opened)
        {
            runspace.Close();
        }

        runspace.Dispose();
    }
}
