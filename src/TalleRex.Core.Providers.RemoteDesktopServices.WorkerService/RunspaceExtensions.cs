using System.Collections;
using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace TalleRex.Core.Providers.RemoteDesktopServices.Windows.Internal;

/// <summary>Runs one PowerShell command on a remote server through an open local runspace.</summary>
public static class RunspaceExtensions
{
	/// <summary>
	/// Sends the command with its named parameters to <paramref name="server"/> by Invoke-Command and
	/// returns what it wrote; an error that the remote command reports is thrown to the caller.
	/// </summary>
	public static Collection<PSObject> ExecuteRemoteShellCommand(this Runspace runSpace, string server, Command command)
	{
		Hashtable parameters = new();
		foreach (CommandParameter parameter in command.Parameters)
			parameters[parameter.Name] = parameter.Value;

		using System.Management.Automation.PowerShell shell = System.Management.Automation.PowerShell.Create();
		shell.Runspace = runSpace;
		shell.AddCommand("Invoke-Command")
			.AddParameter("ComputerName", server)
			.AddParameter("ScriptBlock", ScriptBlock.Create("param($name, $parameters) & $name @parameters"))
			.AddParameter("ArgumentList", new object[] { command.CommandText, parameters });
		Collection<PSObject> result = shell.Invoke();
		if (shell.HadErrors && shell.Streams.Error.Count > 0)
			throw shell.Streams.Error[0].Exception;
		return result;
	}
}
