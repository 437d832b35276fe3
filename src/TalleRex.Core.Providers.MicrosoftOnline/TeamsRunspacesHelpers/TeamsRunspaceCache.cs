/*
 * Supplies PowerShell runspaces signed in to Microsoft Teams, as a specialisation of
 * RunspaceCacheTemplate keyed by a string. CreateCachedRunspace makes the entry for a key,
 * optionally with its own PowerShell process. CreateRunSpace later fills it: it opens a runspace
 * either in this process with the MicrosoftTeams module preloaded, or inside the entry's process
 * with the module imported by script. It then connects with the tenant's certificate.
 * DisconnectAction signs a runspace out. On any connection or import failure the half-built
 * runspace is disposed before the exception propagates.
 */
using System;
using System.Linq;
using System.Net.Http;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Exceptions;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.PowerShell;
using NodaTime;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace TalleRex.Core.Providers.MicrosoftOnline.TeamsRunspacesHelpers
{
    public class TeamsRunspaceCache : RunspaceCacheTemplate
    {
        /// <summary>
        /// Used only to stamp a dedicated process with the current local time when an entry is
        /// created.
        /// </summary>
        private readonly IClock _clock;

        /// <summary>
        /// Read both when an entry is created and when its runspace is opened, so it decides
        /// whether an entry gets a process and whether the runspace runs out of process.
        /// </summary>
        internal bool UseDedicatedProcessesForPowerShell { set; get; }

        public TeamsRunspaceCache(IMemoryCache cache, IClock clock) : base(clock)
        {
            _clock = clock;
        }

        /// <summary>
        /// Signs the runspace out of Teams; Confirm is set to false so no confirmation prompt can
        /// stall the non-interactive runspace.
        /// </summary>
        protected override void DisconnectAction(CachedRunspace cachedRunspace)
        {
            if (cachedRunspace == null)
            {
                throw new ArgumentNullException("cachedRunspace");
            }

            Command cmd = new Command("Disconnect-MicrosoftTeams");
            cmd.Parameters.Add("Confirm", false);
            cachedRunspace.Runspace.ExecuteShellCommand(cmd);
        }

        protected override CachedRunspace CreateCachedRunspace(string key)
        {
            return new CachedRunspace(key)
            {
                Process = UseDedicatedProcessesForPowerShell
                    ? DedicatedProcessService.CreateDedicatedProcess(
                        _clock.GetCurrentInstant().ToDateTimeOffset().LocalDateTime, "T",
                        key?.Replace("@", "_", StringComparison.InvariantCultureIgnoreCase)
                            .Replace(".", "_", StringComparison.InvariantCultureIgnoreCase)
                    )
                    : null
            };
        }

        /// <summary>
        /// Checks the credentials and entry, opens a runspace and runs Connect-MicrosoftTeams with
        /// a certificate built from the Base64 data. It returns the open runspace, and the caller
        /// keeps it. An empty certificate fails with ItemNotFoundException before any runspace is
        /// opened.
        /// </summary>
        public Runspace CreateRunSpace(TeamsCredentials credentials, IHttpClientFactory httpClientFactory, CachedRunspace crs)
        {
            if (credentials == null)
            {
                throw new ArgumentNullException("credentials");
            }

            if (credentials.TenantCertificateBase64.IsNullOrEmpty())
            {
                throw new ItemNotFoundException("Can't connect to Teams because Tenant Application Certificate is empty");
            }

            if (crs == null)
            {
                throw new ArgumentNullException(nameof(crs));
            }

            Runspace runspace = UseDedicatedProcessesForPowerShell
                ? OpenOutOfProcessRunspace(crs.Process)
                : OpenRunSpace(new[] { "MicrosoftTeams" });

            try
            {
                // Invalid Base64 throws FormatException here, which the catch below wraps with the
                // application id.
                byte[] certificateBytes = Convert.FromBase64String(credentials.TenantCertificateBase64);
                // The certificate is built inside the runspace from raw bytes; no Password
                // parameter is added, so $Password is $null in the script.
                PSCommand psCommand = new PSCommand().AddScript(@"Param($CertificateData, $Password, $AppId, $TenantId)
                $cert = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2($CertificateData, $Password)
                Connect-MicrosoftTeams -Certificate $cert -ApplicationId $AppId -TenantId $TenantId");

                psCommand.AddParameter("AppId", credentials.TenantApplicationId);
                psCommand.AddParameter("CertificateData", certificateBytes);
                psCommand.AddParameter("TenantId", credentials.TenantId);

                using (global::System.Management.Automation.PowerShell powerShell = global::System.Management.Automation.PowerShell.Create(runspace))
                {
                    powerShell.Commands = psCommand;
                    // Non-terminating errors from Connect-MicrosoftTeams do not throw from Invoke,
                    // so the Error stream is checked and only its first record is reported.
                    powerShell.Invoke();

                    var errors = powerShell.Streams.Error.ReadAll();

                    if (errors.Any())
                    {
                        throw new BasePanelException($"TenantApplicationId '{credentials.TenantApplicationId}'; {errors[0].ToString()}");
                    }
                }
            }
            catch (Exception e)
            {
                // This catch also receives the exception thrown above for error records, so that
                // message ends up nested in this one; the runspace is closed and disposed so a
                // failed connection is not returned or kept open.
                runspace.Close();
                runspace.Dispose();

                throw new BasePanelException("Can't connect to Teams using this data: ApplicationId='" + credentials.TenantApplicationId + "'; " + e.Message, e);
            }

            return runspace;
        }

        private static Runspace OpenRunSpace(string[] importModules)
        {
            InitialSessionState initialSessionState = InitialSessionState.CreateDefault();
            // Unrestricted is needed so module scripts are not blocked by the host's execution
            // policy (Windows only: PowerShell elsewhere has none and refuses to set one).
            if (OperatingSystem.IsWindows())
                initialSessionState.ExecutionPolicy = ExecutionPolicy.Unrestricted;

            // Importing through the initial state loads MicrosoftTeams before the runspace opens,
            // so the connect script can call its cmdlets.
            initialSessionState.ImportPSModule(importModules);

            Runspace runspace = RunspaceFactory.CreateRunspace(initialSessionState);
            runspace.Open();
            return runspace;
        }

        /// <summary>
        /// Opens a runspace hosted in the given process with an empty type table and imports
        /// MicrosoftTeams by script. Any error from the import is raised as PowerShellException.
        /// </summary>
        private static Runspace OpenOutOfProcessRunspace(PowerShellProcessInstance process)
        {
            Runspace runspace = RunspaceFactory.CreateOutOfProcessRunspace(
                new TypeTable(Enumerable.Empty<string>()),
                process
            );

            try
            {
                runspace.Open();

                string[] scriptLines = new[]
                {
                    string.Concat("Import-Module ", "MicrosoftTeams")
                };
                object[] errors;

                runspace.ExecuteShellCommand(scriptLines, out errors);

                if (errors.Any())
                {
                    throw new PowerShellException(errors);
                }

                return runspace;
            }
            catch
            {
                // On failure both the process and the runspace are disposed and the original
                // exception is rethrown with its stack intact.
                process?.Dispose();
                runspace.Dispose();
                throw;
            }
        }
    }
}
