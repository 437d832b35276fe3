/*
 * Starts a Windows PowerShell 5.1 child process with the SharePoint Online module imported and
 * runs work against it. OpenRunspaceForSpo starts the process, confirms the module loaded and
 * turns missing-module failures into a message saying what is affected. ConnectSpoSession signs in
 * app-only with the tenant certificate. InvokeSpoCommand runs commands and raises PowerShell
 * errors with their record details. ActivateAppBillingPolicy uses it for a script that acquires
 * its own token and activates a billing policy through the tenant administration client; the
 * script locates its assemblies through the module imported at startup.
 */
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base.Exceptions;

namespace TalleRex.Core.Providers.MicrosoftOnline.SharePointOnline;

/// <summary>
/// Out-of-process Windows PowerShell 5.1 runspace helpers for the
/// Microsoft.Online.SharePoint.PowerShell module.
/// </summary>
public static class SpoRunspaceExtensions
{
    private const string SpoModuleName = "Microsoft.Online.SharePoint.PowerShell";

    public static Runspace OpenRunspaceForSpo()
    {
        // The startup script runs when the child process starts. It lifts the execution policy for
        // that process only and imports the module, and -DisableNameChecking suppresses warnings
        // about the module's verb names.
        var processScript = ScriptBlock.Create(

            $"Set-ExecutionPolicy Unrestricted -Scope Process -Force{Environment.NewLine}" +
            $"Import-Module {SpoModuleName} -DisableNameChecking{Environment.NewLine}"
        );

        // Targets 64-bit Windows PowerShell 5.1 (useWow64 false) with no separate credential. The
        // empty TypeTable loads no type files into the runspace.
        var instance = new PowerShellProcessInstance(new Version(5, 1), null, processScript, false);
        var runspace = RunspaceFactory.CreateOutOfProcessRunspace(new TypeTable(Enumerable.Empty<string>()), instance);
        try
        {
            runspace.Open();
            EnsureSpoModuleLoaded(runspace);
            return runspace;
        }
        catch (Exception ex)
        {
            // Any failure disposes the runspace, so a half-opened child process is not kept. The
            // exception from EnsureSpoModuleLoaded already carries the guidance text and matches
            // none of the phrases IsMissingSpoModule tests, so it is rethrown unchanged.
            runspace.Dispose();
            if (IsMissingSpoModule(ex))
            {
                throw new BasePanelException(MissingModuleMessage, ex);
            }
            throw;
        }
    }

    /// <summary>
    /// Walks the exception and its inner exceptions. A level counts only when its message names the
    /// module and contains one of three load-failure phrases, e.g. a message saying the module
    /// Microsoft.Online.SharePoint.PowerShell was not loaded because no valid module file was
    /// found.
    /// </summary>
    private static bool IsMissingSpoModule(Exception ex)
    {
        for (var cur = ex; cur != null; cur = cur.InnerException)
        {
            var message = cur.Message ?? string.Empty;
            if (message.IndexOf(SpoModuleName, StringComparison.OrdinalIgnoreCase) < 0)
            {
                continue;
            }
            if (message.IndexOf("was not loaded", StringComparison.OrdinalIgnoreCase) >= 0 ||
                message.IndexOf("no valid module file", StringComparison.OrdinalIgnoreCase) >= 0 ||
                message.IndexOf("is not recognized", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Shared by the catch in OpenRunspaceForSpo and by EnsureSpoModuleLoaded, so both failure
    /// paths report the same text.
    /// </summary>
    private static string MissingModuleMessage =>
        $"The SharePoint Online Management Shell ({SpoModuleName}) is not installed on this server, " +
        "so Microsoft 365 Backup billing policies cannot be read or created. Everything else - " +
        "controllership, protection, policies and restore - is unaffected, because only billing " +
        "goes through PowerShell. Install it on the Enterprise Server with: " +
        $"Install-Module -Name {SpoModuleName}. It targets Windows PowerShell 5.1.";

    /// <summary>
    /// Connects the runspace to SharePoint Online app-only with the tenant application certificate.
    /// </summary>
    public static void ConnectSpoSession(
        this Runspace runSpace,
        string adminUrl,
        string clientId,
        string tenantId,
        string certificateBase64
        )
    {
        // Empty strings are rejected the same way as nulls, with ArgumentNullException.
        if (string.IsNullOrEmpty(adminUrl))
        {
            throw new ArgumentNullException(nameof(adminUrl));
        }
        if (string.IsNullOrEmpty(clientId))
        {
            throw new ArgumentNullException(nameof(clientId));
        }
        if (string.IsNullOrEmpty(tenantId))
        {
            throw new ArgumentNullException(nameof(tenantId));
        }

        if (string.IsNullOrEmpty(certificateBase64))
        {
            throw new BasePanelException("No tenant application certificate is available for this organization. " +
                "Connect-SPOService cannot authenticate app-only without one.");
        }

        // Invalid base64 throws FormatException here, before any PowerShell runs. The certificate
        // bytes and the other values travel as script parameters, so none of them is spliced into
        // the script text.
        var certificateData = Convert.FromBase64String(certificateBase64);
        var psCommand = new PSCommand()
            .AddScript(
                "Param($CertificateData, $Password, $AdminUrl, $ClientId, $TenantId)\r\n" +
                "                $cert = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2($CertificateData, $Password)\r\n" +
                "                Connect-SPOService -Url $AdminUrl -ClientId $ClientId -TenantId $TenantId -Certificate $cert");
        psCommand.AddParameter("CertificateData", certificateData);
        psCommand.AddParameter("AdminUrl", adminUrl);
        psCommand.AddParameter("ClientId", clientId);
        psCommand.AddParameter("TenantId", tenantId);

        using var powershell = PowerShell.Create(runSpace);
        powershell.Commands = psCommand;
        // Terminating errors throw out of Invoke. Non-terminating ones are read from the error
        // stream next, and all of their records are thrown together as PowerShellException.
        powershell.Invoke();

        var errors = powershell.Streams.Error.ReadAll();
        if (errors.Count > 0)
        {
            throw new TalleRex.Base.Shell.PowerShellException(errors);
        }
    }

    /// <summary>
    /// Runs a command; when it throws, the error records are added to the exception message.
    /// </summary>
    public static IReadOnlyList<PSObject> InvokeSpoCommand(this Runspace runSpace, PSCommand command)
    {
        using var powershell = PowerShell.Create(runSpace);
        powershell.Commands = command;
        IReadOnlyList<PSObject> response;
        // When Invoke throws, the error stream is read for details. With no records the original
        // exception is rethrown untouched; otherwise it is wrapped in a BasePanelException whose
        // message appends the record summaries. After a successful Invoke, leftover error records
        // still fail the call.
        try
        {
            response = powershell.Invoke();
        }
        catch (Exception ex)
        {
            var errorDetails = DescribeErrorRecords(powershell);
            if (string.IsNullOrEmpty(errorDetails))
            {
                throw;
            }
            throw new BasePanelException(ex.Message + " " + errorDetails, ex);
        }
        var errors = powershell.Streams.Error.ReadAll();
        if (errors.Count > 0)
        {
            throw new TalleRex.Base.Shell.PowerShellException(errors);
        }
        return response;
    }
    /// <summary>
    /// Acquires an app-only token with the tenant application's certificate, checks that the
    /// application may carry a billing policy and activates the given billing policy through
    /// the SharePoint tenant administration client.
    /// </summary>
    public static PSObject ActivateAppBillingPolicy(
        this Runspace runSpace,
        string adminUrl,
        string clientId,
        string tenantId,
        string certificateBase64,
        string billingPolicyId)
    {
        if (string.IsNullOrEmpty(adminUrl))
        {
            throw new ArgumentNullException(nameof(adminUrl));
        }
        if (string.IsNullOrEmpty(clientId))
        {
            throw new ArgumentNullException(nameof(clientId));
        }
        if (string.IsNullOrEmpty(tenantId))
        {
            throw new ArgumentNullException(nameof(tenantId));
        }
        if (string.IsNullOrEmpty(billingPolicyId))
        {
            throw new ArgumentNullException(nameof(billingPolicyId));
        }

        if (string.IsNullOrEmpty(certificateBase64))
        {
            throw new BasePanelException("No tenant application certificate is available for this organization, " +
                "and SharePoint only accepts certificate-based application authentication, " +
                "so the Microsoft 365 Backup billing policy cannot be activated.");
        }

        // The script sets ErrorActionPreference to Stop, so a failing step ends it with an
        // exception that InvokeSpoCommand reports. It loads the client assemblies from the
        // imported module's folder, ignoring each Add-Type failure, and gets an app-only token for
        // the admin URL's .default scope through MSAL. That token is attached as a bearer header
        // on every client request. ExecuteQuery follows each tenant call because the returned
        // values are filled only by that round trip. An ineligible application stops the script
        // before activation.
        var psCommand = new PSCommand()
            .AddScript(
                "Param($AdminUrl, $ClientId, $TenantId, $CertificateData, $Password, $PolicyId)\r\n" +
                "                $ErrorActionPreference = 'Stop'\r\n" +

                "\r\n" +

                "                $moduleBase = (Get-Module Microsoft.Online.SharePoint.PowerShell).ModuleBase\r\n" +
                "                foreach ($dll in @('microsoft.identity.client.dll', 'Microsoft.SharePoint.Client.Runtime.dll', 'Microsoft.SharePoint.Client.dll', 'Microsoft.Online.SharePoint.Client.Tenant.dll')) {\r\n" +
                "                    try { Add-Type -Path (Join-Path $moduleBase $dll) } catch { }\r\n" +
                "                }\r\n" +

                "\r\n" +

                "                $certificate = New-Object System.Security.Cryptography.X509Certificates.X509Certificate2($CertificateData, $Password)\r\n" +
                "                $application = [Microsoft.Identity.Client.ConfidentialClientApplicationBuilder]::Create($ClientId).WithCertificate($certificate).WithTenantId($TenantId).Build()\r\n" +
                "                $token = $application.AcquireTokenForClient([string[]]@(\"$AdminUrl/.default\")).ExecuteAsync().GetAwaiter().GetResult()\r\n" +
                "                $accessToken = $token.AccessToken\r\n" +

                "\r\n" +

                "                $context = New-Object Microsoft.SharePoint.Client.ClientContext($AdminUrl)\r\n" +
                "                $context.add_ExecutingWebRequest({ param($sender, $eventArgs) $eventArgs.WebRequestExecutor.RequestHeaders['Authorization'] = \"Bearer $accessToken\" })\r\n" +
                "                $tenant = New-Object Microsoft.Online.SharePoint.TenantAdministration.Tenant($context)\r\n" +

                "\r\n" +

                "                $allowed = $tenant.CreateApplicationBillingPolicyValidation($ClientId)\r\n" +
                "                $context.ExecuteQuery()\r\n" +
                "                if (-not $allowed.Value) {\r\n" +
                "                    throw \"SharePoint refused a billing policy for application $ClientId. The tenant reports the application is not eligible for one.\"\r\n" +
                "                }\r\n" +

                "\r\n" +

                "                $activated = $tenant.ActivateApplicationBillingPolicy($PolicyId)\r\n" +
                "                $context.ExecuteQuery()\r\n" +
                "                $activated.Value");

        psCommand.AddParameter("AdminUrl", adminUrl);
        psCommand.AddParameter("ClientId", clientId);
        psCommand.AddParameter("TenantId", tenantId);
        psCommand.AddParameter("CertificateData", Convert.FromBase64String(certificateBase64));
        psCommand.AddParameter("PolicyId", billingPolicyId);

        // InvokeSpoCommand throws on any error record, so getting past this call means the script
        // finished. An empty result yields null.
        var result = InvokeSpoCommand(runSpace, psCommand);
        // The last output of the script is the activation result.
        return result.Count == 0 ? null : result[result.Count - 1];
    }
    /// <summary>
    /// Returns null when there are no records, which makes InvokeSpoCommand rethrow the original
    /// exception. Otherwise the record summaries are joined with " | ". ReadAll empties the stream,
    /// so the same records are not read again.
    /// </summary>
    private static string DescribeErrorRecords(PowerShell powershell)
    {
        var records = powershell.Streams.Error.ReadAll();
        if (records == null || records.Count == 0)
        {
            return null;
        }
        return string.Join(" | ", records.Select(DescribeErrorRecord));
    }

    /// <summary>
    /// Builds "details, errorId=…, category=…, inner=…" and skips empty parts; details come from
    /// ErrorDetails when set, else from the exception message. For example, a record with only
    /// exception message M and category InvalidOperation gives "M, category=InvalidOperation". A
    /// null record gives null, which string.Join renders as an empty entry.
    /// </summary>
    private static string DescribeErrorRecord(ErrorRecord record)
    {
        if (record == null)
        {
            return null;
        }
        var parts = new List<string>();
        // Prefer the error details over the exception text.
        var details = record.ErrorDetails?.Message;
        if (string.IsNullOrEmpty(details))
        {
            details = record.Exception?.Message;
        }
        if (!string.IsNullOrEmpty(details))
        {
            parts.Add(details);
        }
        if (!string.IsNullOrEmpty(record.FullyQualifiedErrorId))
        {
            parts.Add("errorId=" + record.FullyQualifiedErrorId);
        }
        if (record.CategoryInfo != null)
        {
            parts.Add($"category={record.CategoryInfo.Category}");
        }
        var inner = record.Exception?.InnerException?.Message;
        if (!string.IsNullOrEmpty(inner))
        {
            parts.Add("inner=" + inner);
        }
        return string.Join(", ", parts);
    }

    /// <summary>
    /// Returns the first non-null property value among the candidate names, rendered as a string.
    /// </summary>
    public static string GetPropertyValue(this PSObject psObject, params string[] candidateNames)
    {
        // Candidates are tried in order and the first property with a non-null value wins; a name
        // the object lacks is skipped. A null object or no match returns null. For example, with
        // Id null and PolicyId set, asking for Id then PolicyId returns PolicyId's value as a
        // string.
        if (psObject == null)
        {
            return null;
        }
        foreach (var name in candidateNames)
        {
            var property = psObject.Properties[name];
            if (property?.Value != null)
            {
                return property.Value.ToString();
            }
        }
        return null;
    }

    /// <summary>
    /// Verifies that the module was imported into the runspace.
    /// </summary>
    private static void EnsureSpoModuleLoaded(Runspace runSpace)
    {
        var psCommand = new PSCommand().AddScript("Get-Module -Name Microsoft.Online.SharePoint.PowerShell");
        using var powershell = PowerShell.Create(runSpace);
        powershell.Commands = psCommand;
        var result = powershell.Invoke();
        // An empty Get-Module result means the import in the startup script did not take effect,
        // so the runspace is refused with the missing-module guidance.
        if (result.Count == 0)
        {
            throw new BasePanelException(MissingModuleMessage);
        }
    }
}
