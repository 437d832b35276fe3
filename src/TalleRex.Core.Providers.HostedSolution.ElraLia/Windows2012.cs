using System.Collections.ObjectModel;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Runtime.Versioning;
using TalleRex.Base.Log;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Providers.HostedSolution.ElraLia
{
    /// <summary>
    /// Windows Server 2012 file server: folders, FSRM quotas, NTFS permissions and audit rules, and
    /// the PowerShell runspaces the storage providers run their cmdlets in. With RemoteServer set,
    /// cmdlets run on that server over WinRM and local paths (D:\...) go to its administrative
    /// shares (\\server\D$\...); without it, both work on this machine.
    /// </summary>
    [SupportedOSPlatform("windows")]
    public partial class Windows2012 : HostingServiceProviderBase
    {
        private AdController adController;

        /// <summary>The file server the next operations go to; null or empty for this machine.</summary>
        public string RemoteServer { get; set; }

        public bool IsRemoteServer => !string.IsNullOrEmpty(RemoteServer);

        public RemoteServerSettings ServerSettings { get; set; } = new RemoteServerSettings();

        /// <summary>
        /// Active Directory of the server's domain, reached through the domain controller the
        /// provider settings name (PrimaryDomainController), or any one when none is named.
        /// </summary>
        public AdController AdController
        {
            get => adController ??= new AdController(() => new ActiveDirectoryManager(ProviderSettings["PrimaryDomainController"]));
            set => adController = value;
        }

        public override bool IsInstalled()
        {
            return OperatingSystem.IsWindows();
        }

        #region Runspace

        /// <summary>A runspace on RemoteServer when one is set, else on this machine.</summary>
        protected Runspace OpenRunspace()
        {
            if (IsRemoteServer)
                return OpenRemoteRunspace(RemoteServer);

            var runSpace = RunspaceFactory.CreateRunspace(InitialSessionState.CreateDefault());
            runSpace.Open();
            return runSpace;
        }

        /// <summary>A runspace on the server over WinRM, as the account this process runs as.</summary>
        protected Runspace OpenRemoteRunspace(string serverName)
        {
            var connection = new WSManConnectionInfo { ComputerName = serverName };
            var runSpace = RunspaceFactory.CreateRunspace(connection);
            runSpace.Open();
            return runSpace;
        }

        protected void CloseRunspace(Runspace runSpace)
        {
            try
            {
                if (runSpace != null && runSpace.RunspaceStateInfo.State == RunspaceState.Opened)
                    runSpace.Close();
                runSpace?.Dispose();
            }
            catch (Exception ex)
            {
                Log.WriteError("Runspace error", ex);
            }
        }

        /// <summary>
        /// Runs the command in the runspace given, or in one opened (and closed) for it. An error
        /// the command writes throws unless skipErrors.
        /// </summary>
        protected Collection<PSObject> ExecuteCommand(Command cmd, Runspace runSpace = null, bool skipErrors = false)
        {
            var ownRunspace = runSpace == null;
            try
            {
                runSpace ??= OpenRunspace();
                var result = ExecuteCommandReturnErrors(runSpace, cmd, out var errors);

                if (!skipErrors && errors.Length > 0)
                    throw new Exception($"{cmd.CommandText} error(s): " + string.Join("; ", errors));

                return result;
            }
            finally
            {
                if (ownRunspace)
                    CloseRunspace(runSpace);
            }
        }

        protected Collection<PSObject> ExecuteCommandSkipErrors(Runspace runSpace, Command cmd)
        {
            return ExecuteCommandReturnErrors(runSpace, cmd, out _);
        }

        /// <summary>
        /// Runs the command and hands back the ErrorRecords it wrote instead of throwing them.
        /// </summary>
        protected Collection<PSObject> ExecuteCommandReturnErrors(Runspace runSpace, Command cmd, out object[] errors)
        {
            Log.WriteStart("ExecuteCommand {0}", cmd.CommandText);

            using var pipeLine = runSpace.CreatePipeline();
            pipeLine.Commands.Add(cmd);
            var results = pipeLine.Invoke();

            errors = pipeLine.Error?.Count > 0
                ? pipeLine.Error.ReadToEnd().Select(e => e is PSObject p ? p.BaseObject : e).ToArray()
                : Array.Empty<object>();

            foreach (var error in errors)
                Log.WriteWarning("Runspace error: {0}", error);

            Log.WriteEnd("ExecuteCommand {0}", cmd.CommandText);
            return results;
        }

        /// <summary>
        /// Runs the lines as one script in a runspace of its own (so variables set by one line are
        /// seen by the next); an error it writes throws.
        /// </summary>
        protected Collection<PSObject> ExecuteScript(string[] scripts)
        {
            var runSpace = OpenRunspace();
            try
            {
                var cmd = new Command(string.Join(Environment.NewLine, scripts), true);
                return ExecuteCommand(cmd, runSpace);
            }
            finally
            {
                CloseRunspace(runSpace);
            }
        }

        /// <summary>The value of the object's property or member, null for a missing object or name.</summary>
        protected static object GetPSObjectProperty(PSObject obj, string name)
        {
            return obj?.Members[name]?.Value;
        }

        /// <summary>
        /// The drive letters (as "E:") no file system drive of the server uses, from C: to Z:.
        /// </summary>
        protected string[] GetFreeDriveLetters()
        {
            var cmd = new Command("Get-PSDrive");
            cmd.Parameters.Add("PSProvider", "FileSystem");

            var used = ExecuteCommand(cmd)
                .Select(d => Convert.ToString(GetPSObjectProperty(d, "Name")))
                .Where(n => !string.IsNullOrEmpty(n))
                .ToHashSet(StringComparer.OrdinalIgnoreCase);

            return Enumerable.Range('C', 'Z' - 'C' + 1)
                .Select(c => ((char)c).ToString())
                .Where(l => !used.Contains(l))
                .Select(l => l + ":")
                .ToArray();
        }

        #endregion
    }
}
