using System.Diagnostics;
using TalleRex.Base.OS;

namespace TalleRex.Base.Utilities
{
    public static partial class FileUtils
    {
        /// <summary>
        /// Runs the program with the arguments and returns what it wrote to standard output; a
        /// non-zero exit code throws with what it wrote to standard error.
        /// </summary>
        public static string ExecuteSystemCommand(string path, string arguments)
        {
            var shell = Runtime.OS.DefaultShell.Open();
            string output = shell.Execute(path, arguments);
            if (shell.ExitCode != 0)
                throw new InvalidOperationException($"{path} {arguments} exited with code {shell.ExitCode}: {shell.Errors}");
            return output;
        }

        /// <summary>
        /// Runs the command line through cmd.exe and returns its standard output; a command still
        /// running after the timeout (milliseconds) is killed and throws.
        /// </summary>
        public static string ExecuteCmdCommand(string command, int timeout)
        {
            var startInfo = new ProcessStartInfo("cmd.exe", $"/c {command}")
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true
            };
            using var process = Process.Start(startInfo)!;
            var output = process.StandardOutput.ReadToEndAsync();
            if (!process.WaitForExit(timeout))
            {
                process.Kill(true);
                throw new TimeoutException($"cmd.exe /c {command} did not finish in {timeout} ms");
            }
            return output.Result;
        }
    }
}
