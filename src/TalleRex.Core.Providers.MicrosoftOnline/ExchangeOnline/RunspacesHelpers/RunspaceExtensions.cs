/*
 * Opens PowerShell runspaces with the ExchangeOnlineManagement module loaded, either in this
 * process or in a separate PowerShell process. It connects them to Exchange Online with
 * certificate credentials and runs scripts or commands on them. Every public ExecuteShellCommand
 * overload goes through one private method. That method takes a callback that fills a new
 * PowerShell pipeline, invokes the pipeline, and returns its output with the error records in an
 * out array, writing start and end log lines if asked. A runspace must be opened and then
 * connected before Exchange cmdlets are run on it. FormatErrorDetails turns an error record into
 * one bounded log line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Security.Authentication;
using Microsoft.PowerShell;
using TalleRex.Base.Log;
using TalleRex.Base.Shell;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;

using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

public static class RunspaceExtensions
{
    /// <summary>
    /// Upper bound on the characters FormatErrorDetails keeps before it appends an ellipsis.
    /// </summary>
    private const int MaxErrorDetailsLength = 2000;

    /// <summary>
    /// Builds an in-process runspace from the default session state, with the module declared for
    /// import. ThrowOnRunspaceOpenError makes Open throw if the import fails, so a returned
    /// runspace already has the module. The caller owns the runspace and must dispose it.
    /// </summary>
    public static Runspace OpenRunspaceForExchangeOnline()
    {
        var state = InitialSessionState.CreateDefault();
        // The policy is relaxed only while the module import is declared and set to RemoteSigned
        // afterwards; reordering these lines changes which policy the import runs under.
        // PowerShell off Windows has no execution policies: a session given one throws PlatformNotSupportedException on Open.
        if (OperatingSystem.IsWindows())
            state.ExecutionPolicy = ExecutionPolicy.Unrestricted;
        state.ImportPSModule(new[] { "ExchangeOnlineManagement" });
        if (OperatingSystem.IsWindows())
            state.ExecutionPolicy = ExecutionPolicy.RemoteSigned;
        state.ThrowOnRunspaceOpenError = true;
        var runSpace = RunspaceFactory.CreateRunspace(state);
        runSpace.Open();
        return runSpace;
    }

    /// <summary>
    /// Opens a runspace in the given PowerShell process with an empty type table, then imports the
    /// module by script. A failed import does not throw from the pipeline, so its errors are
    /// collected and rethrown as PowerShellException. On any failure the runspace is disposed
    /// before the exception propagates, so the caller owns only a runspace that was returned.
    /// </summary>
    public static Runspace OpenOutOfProcessRunspaceForExchangeOnline(this PowerShellProcessInstance process)
    {
        var runSpace = RunspaceFactory.CreateOutOfProcessRunspace(new TypeTable(Enumerable.Empty<string>()), process);
        try
        {
            runSpace.Open();     
            ExecuteShellCommand(runSpace, new []{"Import-Module ExchangeOnlineManagement"}, out var errors);
            if (errors.Any())
            {
                throw new PowerShellException(errors);
            }
            
            return runSpace;
        }
        catch
        {
            runSpace.Dispose();
            throw;
        }
    }

    /// <summary>
    /// Connects the runspace to Exchange Online with an app certificate. The certificate arrives as
    /// Base64 text and is passed to the script as bytes. The script loads those bytes into an
    /// X509Certificate2 before it calls Connect-ExchangeOnline. When commandNames is null or empty,
    /// the script without -CommandName is used; otherwise the connection is limited to the listed
    /// commands.
    /// </summary>
    public static void ConnectExchangeOnline(this Runspace runSpace, ExchangeOnlineCredentialsCore credentials, string[] commandNames)
    {
        if (credentials == null) throw new ArgumentNullException(nameof(credentials));

        // Throws FormatException when the stored text is not valid Base64, before any PowerShell
        // runs.
        var certBytes = Convert.FromBase64String(credentials.TenantCertificateBase64);

        var hasCommandNames = commandNames != null && commandNames.Length > 0;

        var script = hasCommandNames
            ? @"Param($CertificateData, $Password, $AppId, $Organization, $CommandNames)
                $cert = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2($CertificateData, $Password)
                Connect-ExchangeOnline -Certificate $cert -AppId $AppId -Organization $Organization -CommandName $CommandNames -SkipLoadingCmdletHelp"
            : @"Param($CertificateData, $Password, $AppId, $Organization)
                $cert = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2($CertificateData, $Password)
                Connect-ExchangeOnline -Certificate $cert -AppId $AppId -Organization $Organization -SkipLoadingCmdletHelp";

        // The values are bound as named parameters of the script's Param block rather than pasted
        // into the script text.
        var cmd = new PSCommand().AddScript(script);
        cmd.AddParameter("AppId", credentials.AppId);
        cmd.AddParameter("Organization", credentials.TenantPrincipalName);
        cmd.AddParameter("CertificateData", certBytes);
        
        if (hasCommandNames)
            cmd.AddParameter("CommandNames", commandNames);
        
        using (var ps = PowerShell.Create(runSpace))
        {
            ps.Commands = cmd;
            var res = ps.Invoke();

            // Warnings are only logged; they never stop the connection.
            var warnings = ps.Streams.Warning.ReadAll();

            if (warnings.Any())
            {
                Log.WriteWarning($"ConnectExchangeOnline '{credentials.AppId}'/{credentials.TenantPrincipalName} warnings: {string.Join("; ", warnings.Select(w => w.Message))}");
            }

            var errors = ps.Streams.Error.ReadAll();

            // Any error record counts as a failed login. Only the first record goes into the
            // exception message, along with the AppId.
            if (errors.Any())
            {
                throw new InvalidCredentialException($"Credentials: '{credentials.AppId}'; {errors[0]}");
            }
        }
    }

    public static Collection<PSObject> ExecuteShellCommand(this Runspace runSpace, IEnumerable<string> scripts, out object[] errors)
    {
        return ExecuteShellCommand(runSpace, scripts, out errors, false);
    }

    /// <summary>
    /// Adds each script to one PowerShell pipeline. The joined text is used only for the log line;
    /// for example, scripts "a" and "b" log as 'a;b'.
    /// </summary>
    public static Collection<PSObject> ExecuteShellCommand(this Runspace runSpace, IEnumerable<string> scripts, out object[] errors, bool withLog)
    {
        return ExecuteShellCommand(runSpace, ps =>
        {
            foreach (var script in scripts)
            {
                ps.AddScript(script);
            }
        }, string.Join(";", scripts), out errors, withLog);
    }

        public static Collection<PSObject> ExecuteShellCommand(
            this Runspace runSpace,
            Command cmd,
            bool useDomainController,
            string primaryDomainController,
            out object[] errors)
        {
            return ExecuteShellCommand(runSpace,  cmd, useDomainController, primaryDomainController, out errors, false);
        }

        /// <summary>
        /// Copies the command's text and each parameter's name and value onto a new pipeline,
        /// rather than adding the Command object itself. The log text shows parameter names but not
        /// their values; for example, Get-Mailbox with Identity and ResultSize logs as 'Get-Mailbox
        /// Identity;ResultSize'.
        /// </summary>
        public static Collection<PSObject> ExecuteShellCommand(
            this Runspace runSpace,
            Command cmd,
            bool useDomainController,
            string primaryDomainController,
            out object[] errors,
            bool withLog)
        {            
            var commandText = cmd.CommandText + " " + string.Join(";", cmd.Parameters.Select(p => p.Name));
            return ExecuteShellCommand(runSpace, 
            ps =>
            {
                ps.AddCommand(cmd.CommandText);
                foreach (var parameter in cmd.Parameters)
                {
                    ps.AddParameter(parameter.Name, parameter.Value);
                }
            }, commandText, out errors, withLog);
        }

    public static Collection<PSObject> ExecuteShellCommand(this Runspace runSpace, Command cmd)
    {
        return ExecuteShellCommand(runSpace, cmd, false);
    }

    /// <summary>
    /// Discards the error records, so callers of this overload see only the pipeline output.
    /// </summary>
    public static Collection<PSObject> ExecuteShellCommand(this Runspace runSpace, Command cmd, bool withLog)
    {
        return ExecuteShellCommand(runSpace, cmd, false, null, out _, withLog);
    }

    /// <summary>
    /// Creates a PowerShell instance bound to the runspace, lets the callback add commands, and
    /// invokes them synchronously. Non-terminating errors are copied from the error stream only
    /// when HadErrors is set. A terminating error throws out of Invoke and skips the end log line.
    /// The PowerShell instance is disposed on return, but the runspace stays open.
    /// </summary>
    private static Collection<PSObject> ExecuteShellCommand(Runspace runSpace, Action<global::System.Management.Automation.PowerShell> addCommandAction, string cmdText, out object[] errors, bool withLog = true)
    {
        if (withLog)
        {
            Log.WriteStart($"key:{runSpace.Name} '{cmdText}'");
        }

        using var ps = global::System.Management.Automation.PowerShell.Create(runSpace);
        addCommandAction(ps);

        var pipelineObjects = ps.Invoke();

        var errorObjects = new List<object>();
        if (ps.HadErrors)
        {
            errorObjects.AddRange(ps.Streams.Error);
        }

        errors = errorObjects.ToArray();
        if (withLog)
        {
            Log.WriteEnd($"'{cmdText}'");
        }

        return pipelineObjects;
    }

    /// <summary>
    /// Builds a one-line summary of an ErrorRecord from its error id, its category and its
    /// exception, with each inner exception joined by ' -&gt; '. ErrorDetails is added only when it
    /// differs from the exception message. Anything that is not an ErrorRecord yields an empty
    /// string.
    /// </summary>
    internal static string FormatErrorDetails(this object error)
    {
        if (error is not ErrorRecord errorRecord)
        {
            return string.Empty;
        }

        var details = new List<string>();

        if (!string.IsNullOrWhiteSpace(errorRecord.FullyQualifiedErrorId))
        {
            details.Add($"ErrorId={errorRecord.FullyQualifiedErrorId}");
        }

        var categoryInfo = errorRecord.CategoryInfo?.ToString();
        if (!string.IsNullOrWhiteSpace(categoryInfo))
        {
            details.Add($"Category={categoryInfo}");
        }

        var exceptionChain = new List<string>();
        for (var exception = errorRecord.Exception; exception != null; exception = exception.InnerException)
        {
            exceptionChain.Add($"{exception.GetType().FullName}: {exception.Message}");
        }

        if (exceptionChain.Count > 0)
        {
            details.Add($"Exception={string.Join(" -> ", exceptionChain)}");
        }

        var detailsMessage = errorRecord.ErrorDetails?.Message;
        if (!string.IsNullOrWhiteSpace(detailsMessage) && detailsMessage != errorRecord.Exception?.Message)
        {
            details.Add($"ErrorDetails={detailsMessage}");
        }

        // Line breaks become spaces so the result stays on one log line.
        var joinedDetails = string.Join("; ", details)
            .Replace("\r", " ")
            .Replace("\n", " ");

        if (joinedDetails.Length <= MaxErrorDetailsLength)
        {
            return joinedDetails;
        }

        // Keeps the first 2000 characters and appends '...'; for example, 2500 characters of text
        // come back as 2003.
        return $"{joinedDetails[..MaxErrorDetailsLength]}...";
    }
}
