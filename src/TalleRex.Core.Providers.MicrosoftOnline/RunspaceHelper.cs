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

    /// <summary>
    /// Runs the script lines as one script (one line after another, sharing their variables) in the
    /// runspace, after importing the named modules (none for a bare script), and hands back what it wrote
    /// and the error records raised; a failed import runs nothing.
    /// </summary>
    public Collection<PSObject> ExecuteLocalScript(Runspace runspace, IEnumerable<string> scripts, out object[] errors, string[] modules)
    {
        if (modules != null && modules.Length > 0)
        {
            var import = new Command("Import-Module");
            import.Parameters.Add("Name", modules);
            ExecuteShellCommand(runspace, import, out errors);
            if (errors.Length > 0)
            {
                return new Collection<PSObject>();
            }
        }

        return runspace.ExecuteShellCommand(new[] { string.Join(Environment.NewLine, scripts) }, out errors);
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
