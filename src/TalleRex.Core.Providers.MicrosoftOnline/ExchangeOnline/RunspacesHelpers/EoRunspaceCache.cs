/*
 * Runs Exchange Online PowerShell commands and script text in runspaces that log in once per
 * tenant key and are reused through the RunspaceCacheTemplate base. Each public Execute method
 * builds the key from the credentials. ExecuteAction then fetches or creates the logged-in
 * runspace and runs a delegate under that runspace's lock, retrying once on eviction or on a lost
 * session. The WithException variants turn PowerShell errors into exceptions and may retry once
 * with an Organization value, while the other variants copy errors into a ResultObject.
 * Disconnecting sends Disconnect-ExchangeOnline for the saved connection id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Authentication;
using System.Threading;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;
using NodaTime;

 
namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;

public class EoRunspaceCache : RunspaceCacheTemplate
{
    /// <summary>
    /// Any message containing the longer IS_NOT_RECOGNIZED phrase also contains this one. Such
    /// errors become a CommandNotFoundException here, and ExecuteAction's reconnect filter then
    /// catches it.
    /// </summary>
    private const string NotRecognizedAsANameOfACmdlet = "not recognized as a name of a cmdlet";
    /// <summary>
    /// Error text meaning the runspace has no Exchange Online session; ExecuteAction reconnects
    /// when an exception carries it.
    /// </summary>
    private const string YouMustOpenConnection = "You must call Connect-ExchangeOnline before calling any other cmdlet";
    private const string IS_NOT_RECOGNIZED_AS_A_NAME_OF_A_CMDLET = "is not recognized as a name of a cmdlet";
    /// <summary>
    /// Error text that lets the WithException methods retry once with an Organization value.
    /// </summary>
    private const string OrganizationParameterRequired = "Specify the -Organization parameter";
    private readonly IClock _clock;
    /// <summary>
    /// When true, each cached runspace gets its own process and logins open out-of-process
    /// runspaces in it. When false, runspaces open locally and Process stays null.
    /// </summary>
    internal bool UseDedicatedProcessesForPowerShell { get; set; }

    public EoRunspaceCache(IMemoryCache cache, IClock clock) : base(clock)
    {
        // Kept so that each dedicated process can be stamped with the local creation time.
        _clock = clock;
    }

    protected override void DisconnectAction(CachedRunspace cachedRunspace)
    {
        ExchangeOnlineDisconnect(cachedRunspace);
    }

    protected override CachedRunspace CreateCachedRunspace(string key)
    {
        return new CachedRunspace(key)
        {
            Process = UseDedicatedProcessesForPowerShell
                ? DedicatedProcessService.CreateDedicatedProcess(
                    _clock.GetCurrentInstant().ToDateTimeOffset().LocalDateTime, "E",
                    key?.Replace("@", "_", StringComparison.InvariantCultureIgnoreCase)
                        .Replace(".", "_", StringComparison.InvariantCultureIgnoreCase)
                )
                : null
        };
    }
    /// <summary>
    /// Passes the saved connection id in 'D' form (hyphenated digits) to target that connection;
    /// without an id the cmdlet runs with no ConnectionId. Confirm is false so the cmdlet does not
    /// prompt.
    /// </summary>
    private static void ExchangeOnlineDisconnect(CachedRunspace cachedRunspace)
    {
        var disconnectCommand = new Command("Disconnect-ExchangeOnline");

        if (cachedRunspace.ConnectionId != null)
        {
            disconnectCommand.Parameters.Add(
                "ConnectionId",
                cachedRunspace.ConnectionId.Value.ToString("D", CultureInfo.InvariantCulture)
            );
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
        string authorizationString = GetAuthorizationString(credentials);
        // Materialised once so the delegate can run again on a retry without enumerating the
        // caller's sequence twice.
        var scriptsArray = scripts as string[] ?? scripts.ToArray();
        return ExecuteAction(credentials, authorizationString,
            crs => ExecuteShellCommandsWithException(credentials, scriptsArray, crs)
        );
    }
    /// <summary>
    /// Gets the runspace for the key, creating and logging one in through the factory when needed,
    /// then invokes the action. On CachedRunspaceEvictedException it fetches again the same way and
    /// runs the action once more. On errors saying a cmdlet is unknown or Connect-ExchangeOnline is
    /// needed, it fetches with the flag true and logs in with null command names instead of
    /// ExchangeOnlineService.CommandNames. Each path retries only once, and an error from the retry
    /// propagates.
    /// </summary>
    private IEnumerable<PSObject> ExecuteAction(ExchangeOnlineCredentialsCore credentials,
        string authorizationString, Func<CachedRunspace, IEnumerable<PSObject>> action)
    {
        var cachedRunspace = GetCachedRunspace(authorizationString, false, crs =>
        {
            var runSpace = CreateLoginedRunSpace(credentials, ExchangeOnlineService.CommandNames, crs);
            // SaveConnectionId also stores the new runspace on crs, which its
            // Get-ConnectionInformation query runs on.
            SaveConnectionId(credentials, crs, runSpace);
            return runSpace;
        });

        try
        {
            return action.Invoke(cachedRunspace);
        }
        catch (CachedRunspaceEvictedException)
        {
            cachedRunspace = GetCachedRunspace(authorizationString, false, crs =>
            {
                var runSpace = CreateLoginedRunSpace(credentials, ExchangeOnlineService.CommandNames, crs);
                SaveConnectionId(credentials, crs, runSpace);
                return runSpace;
            });
            return action.Invoke(cachedRunspace);
        }
        catch (Exception e) when (e.Message.Contains(IS_NOT_RECOGNIZED_AS_A_NAME_OF_A_CMDLET, StringComparison.InvariantCultureIgnoreCase)
                                  || e.Message.Contains(YouMustOpenConnection, StringComparison.InvariantCultureIgnoreCase))
        {
            cachedRunspace = GetCachedRunspace(authorizationString, true, crs =>
            {
                var runSpace = CreateLoginedRunSpace(credentials, null, crs);
                SaveConnectionId(credentials, crs, runSpace);
                return runSpace;
            });
            return action.Invoke(cachedRunspace);
        }
    }
    /// <summary>
    /// Sets crs.Runspace before querying, because GetConnectionInfo runs on crs.Runspace. It picks
    /// the first connection, in Organization order, whose TenantId matches through EqualsCI; if
    /// none match, any earlier ConnectionId stays.
    /// </summary>
    private static void SaveConnectionId(ExchangeOnlineCredentials credentials, CachedRunspace crs, Runspace runSpace)
    {
        crs.Runspace = runSpace;
        var connections = GetConnectionInfo(crs);
        var connectionId = connections.Find(c => c.TenantId.EqualsCI(credentials.TenantId))?.ConnectionId;
        if (connectionId is not null)
        {
            crs.ConnectionId = connectionId;
        }
    }
    
    /// <summary>
    /// Holds crs.LockObject so the query does not overlap other commands on the same runspace.
    /// Sorting by Organization makes the Find in SaveConnectionId pick the same entry each time
    /// several connections share a tenant.
    /// </summary>
    private static List<ConnectionInformation> GetConnectionInfo(CachedRunspace crs)
    {
        lock (crs.LockObject)
        {
            var connectionInfoCommand = new Command("Get-ConnectionInformation");
            var res = crs.Runspace.ExecuteShellCommand(connectionInfoCommand).ConvertToList<ConnectionInformation>();
            return res.OrderBy(c => c.Organization).ToList();
        }
    }

    /// <summary>
    /// Does nothing when errors is empty. Otherwise it builds one message from the first error,
    /// prefixed with AppId and UserName. It throws CommandNotFoundException if that message
    /// mentions an unrecognised cmdlet, and BusinessErrorException with code ExchangeOnlineError in
    /// every other case.
    /// </summary>
    private static void GenerateExceptionIfNeed(ExchangeOnlineCredentials credentials, object[] errors)
    {
        if (errors.Any())
        {
            string errorMessage = $"credentials '{credentials.AppId}'/'{credentials.UserName}'; {errors[0]}";
            if (errorMessage.Contains(
                    NotRecognizedAsANameOfACmdlet,
                    StringComparison.InvariantCultureIgnoreCase))
            {
                throw new CommandNotFoundException(errorMessage);
            }
            // Details are added only on the BusinessErrorException path; the cmdlet check above
            // uses the shorter message.
            string errorDetails = errors[0].FormatErrorDetails();
            if (errorDetails.Length > 0)
            {
                errorMessage += " [Details: " + errorDetails + "]";
            }
            // The count covers every extra error but at most four are listed: with 7 errors the
            // text reads 'Other errors (6)' and lists errors two to five.
            if (errors.Length > 1)
            {
                var otherErrors = errors
                    .Skip(1)
                    .Take(4)
                    .Select(e => e.ToString())!;
                errorMessage += $" [Other errors ({errors.Length - 1}): {string.Join(" | ", otherErrors)}]";
            }

            throw new BusinessErrorException(new BusinessError
            {
                Code = "ExchangeOnlineError",
                Message = errorMessage
            });
        }
    }
    /// <summary>
    /// The retry appends -Organization to the end of the script text. It is allowed only for a
    /// single script with no pipe, since in a pipeline the parameter would land on the last
    /// command, and only when no -Organization is present.
    /// </summary>
    private static bool CanRetryWithOrganization(BusinessErrorException e, IList<string> scripts)
    {
        return e.Message.Contains(OrganizationParameterRequired, StringComparison.OrdinalIgnoreCase)
               && scripts.Count == 1
               && !scripts[0].Contains('|')
               && !scripts[0].Contains("-Organization", StringComparison.OrdinalIgnoreCase);
    }
    /// <summary>
    /// For a Command object, only an existing Organization parameter blocks the retry.
    /// </summary>
    private static bool CanRetryWithOrganization(BusinessErrorException e, Command command)
    {
        return e.Message.Contains(OrganizationParameterRequired, StringComparison.OrdinalIgnoreCase)
               && !command.Parameters.Any(p => p.Name.Equals("Organization", StringComparison.OrdinalIgnoreCase));
    }
    /// <summary>
    /// Prefers TenantOnmicrosoftDomain; otherwise it takes the first label of TenantPrincipalName,
    /// so 'example.org' gives 'example.onmicrosoft.com'.
    /// </summary>
    private static string GetOrganizationName(ExchangeOnlineCredentials credentials)
    {
        return credentials.TenantOnmicrosoftDomain ?? credentials.TenantPrincipalName.Split('.').First() + ".onmicrosoft.com";
    }

    public IEnumerable<PSObject> ExecuteShellCommands(ExchangeOnlineCredentialsCore credentials, string script,
        ResultObject resultObject)
    {
        return ExecuteShellCommands(credentials, new List<string> { script }, resultObject);
    }
    /// <summary>
    /// Errors go into resultObject instead of being thrown, so the Organization retry never happens
    /// on this path; ExecuteAction's reconnect retries still apply.
    /// </summary>
    public IEnumerable<PSObject> ExecuteShellCommands(ExchangeOnlineCredentialsCore credentials, IEnumerable<string> scripts,
        ResultObject resultObject)
    {
        string authorizationString = GetAuthorizationString(credentials);
        var scriptsArray = scripts as string[] ?? scripts.ToArray();
        return ExecuteAction(credentials, authorizationString,
            crs => ExecuteShellCommands(scriptsArray, resultObject, crs)
        );
    }
    public IEnumerable<PSObject> ExecuteShellCommands(ExchangeOnlineCredentialsCore credentials, Command command,
        ResultObject resultObject)
    {
        string authorizationString = GetAuthorizationString(credentials);
        return ExecuteAction(credentials, authorizationString,
            crs => ExecuteShellCommands(command, resultObject, crs)
        );
    }

    /// <summary>
    /// Runs the scripts under RunActionWithLock. If the errors ask for -Organization and the script
    /// qualifies, the first results are dropped and each script gets the organization appended, so
    /// 'Get-Mailbox' becomes "Get-Mailbox -Organization 'example.onmicrosoft.com'". Errors from
    /// that second run are thrown with no further retry.
    /// </summary>
    private List<PSObject> ExecuteShellCommandsWithException(ExchangeOnlineCredentials credentials, IEnumerable<string> scripts,
        CachedRunspace crs)
    {
        IList<string> scriptList = scripts as IList<string> ?? scripts.ToList();
        return RunActionWithLock(crs,
            () =>
            {
                var result = crs.Runspace.ExecuteShellCommand(scriptList, out var errors).ToList();
                try
                {
                    GenerateExceptionIfNeed(credentials, errors);
                }
                catch (BusinessErrorException e) when (CanRetryWithOrganization(e, scriptList))
                {
                    string org = GetOrganizationName(credentials);
                    var updatedScripts = scriptList.Select(script => script + " -Organization '" + org + "'").ToList();
                    var res = crs.Runspace.ExecuteShellCommand(updatedScripts, out var errors2).ToList();
                    GenerateExceptionIfNeed(credentials, errors2);
                    return res;
                }
                return result;
            });
    }
    public IEnumerable<PSObject> ExecuteShellCommandsWithException(ExchangeOnlineCredentialsCore credentials, Command command)
    {
        string authorizationString = GetAuthorizationString(credentials);
        return ExecuteAction(credentials, authorizationString,
            crs => ExecuteShellCommandsWithException(credentials, command, crs)
        );
    }
    /// <summary>
    /// Works like the script variant, but the retry adds an Organization parameter to the caller's
    /// Command object. The parameter stays there after return, so a later call with the same
    /// Command does not retry again.
    /// </summary>
    private List<PSObject> ExecuteShellCommandsWithException(ExchangeOnlineCredentials credentials, Command command,
        CachedRunspace crs)
    {
        return RunActionWithLock(crs,
            () =>
            {
                var x = crs.Runspace.ExecuteShellCommand(command, false, string.Empty, out var errors).ToList();
                try
                {
                    GenerateExceptionIfNeed(credentials, errors);
                }
                catch (BusinessErrorException e) when (CanRetryWithOrganization(e, command))
                {
                    command.Parameters.Add("Organization", GetOrganizationName(credentials));
                    var res = crs.Runspace.ExecuteShellCommand(command, false, string.Empty, out var errors2).ToList();
                    GenerateExceptionIfNeed(credentials, errors2);
                    return res;
                }
                return x;
            });
    }
    /// <summary>
    /// Every error is recorded by its text with a null second argument, and the output is returned
    /// even when errors occurred.
    /// </summary>
    private List<PSObject> ExecuteShellCommands(IEnumerable<string> scripts, ResultObject resultObject,
        CachedRunspace crs)
    {
        return RunActionWithLock(crs,
            () =>
            {
                var result = crs.Runspace.ExecuteShellCommand(scripts, out var errors).ToList();
                foreach (var error in errors)
                {
                    resultObject.AddError(error.ToString(), null);
                }
                return result;
            });
    }
    /// <summary>
    /// Command counterpart of the script method above, with the same error collection.
    /// </summary>
    private List<PSObject> ExecuteShellCommands(Command command, ResultObject resultObject,
        CachedRunspace crs)
    {
        return RunActionWithLock(crs,
            () =>
            {
                var result = crs.Runspace.ExecuteShellCommand(command, false, string.Empty, out var errors).ToList();
                foreach (var error in errors)
                {
                    resultObject.AddError(error.ToString(), null);
                }
                return result;
            });
    }

    /// <summary>
    /// The cache key is a plain concatenation: TenantPrincipalName 'example.org' with KeySuffix
    /// '_x' gives 'example.org_x', and a null part adds nothing.
    /// </summary>
    private static string GetAuthorizationString(ExchangeOnlineCredentials credentials)
    {
        return credentials.TenantPrincipalName + credentials.KeySuffix;
    }

    /// <summary>
    /// Requires the text to contain WhatIf in any letter case, then runs it through the throwing
    /// path. It returns true when no errors occur and false when a BusinessErrorException or
    /// CommandNotFoundException reaches here; any other exception propagates.
    /// </summary>
    public bool ExecuteShellCommandWhatIf(ExchangeOnlineCredentialsCore credentials, string command)
    {
        if (command == null)
        {
            throw new ArgumentNullException(nameof(command));
        }
        if (!command.ToUpperInvariant().Contains("WHATIF", StringComparison.InvariantCultureIgnoreCase))
        {
            throw new ItemNotFoundException("WhatIf parameter is missed");
        }
        try
        {
            ExecuteShellCommandsWithException(credentials, new List<string> { command });
            return true;
        }
        catch (BusinessErrorException)
        {
            return false;
        }
        catch (CommandNotFoundException)
        {
            return false;
        }
    }

    /// <summary>
    /// Needs a non-empty TenantCertificateBase64. Each attempt opens a fresh runspace, out of
    /// process in cachedRunspace.Process when dedicated processes are on, and calls
    /// ConnectExchangeOnline. A failed runspace is closed and disposed before the method decides
    /// whether to retry.
    /// </summary>
    private Runspace CreateLoginedRunSpace(ExchangeOnlineCredentialsCore credentials, string[] commandNames, CachedRunspace cachedRunspace)
    {
        if (credentials.TenantCertificateBase64.IsNullOrEmpty())
        {
            throw new InvalidCredentialException($"Can't connect to Online Exchange because Tenant Application Certificate is empty");
        }

        int attemptsCont = 0;
        string[] possibleErrorsForRepeat =
        [
            "you have exceeded your budget to create runspace",
            "the specified ShellId is incorrect or the shell no longer exists on the server"
        ];
        // attemptsCont is incremented before this check, so failures one to five with a listed
        // message retry and the sixth throws: at most six attempts with five 30-second waits.
        bool IsExceptionAvailable(Exception f) => attemptsCont <= 5 &&
                                                  Array.Exists(possibleErrorsForRepeat, m => f.Message.Contains(m, StringComparison.InvariantCultureIgnoreCase));
        Runspace runSpace;
        do
        {
            runSpace = UseDedicatedProcessesForPowerShell
                ? cachedRunspace.Process.OpenOutOfProcessRunspaceForExchangeOnline()
                : RunspaceExtensions.OpenRunspaceForExchangeOnline();

            // A null TenantPrincipalName becomes an empty name.
            runSpace.Name = credentials.TenantPrincipalName ?? "";

            try
            {
                runSpace.ConnectExchangeOnline(credentials, commandNames);
                break;
            }
            catch (Exception exception)
            {
                // Closed even when retrying, since the next attempt opens a new runspace.
                runSpace.Close();
                runSpace.Dispose();
                attemptsCont++;
                if (IsExceptionAvailable(exception))
                {
                    Log.WriteWarning($"ConnectExchangeOnline '{cachedRunspace.Key}' error: {exception.Message}");
                    Thread.Sleep(30000);
                    continue;
                }
                // Any failure that is not retried is wrapped as InvalidCredentialException,
                // whatever its cause, carrying AppId, TenantPrincipalName and the original
                // message.
                throw new InvalidCredentialException($"Can't connect to Online Exchange using this data: AppId='{credentials.AppId}'; Organization Domain='{credentials.TenantPrincipalName}'; {exception.Message}", exception);
            }
        } while (true);

        return runSpace;
    }
}
