/*
 * Builds PowerShell runspaces with the ExchangeOnlineManagement module loaded, either in-process
 * or in a separate PowerShell process. It then signs one in to Security & Compliance through
 * Connect-IPPSSession with certificate app-only credentials. Callers first open a runspace with
 * one of the two factory methods and then call ConnectIppsSession on it. The caller owns the
 * returned runspace and must dispose it.
 */
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using System;
using System.Linq;
using System.Management.Automation.Runspaces;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using Microsoft.PowerShell;

namespace TalleRex.Core.Providers.MicrosoftOnline.SecurityCompliance
{
    public static class IppsRunspaceExtensions
    {
        public static Runspace OpenRunspaceForIpps()
        {
            InitialSessionState sessionState = InitialSessionState.CreateDefault();
            // Execution policy is relaxed only while the module import is queued. It is then set
            // to RemoteSigned for whatever runs later in the session.
            // PowerShell off Windows has no execution policies: a session given one throws PlatformNotSupportedException on Open.
            if (OperatingSystem.IsWindows())
                sessionState.ExecutionPolicy = ExecutionPolicy.Unrestricted;
            // ImportPSModule only queues the module. The import actually runs during Open.
            sessionState.ImportPSModule(new[] { "ExchangeOnlineManagement" });
            if (OperatingSystem.IsWindows())
                sessionState.ExecutionPolicy = ExecutionPolicy.RemoteSigned;
            // Without this, a failed module import during Open would leave an open runspace that
            // lacks the cmdlets.
            sessionState.ThrowOnRunspaceOpenError = true;
            Runspace runSpace = RunspaceFactory.CreateRunspace(sessionState);
            runSpace.Open();
            return runSpace;
        }
        public static Runspace OpenOutOfProcessRunspaceForIpps(this PowerShellProcessInstance process)
        {
            // The empty TypeTable means no extended type data is loaded for deserializing objects
            // from the child process.
            Runspace runSpace = RunspaceFactory.CreateOutOfProcessRunspace(new TypeTable(Enumerable.Empty<string>()), process);
            try
            {
                runSpace.Open();
                // Due to module auto-detection bug of Runspace, must initialize module here
                runSpace.ExecuteShellCommand(
                    new[] { "Import-Module ExchangeOnlineManagement" },
                    out object[] errors);

                // Errors written while importing do not throw by themselves, so any of them is
                // turned into a PowerShellException here.
                if (errors.Any())
                    throw new PowerShellException(errors);

                return runSpace;
            }
            catch
            {
                // The runspace is disposed on every failure after creation so the out-of-process
                // session is not leaked. The bare throw then keeps the original stack.
                runSpace?.Dispose();
                throw;
            }
        }
        public static void ConnectIppsSession(this Runspace runSpace,
            ExchangeOnlineCredentialsCore credentials, string[] commandNames)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));

            // Convert.FromBase64String throws on a null or malformed TenantCertificateBase64,
            // before any PowerShell work starts.
            var encryptedPassword = Convert.FromBase64String(credentials.TenantCertificateBase64);
            var command = new System.Management.Automation.PSCommand().AddScript(
                @"Param($CertificateData, $Password, $AppId, $Organization, $CommandNames)
                $cert = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2($CertificateData, $Password)
                Connect-IPPSSession -Certificate $cert -AppId $AppId -Organization $Organization -CommandName $CommandNames");
            command.AddParameter("AppId", credentials.AppId);
            command.AddParameter("Organization", credentials.TenantPrincipalName);
            command.AddParameter("CertificateData", encryptedPassword);
            // CommandNames is passed to -CommandName, which limits the cmdlets imported into the
            // session to the listed ones.
            command.AddParameter("CommandNames", commandNames);

            using (var ps = System.Management.Automation.PowerShell.Create(runSpace))
            {
                ps.Commands = command;
                // A terminating error throws from Invoke itself, while non-terminating errors only
                // land in the Error stream checked next.
                ps.Invoke();
                var errors = ps.Streams.Error.ReadAll();
                // Only the first error record goes into the exception message, together with the
                // AppId.
                if (errors.Any())
                {
                    throw new System.Security.Authentication.InvalidCredentialException(
                        $"Credentials: '{credentials.AppId}'; {errors[0]}");
                }
            }
        }
    }
}
