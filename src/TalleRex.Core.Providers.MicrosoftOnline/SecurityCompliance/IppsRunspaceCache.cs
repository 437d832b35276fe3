/*
 * Keeps logged-in Security & Compliance PowerShell sessions in a cache, one per tenant key, and
 * runs label cmdlets on them. Every public Execute method builds the cache key from the
 * credentials and passes a per-runspace action to ExecuteAction, which fetches or creates the
 * cached runspace. Creation logs in through CreateLoginedRunSpace, with bounded backoff retries,
 * and then records the session's connection id so DisconnectAction can pass it to
 * Disconnect-ExchangeOnline. The WithException variants turn PowerShell error records into
 * exceptions, while the others copy them into the caller's ResultObject.
 */
using System.Globalization;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Base.Extensions;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;
using NodaTime;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;

namespace TalleRex.Core.Providers.MicrosoftOnline.SecurityCompliance;

/// <summary>
/// Runspace cache and execution for Security &amp; Compliance PowerShell sessions
/// used by the sensitivity label cmdlets.
/// </summary>
public class IppsRunspaceCache(IClock clock) : RunspaceCacheTemplate(clock)
{
    private const string NotRecognizedAsANameOfACmdlet = "not recognized as a name of a cmdlet";
    private const string YouMustOpenConnection = "You must call Connect-ExchangeOnline before calling any other cmdlet";
    private const string IsNotRecognizedAsANameOfACmdlet = "is not recognized as a name of a cmdlet";

    /// <summary>
    /// Passed to ConnectIppsSession on every new login. Get-ConnectionInformation sits beside the
    /// label cmdlets because GetConnectionInfo runs it on each freshly logged-in runspace.
    /// </summary>
    public static readonly string[] CommandNames =
    [
        "Get-Label",
        "Set-Label",
        "New-Label",
        "Remove-Label",
        "Get-LabelPolicy",
        "New-LabelPolicy",
        "Set-LabelPolicy",
        "Remove-LabelPolicy",
        "Get-ConnectionInformation"
    ];

    /// <summary>
    /// Both CreateCachedRunspace and CreateLoginedRunSpace read this. When it is true, each cache
    /// entry gets a dedicated process and logins open out-of-process runspaces inside it, so set it
    /// before any entries are created.
    /// </summary>
    internal bool UseDedicatedProcessesForPowerShell { get; set; }

    protected override void DisconnectAction(CachedRunspace cachedRunspace)
    {
        IppsDisconnect(cachedRunspace);
    }

    protected override CachedRunspace CreateCachedRunspace(string key)
    {
        return new CachedRunspace(key)
        {
            Process = UseDedicatedProcessesForPowerShell
                ? DedicatedProcessService.CreateDedicatedProcess(
                  _clock.GetCurrentInstant().ToDateTimeOffset().LocalDateTime,
                  "S",
                  key?.Replace("@", "_", StringComparison.InvariantCultureIgnoreCase)
                     .Replace(".", "_", StringComparison.InvariantCultureIgnoreCase))
                : null
        };
    }

    /// <summary>
    /// Confirm is false so no prompt blocks the runspace. ConnectionId is added only when
    /// SaveConnectionId found one, and it is formatted with the invariant culture.
    /// </summary>
    private static void IppsDisconnect(CachedRunspace cachedRunspace)
    {
        var disconnectCommand = new Command("Disconnect-ExchangeOnline");
        if (cachedRunspace.ConnectionId.HasValue)
        {
            disconnectCommand.Parameters.Add("ConnectionId", cachedRunspace.ConnectionId.Value.ToString("D", CultureInfo.InvariantCulture));
        }

        disconnectCommand.Parameters.Add("Confirm", false);
        cachedRunspace.Runspace.ExecuteShellCommand(disconnectCommand);
    }

    public IEnumerable<PSObject> ExecuteShellCommandsWithException(ExchangeOnlineCredentialsCore credentials, string script)
    {
        return ExecuteShellCommandsWithException(credentials, new List<string> { script });
    }

    public IEnumerable<PSObject> ExecuteShellCommandsWithException(ExchangeOnlineCredentialsCore credentials, IEnumerable<string> scripts)
    {
        var authorizationString = GetAuthorizationString(credentials);

        // The scripts are materialized once because ExecuteAction may run the action twice, and a
        // lazy sequence would otherwise be enumerated again on the retry.
        var scriptsArray = scripts as string[] ?? scripts.ToArray();
        return ExecuteAction(credentials, authorizationString, crs => ExecuteShellCommandsWithException(credentials, scriptsArray, crs));
    }

    public IEnumerable<PSObject> ExecuteShellCommandsWithException(ExchangeOnlineCredentialsCore credentials, Command command)
    {
        var authorizationString = GetAuthorizationString(credentials);
        return ExecuteAction(credentials, authorizationString, crs => ExecuteShellCommandsWithException(credentials, command, crs));
    }

    public IEnumerable<PSObject> ExecuteShellCommands(
        ExchangeOnlineCredentialsCore credentials,
        string script, ResultObject resultObject)
    {
        return ExecuteShellCommands(credentials, new List<string> { script }, resultObject);
    }

    /// <summary>
    /// Unlike the WithException overloads, error records here do not throw: each one is appended to
    /// resultObject and the output is still returned.
    /// </summary>
    public IEnumerable<PSObject> ExecuteShellCommands(
        ExchangeOnlineCredentialsCore credentials,
        IEnumerable<string> scripts, ResultObject resultObject)
    {
        var authorizationString = GetAuthorizationString(credentials);

        var scriptsArray = scripts as string[] ?? scripts.ToArray();
        return ExecuteAction(credentials, authorizationString, crs => ExecuteShellCommands(scriptsArray, resultObject, crs));
    }

    public IEnumerable<PSObject> ExecuteShellCommands(
        ExchangeOnlineCredentialsCore credentials,
        Command command, ResultObject resultObject)
    {
        var authorizationString = GetAuthorizationString(credentials);
        return ExecuteAction(credentials, authorizationString, crs => ExecuteShellCommands(command, resultObject, crs));
    }

    /// <summary>
    /// Allows one recovery at each stage. A transient failure while obtaining the runspace is
    /// retried once with the flag set to true. An action that fails with a cmdlet-not-recognized,
    /// not-connected or transient message is run once more on a runspace obtained the same way. A
    /// second failure at either stage propagates to the caller.
    /// </summary>
    private IEnumerable<PSObject> ExecuteAction(
        ExchangeOnlineCredentialsCore credentials,
        string authorizationString, Func<CachedRunspace, IEnumerable<PSObject>> action)
    {
        // Runs only when the cache has to create a runspace: it logs in, then records the
        // connection id before the runspace is handed back.
        Func<CachedRunspace, Runspace> creatingFunc = crs =>
        {
            var runSpace = CreateLoginedRunSpace(credentials, CommandNames, crs);
            SaveConnectionId(credentials, crs, runSpace);
            return runSpace;
        };

        CachedRunspace runSpaceHolder;
        try
        {
            runSpaceHolder = GetCachedRunspace(authorizationString, false, creatingFunc);
        }
        catch (Exception e) when (IsTransientRunspaceOpenError(e))
        {
            TalleRex.Base.Log.Log.WriteWarning("Transient IPPS runspace open error, retrying: " + e.Message);
            runSpaceHolder = GetCachedRunspace(authorizationString, true, creatingFunc);
        }

        try
        {
            return action.Invoke(runSpaceHolder);
        }
        catch (Exception e) when (e.Message.Contains(IsNotRecognizedAsANameOfACmdlet, StringComparison.InvariantCultureIgnoreCase)
                                  || e.Message.Contains(YouMustOpenConnection, StringComparison.InvariantCultureIgnoreCase)
                                  || IsTransientRunspaceOpenError(e))
        {
            // open a new runspace and try again
            runSpaceHolder = GetCachedRunspace(authorizationString, true, creatingFunc);
            return action.Invoke(runSpaceHolder);
        }
    }

    /// <summary>
    /// Errors are classified by message text alone, so any exception whose message mentions
    /// PSRemotingTransportException counts, whatever its type.
    /// </summary>
    private static bool IsTransientRunspaceOpenError(Exception e)
    {
        return e.Message.Contains("did not receive a response for a Close operation", StringComparison.OrdinalIgnoreCase)
               || e.Message.Contains("PSRemotingTransportException", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The runspace is assigned to the entry first because GetConnectionInfo reads crs.Runspace.
    /// The connection whose TenantId matches the credentials (via EqualsCI) supplies the id. When
    /// nothing matches, or its id is null, the earlier ConnectionId stays as it was.
    /// </summary>
    private static void SaveConnectionId(ExchangeOnlineCredentials credentials, CachedRunspace crs, Runspace runSpace)
    {
        crs.Runspace = runSpace;
        var connectionInfo = GetConnectionInfo(crs);
        var cInfo = connectionInfo.Find(c => c.TenantId.EqualsCI(credentials.TenantId));
        if (cInfo?.ConnectionId != null)
        {
            crs.ConnectionId = cInfo.ConnectionId;
        }
    }

    /// <summary>
    /// ToList forces the Organization sort to finish while the entry's lock is still held.
    /// </summary>
    private static List<ConnectionInformation> GetConnectionInfo(CachedRunspace crs)
    {
        lock (crs.LockObject)
        {
            var command = new Command("Get-ConnectionInformation");
            var result = TalleRex.Providers.Base.Common.Runspace.RunspaceExtensions
                .ConvertToList<ConnectionInformation>(crs.Runspace.ExecuteShellCommand(command))
                .OrderBy(c => c.Organization);
            return result.ToList();
        }
    }

    /// <summary>
    /// Does nothing on an empty array. Otherwise only the first error is reported, prefixed like
    /// credentials 'app'/'user'; &lt;first error&gt;. A cmdlet-not-recognized text becomes
    /// CommandNotFoundException; anything else becomes a BusinessErrorException with code
    /// IppsError.
    /// </summary>
    private static void GenerateExceptionIfNeed(ExchangeOnlineCredentials credentials, object[] errors)
    {
        if (errors.Any())
        {
            var message = $"credentials '{credentials.AppId}'" +
                          $"/'{credentials.UserName}'; {errors[0]}";

            if (message.Contains(NotRecognizedAsANameOfACmdlet, StringComparison.InvariantCultureIgnoreCase))
                throw new CommandNotFoundException(message);

            throw new BusinessErrorException(new[] { new BusinessError { Code = "IppsError", Message = message } });
        }
    }

    /// <summary>
    /// Any error record makes the call throw, and the collected output is discarded.
    /// </summary>
    private List<PSObject> ExecuteShellCommandsWithException(ExchangeOnlineCredentials credentials, IEnumerable<string> scripts, CachedRunspace crs)
    {
        return RunActionWithLock(crs, () =>
                                {
                                    var result = crs.Runspace.ExecuteShellCommand(scripts, out var errors)
                                                    .ToList();
                                    GenerateExceptionIfNeed(credentials, errors);
                                    return result;
                                });
    }

    private List<PSObject> ExecuteShellCommandsWithException(ExchangeOnlineCredentials credentials, Command command, CachedRunspace crs)
    {
        return RunActionWithLock(crs, () =>
                                {
                                    var result = crs.Runspace.ExecuteShellCommand(command, false, string.Empty, out var errors)
                                                    .ToList();
                                    GenerateExceptionIfNeed(credentials, errors);
                                    return result;
                                });
    }

    private List<PSObject> ExecuteShellCommands(IEnumerable<string> scripts, ResultObject resultObject, CachedRunspace crs)
    {
        return RunActionWithLock(crs, () =>
                                {
                                    var result = crs.Runspace.ExecuteShellCommand(scripts, out var errors)
                                                    .ToList();
                                    foreach (var error in errors)
                                        resultObject.AddError(error.ToString()!, null);
                                    return result;
                                });
    }

    private List<PSObject> ExecuteShellCommands(Command command, ResultObject resultObject, CachedRunspace crs)
    {
        return RunActionWithLock(crs, () =>
                                {
                                    var result = crs.Runspace.ExecuteShellCommand(command, false, string.Empty, out var errors)
                                                    .ToList();
                                    foreach (var error in errors)
                                        resultObject.AddError(error.ToString()!, null);
                                    return result;
                                });
    }

    /// <summary>
    /// Equal tenant principal names and key suffixes share one cached runspace; for example, tenant
    /// t with suffix s gives the key IPPS_ts.
    /// </summary>
    private static string GetAuthorizationString(ExchangeOnlineCredentials credentials)
    {
        return "IPPS_" + credentials.TenantPrincipalName + credentials.KeySuffix;
    }

    // Backoff: 2s, 4s, 8s, 16s, 16s (45s budget, 6 attempts).
    private const int TotalRetryBudgetSeconds = 45;

    private const int InitialRetryDelayMilliseconds = 2000;
    private const int MaxRetryDelayMilliseconds = 16000;
    private readonly IClock _clock = clock;

    /// <summary>
    /// Refuses to start without a tenant certificate. It then loops: it opens a fresh runspace,
    /// names it after the tenant and logs in. A failed login closes and disposes that runspace
    /// before anything else, so retries leave no sessions open. Only messages in
    /// possibleErrorsForRepeat are retried, within MaxAttempts and a 45-second deadline measured
    /// from the first attempt. Any other error, or an exhausted budget, throws
    /// InvalidCredentialException carrying the attempt count and the original exception.
    /// </summary>
    private Runspace CreateLoginedRunSpace(ExchangeOnlineCredentialsCore credentials, string[] commandNames, CachedRunspace cachedRunspace)
    {
        if (credentials.TenantCertificateBase64.IsNullOrEmpty())
        {
            throw new System.Security.Authentication.InvalidCredentialException(
                "Can't connect to Security & Compliance because Tenant Application Certificate is empty");
        }

        var attemptsCont = 0;
        var startTime = _clock.GetCurrentInstant();
        var retryDeadline = startTime.Plus(Duration.FromSeconds(TotalRetryBudgetSeconds));
        var possibleErrorsForRepeat = new[]
        {
            // You have exceeded your budget to create runspace. To resolve this error,
            // reduce the number of runspaces and try the command again.
            "you have exceeded your budget to create runspace",
            "the specified ShellId is incorrect or the shell no longer exists on the server",
            "No such host is known"
        };

        Runspace runSpace;
        while (true)
        {
            runSpace = UseDedicatedProcessesForPowerShell
                ? cachedRunspace.Process.OpenOutOfProcessRunspaceForIpps()
                : IppsRunspaceExtensions.OpenRunspaceForIpps();
            runSpace.Name = "IPPS_" + credentials.TenantPrincipalName;
            try
            {
                runSpace.ConnectIppsSession(credentials, commandNames);
            }
            catch (Exception e)
            {
                runSpace.Close();
                runSpace.Dispose();

                // The count rises before IsRetryable reads it, so the fifth failure can still
                // retry and the sixth cannot.
                attemptsCont++;
                // Retry only when the error looks transient; any other error fails fast.
                if (IsRetryable(e) && TryComputeNextDelay(attemptsCont, retryDeadline, out var delay))
                {
                    TalleRex.Base.Log.Log.WriteWarning($"ConnectIppsSession " +
                                          $"'{cachedRunspace.Key}' error " +
                                          $"(attempt {attemptsCont}/{MaxAttempts}, " +
                                          $"retrying in {delay.TotalSeconds:F0}s): {e.Message}");
                    // Blocks the calling thread. Failures 1 to 4 sleep 2, 4, 8 and 16 seconds. The
                    // fifth delay is trimmed to whatever is left of the 45-second budget, and if
                    // nothing is left the loop throws instead.
                    Thread.Sleep(delay);
                    continue;
                }

                throw new System.Security.Authentication.InvalidCredentialException(
                    "Can't connect to Security & Compliance using this data: " +
                    "AppId='" + credentials.AppId + "'; " +
                    "Organization Domain='" + credentials.TenantPrincipalName + "'; " +
                    $"after {attemptsCont} attempt(s); " + e.Message, e);
            }

            break;
        }

        return runSpace;

        bool IsRetryable(Exception e) => attemptsCont <= MaxAttempts && Array.Exists(possibleErrorsForRepeat, m => e.Message.Contains(m, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// IsRetryable allows a retry while the failure count is at most 5, so one login call makes up
    /// to 6 connection attempts.
    /// </summary>
    private const int MaxAttempts = 5;

    // Returns false when the deadline is already in the past; the caller
    // should re-throw instead of sleeping.
    private bool TryComputeNextDelay(int attemptsCont, Instant retryDeadline, out TimeSpan delay)
    {
        delay = TimeSpan.Zero;
        var remaining = retryDeadline - _clock.GetCurrentInstant();
        if (remaining <= Duration.Zero)
        {
            return false;
        }

        // Exponential cap: doubles each retry, capped at MaxRetry.
        var exponential = Duration.FromMilliseconds(Math.Min(InitialRetryDelayMilliseconds * (1 << (attemptsCont - 1)),
                                                             MaxRetryDelayMilliseconds));
        delay = (exponential < remaining
                    ? exponential
                    : remaining).ToTimeSpan();
        return true;
    }
}
