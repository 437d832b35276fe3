/*
 * Exposes the runtime's shells through static members and forwards each call and callback property
 * to the default shell, which is read again from OS.Runtime.OS on every access. Remote sessions
 * open over WinRM PowerShell or over SSH, and Remote chooses between the two.
 */
using System;
using TalleRex.Base.Installers.OSPackages;
using TalleRex.Base.OS.Contracts;
using TalleRex.Providers.Base.Core;

namespace TalleRex.Base.Shell
{
    public class Shell
    {
        public static IOSShell Default => OS.Runtime.OS.DefaultShell;
        public static PowerShell PowerShell => OS.Runtime.OS.PowerShell;
        public static CmdShell Cmd => OS.Runtime.OS.Cmd;
        public static BashShell Bash => OS.Runtime.OS.Bash;

        /// <summary>
        /// Each Has flag reads its shell property again, so it always matches the runtime's current
        /// value.
        /// </summary>
        public static bool HasPowershell => PowerShell != null;
        public static bool HasCmd => Cmd != null;
        public static bool HasBash => Bash != null;

        /// <summary>
        /// Get and set both reach whichever shell Default returns at that moment; this class stores
        /// none of the handlers itself.
        /// </summary>
        public static Action<int> Progress { get => Shell.Default.OnProgress; set => Shell.Default.OnProgress = value; }
        public static Action<string> Output { get => Shell.Default.OnOutput; set => Shell.Default.OnOutput = value; }
        public static Action<string> Error { get => Shell.Default.OnError; set => Shell.Default.OnError = value; }

        public static bool Success => Default.Success;
        public static string Outputs => Default.Outputs;
        public static string Errors => Default.Errors;

        public static IOSShell Open() => Default.Open();
        public static string Execute(string cmd, string args, string outputFile = null, bool append = false) => Default.Execute(cmd, args, outputFile, append);
        public static string Run(string scriptcontent, string outputFile = null, bool append = false) => Default.Run(scriptcontent, outputFile, append);

        public static IRemoteShell RemoteSshShell(string url, string user, string password = null, string certificateFile = null)
        {
            // The SSH shell is built from its type name; if it reports that it is not connected,
            // it is dropped and null is returned.
            IRemoteShell rt = Types.New<IRemoteShell>("TalleRex.Core.SSH.SshShell", url, user, password, certificateFile);
            if (!rt.IsConnected)
                return null;
            return rt;
        }

        /// <summary>
        /// When the echo check fails, the underlying call disposes the runspace and then throws.
        /// </summary>
        public static PowerShell RemotePowerShell(string url, string user, string password = null, string certificateFile = null)
            => TalleRex.Base.Shell.PowerShell.Remote(url, user, password, certificateFile);

        public static IRemoteShell Remote(string url, string user, string password = null, string certificateFile = null)
        {
            // SSH is tried only when this returns null; any exception thrown here goes straight to
            // the caller.
            IRemoteShell rt = RemotePowerShell(url, user, password, certificateFile);
            if (rt != null)
            {
                return rt;
            }
            return RemoteSshShell(url, user, password, certificateFile);
        }
    }
}
