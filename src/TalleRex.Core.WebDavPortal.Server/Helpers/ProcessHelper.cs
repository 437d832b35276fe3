/*
 * Starts an external program with caller-chosen start options. When standard output is redirected,
 * it reads that output to the end and returns it; otherwise it returns null right after launch
 * without waiting. Any exception is rethrown wrapped in a plain Exception with the same message.
 */
using System.Diagnostics;

namespace TalleRex.Core.WebDavPortal.Server.Helpers
{
    public static class ProcessHelper
    {
        public static string? StartProcess(string fileName, string arguments,
            ProcessWindowStyle windowStyle, bool createNoWindow, bool useShellExecute,
            bool redirectStandardOutput)
        {
            try
            {
                var output = string.Empty;
                var processInfo = new ProcessStartInfo
                {
                    Arguments = arguments,
                    WindowStyle = windowStyle,
                    CreateNoWindow = createNoWindow,
                    FileName = fileName,
                    UseShellExecute = useShellExecute,
                    RedirectStandardOutput = redirectStandardOutput,
                };

                // Redirection requires useShellExecute to be false; otherwise Process.Start
                // throws, and this surfaces as the wrapped exception.
                if (redirectStandardOutput)
                {
                    using var process = Process.Start(processInfo);
                    // Process.Start can return null, in which case the empty string is returned.
                    if (process is not null)
                    {
                        using var reader = process.StandardOutput;
                        // ReadToEnd blocks until the process closes its output, usually when it
                        // exits.
                        var output1 = reader.ReadToEnd();
                        output += output1;
                    }

                    return output;
                }

                // Only the Process handle is disposed; the launched program keeps running.
                Process.Start(processInfo)?.Dispose();
                return null;
            }
            catch (Exception ex)
            {
                // The original exception becomes InnerException, so callers see the type Exception
                // rather than the specific one.
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
