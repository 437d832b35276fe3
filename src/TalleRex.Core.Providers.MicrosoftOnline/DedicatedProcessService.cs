/*
 * Launches a separate pwsh.exe process whose custom pipe name is built from a prefix, a timestamp
 * and a suffix. The started instance is returned for the caller to own and dispose. A start
 * failure whose message names the executable is logged and rethrown, wrapped with a PATH hint.
 */
using System.Management.Automation.Runspaces;
using TalleRex.Base.Log;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public static class DedicatedProcessService
{
    public static PowerShellProcessInstance CreateDedicatedProcess(DateTime now, string prefix, string suffix)
    {
        var processInstance = new PowerShellProcessInstance();
        
        processInstance.Process.StartInfo.FileName = "pwsh.exe";
        processInstance.Process.StartInfo.ArgumentList.Add("-CustomPipeName");
        // The timestamp gives day, hour, minute and second with no separators. For example, prefix
        // "A", the 5th at 14:03:09, and suffix "x" give "A05140309_x".
        processInstance.Process.StartInfo.ArgumentList.Add($"{prefix}{now:ddHHmmss}_{suffix}");

        try
        {
            processInstance.Process.Start();
            return processInstance;
        }
        catch (Exception ex) when (ex.Message.Contains(processInstance.Process.StartInfo.FileName, StringComparison.InvariantCultureIgnoreCase))
        {
            // This runs only for exceptions whose message contains "pwsh.exe"; any other exception
            // propagates unchanged.
            processInstance.Dispose();

            var wrapException = new InvalidOperationException(
                "Can't start powershell 7+, please add path 'C:\\Program Files\\PowerShell\\7' or newer version to Environment Variable PATH", ex);
            Log.WriteError(wrapException);
            throw wrapException;
        }
    }
}
