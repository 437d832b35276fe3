/*
 * Bridges the hosting platform and a remote Exchange PowerShell endpoint, and provides the shared
 * plumbing the other parts of ExchangeSE build on. OpenRunspace takes the IIS application pool
 * identity as a credential and tries each configured PowerShell URL in turn. It then pins the
 * session to PrimaryDomainController, and the ExecuteShellCommand and ExecuteShellCommandEx
 * overloads run single cmdlets on that runspace, collecting non-terminating errors. Callers must
 * open a runspace, run commands on it, and release it with CloseRunspace. The remaining helpers
 * turn PSObject results, AD paths and "unlimited" values into plain types, and the item overrides
 * loop over Organization and ExchangeDomain items, logging each failure and moving on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Remoting;
using System.Management.Automation.Runspaces;
using System.Net.Http;
using System.Security;
using System.Text;
using System.Security.Principal;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Web.Administration;
using TalleRex.Base.Log;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.HostedSolution.Helpers;
using ServiceProviderItem = TalleRex.Providers.Base.Common.ServiceProviderItem;


namespace TalleRex.Providers.HostedSolution;

public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
{
    #region ServiceProviderBase overrides

    /// <summary>
    /// Items that are not Organization are skipped. Each organization is switched inside its own
    /// try block, so one failure is logged and the rest of the array is still processed; nothing is
    /// rethrown.
    /// </summary>
    public override void ChangeServiceItemsState(ServiceProviderItem[] items, bool enabled)
    {
        foreach (var item in items)
        {
            if (item is not Organization org) continue;
            try
            {
                ChangeOrganizationState(org.DistinguishedName, enabled);
            }
            catch (Exception ex)
            {
                Log.WriteError("Error switching '" + item.Name + "' " + item.GetType().Name, ex);
            }
        }
    }

    /// <summary>
    /// Organizations are removed together with all the address lists, offline address book,
    /// security group and policy recorded on the item. Accepted domains are removed by name, with
    /// null as the first argument. Any other item type is ignored, and each failure is logged
    /// without stopping the loop.
    /// </summary>
    public override void DeleteServiceItems(ServiceProviderItem[] items)
    {
        foreach (var item in items)
        {
            try
            {
                if (item is Organization org)
                {
                    DeleteOrganization(org.OrganizationId, org.DistinguishedName,
                        org.GlobalAddressList, org.AddressList, org.RoomsAddressList,
                        org.OfflineAddressBook, org.SecurityGroup, org.AddressBookPolicy, null);
                }
                else if (item is ExchangeDomain domain)
                {
                    DeleteAcceptedDomainHelper(null, domain.Name);
                }
            }
            catch (Exception ex)
            {
                Log.WriteError("Error deleting '" + item.Name + "' " + item.GetType().Name, ex);
            }
        }
    }

    /// <summary>
    /// The returned array holds one entry per Organization that was measured without error. Items
    /// that fail or are not organizations are left out, so the result can be shorter than the
    /// input, and callers match entries by ItemId rather than by position.
    /// </summary>
    public override ServiceProviderItemDiskSpace[] GetServiceItemsDiskSpace(ServiceProviderItem[] items)
    {
        var itemsDiskSpace = new List<ServiceProviderItemDiskSpace>();
        foreach (var item in items)
        {
            if (item is Organization org)
            {
                try
                {
                    Log.WriteStart("Calculating '" + item.Name + "' disk space");
                    ServiceProviderItemDiskSpace itemDiskSpace = new ServiceProviderItemDiskSpace();
                    itemDiskSpace.ItemId = item.Id;
                    itemDiskSpace.DiskSpace =
                        GetExchangeDiskSpaceWithMailboxesInfo(org.OrganizationId, org.DistinguishedName).DiskSpace;
                    itemsDiskSpace.Add(itemDiskSpace);
                    Log.WriteEnd("Calculating '" + item.Name + "' disk space");
                }
                catch (Exception ex)
                {
                    Log.WriteError("Error calculating '" + item.Name + "' Exchange organization disk space", ex);
                }
            }
        }
        return itemsDiskSpace.ToArray();
    }

    #endregion

    /// <summary>
    /// Builds the credential OpenRunspace uses from the identity configured for the current IIS
    /// application pool. The pool name comes from the request's APP_POOL_ID server variable, or
    /// from the environment variable of the same name when the request has none. Throws if neither
    /// source gives a name or IIS has no pool by that name.
    /// </summary>
    private PSCredential GetApPoolCredential()
    {
        string appPoolId = _context.GetServerVariable("APP_POOL_ID");
        if (string.IsNullOrEmpty(appPoolId))
        {
            appPoolId = Environment.GetEnvironmentVariable("APP_POOL_ID");
        }

        if (string.IsNullOrEmpty(appPoolId))
        {
            throw new Exception("Cant get Application Pool name of the current Exchange Server");
        }

        // ServerManager reads the local IIS configuration and is disposed when the block ends.
        ExchangeLog.DebugInfo("GetApPoolCredential: reading identity of application pool '{0}' from IIS configuration",
            appPoolId);
        using (var serverManager = new ServerManager())
        {
            var appPool = serverManager.ApplicationPools[appPoolId] ??
                          throw new Exception("Application pool '" + appPoolId +
                                              "' of the current Exchange Server is not found in IIS configuration");
            var securePassword = new SecureString();
            string password = appPool.ProcessModel.Password;
            string username = appPool.ProcessModel.UserName;
            // Only whether a password is present is logged, never its value.
            ExchangeLog.DebugInfo(
                "GetApPoolCredential: application pool '{0}' runs as {1} '{2}', password {3}",
                appPoolId, appPool.ProcessModel.IdentityType, username,
                string.IsNullOrEmpty(password) ? "empty" : "set");
            // An empty configured password produces an empty SecureString rather than an error.
            foreach (var c in password)
            {
                securePassword.AppendChar(c);
            }

            return new PSCredential(username, securePassword);
        }
    }

    /// <summary>
    /// Alternative credential taken from the ExchangeProvider:Username and
    /// ExchangeProvider:Password configuration keys. Both must be non-empty or
    /// InvalidOperationException is thrown, and the password is made read-only once copied.
    /// </summary>
    private PSCredential GetCredential()
    {
        var username = _configuration["ExchangeProvider:Username"];
        var password = _configuration["ExchangeProvider:Password"];

        if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
            throw new InvalidOperationException(
                "Exchange provider credentials not configured in appsettings.json (ExchangeProvider:Username / ExchangeProvider:Password)");

        var securePassword = new SecureString();
        foreach (var c in password)
            securePassword.AppendChar(c);
        securePassword.MakeReadOnly();

        return new PSCredential(username, securePassword);
    }

    /// <summary>
    /// Returns true only when a bind with the given credentials succeeds and a search finds an
    /// object whose userPrincipalName equals the username, so the username must be given as a UPN.
    /// Any exception, including a failed bind, yields false.
    /// </summary>
    public bool CheckAccountCredentials(string username, string password)
    {
        try
        {
            var root = AdController.Execute(adManager =>
            {
                return adManager.GetRootADObject();
            });
            // DirectoryEntry binds lazily, so wrong credentials surface as an exception from
            // FindOne, which the catch below turns into false.
            using var boundRoot = new DirectoryEntry(root.Path, username, password);
            var searcher = new DirectorySearcher(boundRoot)
            {
                Filter = "(userPrincipalName=" + EscapeLdapFilterValue(username) + ")",
                PropertiesToLoad = { "cn" }
            };

            return searcher.FindOne() != null;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Replaces the characters that carry meaning in an LDAP search filter with a backslash and
    /// their two-digit hex code. For example "a*(b)" becomes "a\2a\28b\29", so user input cannot
    /// widen or break the filter. Null or empty input gives an empty string.
    /// </summary>
    private static string EscapeLdapFilterValue(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return string.Empty;
        }

        var escaped = new StringBuilder();
        foreach (var c in value)
        {
            switch (c)
            {
                case '\\': escaped.Append("\\5c"); break;
                case '*': escaped.Append("\\2a"); break;
                case '(': escaped.Append("\\28"); break;
                case ')': escaped.Append("\\29"); break;
                case '\0': escaped.Append("\\00"); break;
                default: escaped.Append(c); break;
            }
        }

        return escaped.ToString();
    }

    /// <summary>
    /// Defaults to Kerberos; a derived provider can override it to change how the WSMan connection
    /// authenticates.
    /// </summary>
    protected virtual AuthenticationMechanism PowerShellAuthentication => AuthenticationMechanism.Kerberos;

    /// <summary>
    /// Returns an opened runspace already pinned to PrimaryDomainController; the caller owns it and
    /// must pass it to CloseRunspace. The URL manager is kept between calls, so after a failure the
    /// next call starts from the URL that last worked or is being tried.
    /// </summary>
    protected Runspace OpenRunspace()
    {
        ExchangeLog.LogStart("OpenRunspace");
        ExchangeLog.DebugInfo("PowerShell Urls: {0}", PowerShellUrl);
        // The manager is created lazily, and reset to null after every URL has failed, so a later
        // call starts again from the first URL.
        if (_powershellUrlManager == null)
        {
            _powershellUrlManager = new PowershellUrlManager(PowerShellUrl);
        }

        var credential = GetApPoolCredential();
        var connectionInfo = new WSManConnectionInfo(new Uri(_powershellUrlManager.GetCurrentPowershell()),
            ExchangeShellUri, credential)
        {
            // Redirects are not followed and the open attempt is limited to 30 seconds per URL,
            // which bounds the total wait to roughly 30 seconds times the number of URLs.
            AuthenticationMechanism = PowerShellAuthentication,
            MaximumConnectionRedirectionCount = 0,
            NoMachineProfile = true,
            OpenTimeout = 30000, // 30 sec
            ProxyAccessType = ProxyAccessType.None
        };

        var runSpace = RunspaceFactory.CreateRunspace(connectionInfo);
        ExchangeLog.DebugInfo("OpenRunspace: opening {0} as '{1}', authentication {2}",
            connectionInfo.ConnectionUri, credential.UserName, connectionInfo.AuthenticationMechanism);
        var watch = System.Diagnostics.Stopwatch.StartNew();
        try
        {
            runSpace.Open();
        }
        catch (Exception e)
        {
            ExchangeLog.LogWarning(
                $"Exchange Powershell url {_powershellUrlManager.GetCurrentPowershell()} failed after {watch.Elapsed.TotalSeconds:F0} s, " +
                $"runspace state {runSpace.RunspaceStateInfo.State}. Error: {e.Message}");
            // The failed runspace is released before the next attempt so it does not linger.
            CloseRunspace(runSpace);
            if (_powershellUrlManager.IsLastUrl())
            {
                ExchangeLog.LogError("All Exchange Powershell urls failed.", e);
                _powershellUrlManager = null;
                throw;
            }
            else
            {
                _powershellUrlManager.SetNextUrl();
                ExchangeLog.LogInfo("Try " + _powershellUrlManager.GetCurrentPowershell() +
                                    " powershell url");
                // Recursion moves one URL forward per failure; it ends either with an opened
                // runspace or when IsLastUrl reports no URL is left and the exception is rethrown.
                return OpenRunspace();
            }
        }

        ExchangeLog.LogEnd("OpenRunspace in {0:F1} s", watch.Elapsed.TotalSeconds);
        // Every later cmdlet in this session reads and writes AD through the preferred server set
        // here.
        Command cmd = new Command("Set-ADServerSettings");
        cmd.Parameters.Add("PreferredServer", PrimaryDomainController);
        try
        {
            // Runs without the automatic DomainController parameter that the other commands
            // receive.
            ExecuteShellCommand(runSpace, cmd, useDomainController: false);
        }
        catch
        {
            // If pinning fails the runspace is closed before rethrowing, so callers never get a
            // session that is open but not pinned.
            CloseRunspace(runSpace);
            throw;
        }
        return runSpace;
    }

    /// <summary>
    /// Accepts null and runspaces in any state. Close is attempted only on an opened runspace,
    /// Dispose always runs, and errors from either step are logged and swallowed, so it can be
    /// called from catch and finally blocks without hiding the original exception.
    /// </summary>
    protected void CloseRunspace(Runspace runspace)
    {
        try
        {
            if (runspace != null && runspace.RunspaceStateInfo.State == RunspaceState.Opened)
            {
                runspace.Close();
            }
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("Runspace error", ex);
        }

        try
        {
            runspace?.Dispose();
        }
        catch (Exception ex)
        {
            ExchangeLog.LogError("Dispose Runspace error", ex);
        }
    }

    /// <summary>
    /// Shorthand that adds the DomainController parameter and logs each command error as a warning.
    /// </summary>
    protected Collection<PSObject> ExecuteShellCommand(Runspace runSpace, Command cmd)
    {
        return ExecuteShellCommand(runSpace, cmd, true, true);
    }

    protected Collection<PSObject> ExecuteShellCommand(Runspace runSpace, Command cmd, bool useDomainController)
    {
        return ExecuteShellCommand(runSpace, cmd, useDomainController, out var errors);
    }

    protected Collection<PSObject> ExecuteShellCommand(Runspace runSpace, Command cmd, bool useDomainController,
        bool writeErrorExchangeLog)
    {
        return ExecuteShellCommand(runSpace, cmd, useDomainController, out var errors, writeErrorExchangeLog);
    }

    /// <summary>
    /// Records every command error's text in res.ErrorCodes and, by default, marks res as failed;
    /// the collected results are returned either way.
    /// </summary>
    protected Collection<PSObject> ExecuteShellCommand(Runspace runSpace, Command cmd, ResultObject res)
    {
        return ExecuteShellCommand(runSpace, cmd, res, true);
    }

    /// <summary>
    /// Invokes the PowerShell cmdlet and records cmdlet errors in the result object.
    /// </summary>
    /// <param name="setIsSuccess">Specifies whether to set IsSuccess property of the result object in case of error</param>
    protected Collection<PSObject> ExecuteShellCommand(Runspace runSpace, Command cmd, ResultObject res,
        bool setIsSuccess)
    {
        Collection<PSObject> results = ExecuteShellCommand(runSpace, cmd, out var errors);

        // Errors are appended, not replacing earlier entries, so one ResultObject can gather
        // errors from several commands.
        if (errors.Length > 0)
        {
            foreach (var error in errors)
            {
                res.ErrorCodes.Add(error.ToString());
            }

            if (setIsSuccess)
            {
                res.IsSuccess = false;
            }
        }

        return results;
    }

    /// <summary>
    /// Defaults: DomainController added, errors logged.
    /// </summary>
    protected Collection<PSObject> ExecuteShellCommand(Runspace runSpace, Command cmd, out object[] errors)
    {
        return ExecuteShellCommand(runSpace, cmd, true, out errors, true);
    }

    /// <summary>
    /// Core runner used by the ExecuteShellCommand overloads. It runs one cmdlet in a new pipeline
    /// and returns its output. Non-terminating errors are returned through errors, which is an
    /// empty array when there are none and never null. Terminating errors are not caught here and
    /// propagate out of Invoke to the caller.
    /// </summary>
    protected Collection<PSObject> ExecuteShellCommand(Runspace runSpace, Command cmd, bool useDomainController,
        out object[] errors, bool writeErrorExchangeLog = true)
    {
        ExchangeLog.LogStart("ExecuteShellCommand");
        List<object?> errorList = new List<object?>();


        // The DomainController parameter is added to the caller's own Command object, so the same
        // Command is modified in place.
        if (useDomainController)
        {
            var primaryController = new CommandParameter("DomainController", PrimaryDomainController);
            if (!cmd.Parameters.Contains(primaryController))
            {
                cmd.Parameters.Add(primaryController);
            }
        }

        ExchangeLog.DebugCommand(cmd);
        using var pipeLine = runSpace.CreatePipeline();
        pipeLine.Commands.Add(cmd);
        Collection<PSObject> results = pipeLine.Invoke();
        if (pipeLine.Error != null && pipeLine.Error.Count > 0)
        {
            // NonBlockingRead drains the error objects already written, which after Invoke returns
            // is all of them.
            foreach (var error in pipeLine.Error.NonBlockingRead())
            {
                errorList.Add(error);
                if (writeErrorExchangeLog)
                {
                    // The warning includes the command text so the failing cmdlet can be
                    // identified in the log.
                    ExchangeLog.LogWarning($"Invoke error: {error}. {cmd.CommandText}");
                }
            }
        }

        errors = errorList.ToArray()!;
        ExchangeLog.LogEnd("ExecuteShellCommand");
        return results;
    }

    /// <summary>
    /// Throws if the command produced errors but the caller requested throwing.
    /// </summary>
    protected static void ThrowIfShellErrors(bool throwOnError, object[] errors)
    {
        if (throwOnError && errors.Length > 0)
            throw new Exception(string.Join(". ", errors));
    }

    /// <summary>
    /// Shorthand that adds the DomainController parameter and never throws for non-terminating
    /// errors.
    /// </summary>
    protected Collection<PSObject> ExecuteShellCommandEx(Runspace runSpace, Command cmd)
    {
        return ExecuteShellCommandEx(runSpace, cmd, true);
    }

    /// <summary>
    /// With throwException set, any non-terminating error becomes an Exception whose message joins
    /// all error texts with ". "; otherwise errors are only logged.
    /// </summary>
    protected Collection<PSObject> ExecuteShellCommandEx(Runspace runSpace, Command cmd, bool useDomainController,
        bool throwException = false)
    {
        Collection<PSObject> results =
            ExecuteShellCommandEx(runSpace, cmd, useDomainController, out var errors);
        if (throwException)
        {
            if (errors.Length > 0)
            {
                throw new Exception(string.Join(". ", errors));
            }
        }

        return results;
    }

    protected Collection<PSObject> ExecuteShellCommandEx(Runspace runSpace, Command cmd,
        out object[] errors)
    {
        return ExecuteShellCommandEx(runSpace, cmd, true, out errors);
    }

    /// <summary>
    /// Same pipeline logic as the core ExecuteShellCommand, but every error is logged as a warning
    /// without the command text, and logging cannot be turned off.
    /// </summary>
    protected Collection<PSObject> ExecuteShellCommandEx(Runspace runSpace, Command cmd,
        bool useDomainController, out object[] errors)
    {
        ExchangeLog.LogStart("ExecuteShellCommandEx");
        List<object?> errorList = new List<object?>();

        if (useDomainController)
        {
            var primaryController = new CommandParameter("DomainController", PrimaryDomainController);
            if (!cmd.Parameters.Contains(primaryController))
            {
                cmd.Parameters.Add(primaryController);
            }
        }


        ExchangeLog.DebugCommand(cmd);
        using var pipeLine = runSpace.CreatePipeline();
        pipeLine.Commands.Add(cmd);
        var results = pipeLine.Invoke();
        if (pipeLine.Error != null && pipeLine.Error.Count > 0)
        {
            foreach (var error in pipeLine.Error.NonBlockingRead())
            {
                errorList.Add(error);
                ExchangeLog.LogWarning($"Invoke error: {error}");
            }
        }

        errors = errorList.ToArray()!;
        ExchangeLog.LogEnd("ExecuteShellCommandEx");
        return results;
    }

    /// <summary>
    /// Returns the DistinguishedName of the single object a cmdlet produced. Throws for a null or
    /// empty result, for more than one object unless getFirst is set (in which case the first is
    /// used), and when the first object has no DistinguishedName member.
    /// </summary>
    protected string GetResultObjectDN(Collection<PSObject> result, bool getFirst = false)
    {
        ExchangeLog.LogStart("GetResultObjectDN");
        if (result == null)
        {
            throw new ArgumentNullException(nameof(result), "Execution result is not specified");
        }

        if (result.Count < 1)
        {
            throw new ArgumentException("Execution result does not contain any object");
        }

        if (result.Count > 1 && !getFirst)
        {
            throw new ArgumentException("Execution result contains more than one object");
        }

        var distinguishedName = result[0].Members["DistinguishedName"] ??
                                throw new ArgumentException(
                                    "Execution result does not contain DistinguishedName property",
                                    nameof(result));

        string dn = distinguishedName.Value.ToString();
        ExchangeLog.LogEnd("GetResultObjectDN");

        return dn;
    }

    /// <summary>
    /// Non-throwing counterpart of GetResultObjectDN: returns null for a null or empty result, a
    /// missing member or a null value. When several objects are present it uses the first without
    /// complaint.
    /// </summary>
    protected string CheckResultObjectDN(Collection<PSObject> result)
    {
        if (result == null || result.Count < 1)
        {
            return null;
        }

        PSMemberInfo member = result[0].Members["DistinguishedName"];

        if (member == null)
        {
            return null;
        }

        var dn = member.Value;

        return dn?.ToString();
    }

    /// <summary>
    /// Strict variant for Identity: exactly one object is required, with no getFirst option, and a
    /// missing Identity member throws.
    /// </summary>
    protected string GetResultObjectIdentity(Collection<PSObject> result)
    {
        ExchangeLog.LogStart("GetResultObjectIdentity");
        if (result == null)
        {
            throw new ArgumentNullException(nameof(result));
        }

        if (result.Count < 1)
        {
            throw new ArgumentException("Execution result is empty");
        }

        if (result.Count > 1)
        {
            throw new ArgumentException("Execution result contains more than one object");
        }

        var identity = result[0].Members["Identity"] ??
                       throw new ArgumentException("Execution result does not contain Identity property");
        string id = identity.Value.ToString();
        ExchangeLog.LogEnd("GetResultObjectIdentity");

        return id;
    }

    protected string GetPSObjectIdentity(PSObject obj)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(nameof(obj));
        }

        // Throws ArgumentException when the object has no Identity member, unlike
        // GetPSObjectPropertySafe, which returns null in that case.
        var identity = obj.Members["Identity"] ??
                       throw new ArgumentException("PSObject does not contain Identity property");
        return identity.Value.ToString();
    }

    /// <summary>
    /// A missing member makes Members[name] null, so the Value access throws; use
    /// GetPSObjectPropertySafe when the property may be absent.
    /// </summary>
    protected object GetPSObjectProperty(PSObject obj, string name)
    {
        return obj.Members[name].Value;
    }

    /// <summary>
    /// Returns null when the object, its member collection or the named member is null; otherwise
    /// returns the member's raw value, which may itself be null.
    /// </summary>
    protected object GetPSObjectPropertySafe(PSObject obj, string name)
    {
        if (obj?.Members?[name] == null)
        {
            return null;
        }

        return obj.Members[name].Value;
    }

    protected bool GetBoolProp(PSObject obj, string name)
    {
        // Values wrapped in a PSObject are unwrapped to the underlying object first. Only a boxed
        // bool true gives true; a missing member, null or any other type gives false.
        var value = obj.Members[name]?.Value;
        if (value is PSObject pso) value = pso.BaseObject;
        return value is bool b && b;
    }

    protected int GetIntProp(PSObject obj, string name)
    {
        // Same unwrapping as GetBoolProp; only a boxed int is returned, and a missing member, null
        // or any other type, such as a long, yields 0.
        var value = obj.Members[name]?.Value;
        if (value is PSObject pso) value = pso.BaseObject;
        return value is int i ? i : 0;
    }

    protected string ObjToString(object obj)
    {
        if (obj == null)
        {
            return null;
        }

        return obj.ToString();
    }

    protected int ConvertUnlimitedToInt32(object param)
    {
        return PsObjectHelper.ConvertUnlimitedToInt32(param);
    }

    protected long ConvertUnlimitedToBytes(object param)
    {
        return PsObjectHelper.ConvertUnlimitedToBytes(param);
    }

    protected long ConvertUnlimitedToKB(object param)
    {
        return PsObjectHelper.ConvertUnlimitedToKB(param);
    }

    protected long ConvertUnlimitedToMB(object param)
    {
        return PsObjectHelper.ConvertUnlimitedToMB(param);
    }

    protected int ConvertUnlimitedToHours(object param)
    {
        return PsObjectHelper.ConvertUnlimitedToHours(param);
    }

    protected int ConvertUnlimitedToMinutes(object param)
    {
        return PsObjectHelper.ConvertUnlimitedToMinutes(param);
    }

    protected int ConvertUnlimitedTimeSpanToDays(object param)
    {
        return PsObjectHelper.ConvertUnlimitedTimeSpanToDays(param);
    }

    protected int ConvertEnhancedTimeSpanToDays(object param)
    {
        return PsObjectHelper.ConvertEnhancedTimeSpanToDays(param);
    }

    protected string ConvertKBToUnlimited(long kb)
    {
        return PsObjectHelper.ConvertKBToUnlimitedString(kb);
    }

    protected string ConvertInt32ToUnlimited(int value)
    {
        return PsObjectHelper.ConvertInt32ToUnlimitedString(value);
    }

    protected string ConvertHoursToUnlimitedTimeSpan(int value)
    {
        return PsObjectHelper.ConvertHoursToUnlimitedTimeSpanString(value);
    }

    protected string ConvertMinutesToUnlimitedTimeSpan(int value)
    {
        return PsObjectHelper.ConvertMinutesToUnlimitedTimeSpanString(value);
    }

    protected string ConvertDaysToUnlimitedTimeSpan(int value)
    {
        return PsObjectHelper.ConvertDaysToUnlimitedTimeSpanString(value);
    }

    protected string ConvertDaysToEnhancedTimeSpan(int days)
    {
        return PsObjectHelper.ConvertDaysToEnhancedTimeSpanString(days);
    }

    protected int ConvertUnlimitedToDays(object param)
    {
        // Null gives 0 here before the shared conversion is reached; other values go through the
        // same conversion as ConvertUnlimitedTimeSpanToDays.
        return param == null ? 0 : PsObjectHelper.ConvertUnlimitedTimeSpanToDays(param);
    }

    protected string ConvertMinutesToUnlimited(int minutes)
    {
        return PsObjectHelper.ConvertMinutesToUnlimitedTimeSpanString(minutes);
    }

    protected string ConvertDaysToUnlimited(int days)
    {
        return PsObjectHelper.ConvertDaysToUnlimitedTimeSpanString(days);
    }

    protected string ConvertHoursToUnlimited(int hours)
    {
        return PsObjectHelper.ConvertHoursToUnlimitedTimeSpanString(hours);
    }

    protected string ConvertMBToUnlimited(long mb)
    {
        return PsObjectHelper.ConvertMBToUnlimitedString(mb);
    }

    protected string SmtpAddressToString(object smtpAddress)
    {
        if (smtpAddress == null)
        {
            return null;
        }

        return smtpAddress.ToString();
    }

    protected string ProxyAddressToString(object value)
    {
        if (value == null)
        {
            return null;
        }

        return value.ToString();
    }

    protected string CountryInfoToString(object value)
    {
        return PsObjectHelper.ParseCountryInfo(value);
    }

    protected byte[] ConvertBinaryFileDataToByte(object data)
    {
        return PsObjectHelper.ConvertBinaryFileDataToBytes(data);
    }

    /// <summary>
    /// -1 is passed through unchanged. Other values are shifted right by 20 bits, which divides by
    /// 1,048,576 and rounds down, so 5,767,168 bytes gives 5; a result beyond int range makes
    /// Convert.ToInt32 throw OverflowException.
    /// </summary>
    protected int ConvertBytesToMb(long bytes)
    {
        if (bytes == -1)
        {
            return -1;
        }

        return Convert.ToInt32(bytes >> 20);
    }

    /// <summary>
    /// Null maps to 0; any other value is boxed and converted with Convert.ToInt32.
    /// </summary>
    protected int ConvertNullableToInt32<T>(T? value) where T : struct
    {
        if (value == null)
        {
            return 0;
        }

        return (int)Convert.ToInt32(value);
    }

    /// <summary>
    /// Inverse of ConvertNullableToInt32: 0 becomes null, so an unset value and zero cannot be told
    /// apart after a round trip.
    /// </summary>
    protected int? ConvertInt32ToNullable(int value)
    {
        if (value == 0)
        {
            return null;
        }

        return value;
    }

    protected DateTime ConvertNullableToDateTime(DateTime? value)
    {
        return value ?? DateTime.MinValue;
    }

    protected bool ConvertNullableToBoolean(bool? value)
    {
        return value ?? false;
    }

    /// <summary>
    /// Resolves each account to its recipient distinguished name, one lookup per account, keeping
    /// the input order; null or empty input returns an empty array without touching the runspace.
    /// </summary>
    protected string[] SetSendOnBehalfAccounts(Runspace runspace, string[] accounts)
    {
        if (accounts == null || accounts.Length < 1)
        {
            return [];
        }

        return accounts.Select(a => GetRecipientDistinguishedName(runspace, a)).ToArray();
    }

    /// <summary>
    /// Splits accounts by recipient type. Mail-enabled universal distribution groups go to dlIds
    /// and every other resolved recipient goes to ids; accounts whose type or id cannot be resolved
    /// are dropped. Both outputs are empty arrays, never null, even for null input.
    /// </summary>
    protected void SetAccountIds(Runspace runspace, string[] accounts,
        out string[] ids,
        out string[] dlIds)
    {
        ids = [];
        dlIds = [];

        if (accounts == null || accounts.Length < 1)
        {
            return;
        }

        List<string> idsList = new List<string>();
        List<string> dlIdsList = new List<string>();

        foreach (var strAccount in accounts)
        {
            var type = GetRecipientType(runspace, strAccount, out string accId);

            if (type != null && accId != null)
            {
                if (type == "MailUniversalDistributionGroup")
                {
                    dlIdsList.Add(accId);
                }
                else
                {
                    idsList.Add(accId);
                }
            }
        }

        ids = idsList.Count > 0 ? idsList.ToArray() : [];
        dlIds = dlIdsList.Count > 0 ? dlIdsList.ToArray() : [];
    }

    /// <summary>
    /// Reads ManagedBy with GetPSObjectProperty, so a group object without that property throws;
    /// each parsed id is returned as its string form.
    /// </summary>
    protected string[] GetGroupManager(PSObject group)
    {
        List<string> outManagers = PsObjectHelper.ParseADObjectIds(GetPSObjectProperty(group, "ManagedBy"));
        if (outManagers.Count <= 0)
            return [];
        return outManagers.Select(item => ObjToString(item)).ToArray();
    }

    /// <summary>
    /// Tolerant counterpart of GetGroupManager: a missing ManagedBy property yields an empty list,
    /// and null, empty or whitespace-only entries are skipped.
    /// </summary>
    protected List<string> GetGroupManagerAccount(Runspace runSpace, PSObject item)
    {
        List<string> managers = new List<string>();
        foreach (var t in PsObjectHelper.ParseADObjectIds(GetPSObjectPropertySafe(item, "ManagedBy")))
        {
            if (!string.IsNullOrWhiteSpace(t))
            {
                managers.Add(t);
            }
        }

        return managers;
    }

    protected string ConvertADPathToCanonicalName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }

        StringBuilder result = new StringBuilder();

        List<string> ouList = new List<string>();
        List<string> orgList = new List<string>();

        name = RemoveADPrefix(name);

        // Only upper-case DC=, OU= and CN= prefixes are recognised; components with any other
        // prefix are dropped.
        foreach (var t in name.Split(','))
        {
            if (t.StartsWith("DC="))
            {
                orgList.Add(t.Substring(3));
            }
            else if (t.StartsWith("OU="))
            {
                ouList.Add(t.Substring(3));
            }
            else if (t.StartsWith("CN="))
            {
                ouList.Add(t.Substring(3));
            }
        }

        for (int i = 0; i < orgList.Count; i++)
        {
            result.Append(orgList[i]);
            if (i < orgList.Count - 1)
            {
                result.Append(".");
            }
        }

        // Container parts are listed leaf-first in a DN, so they are appended in reverse to read
        // from the domain downward.
        for (int i = ouList.Count - 1; i >= 0; i--)
        {
            result.Append("/");
            result.Append(ouList[i]);
        }

        return result.ToString();
    }

    protected string ConvertDomainName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return string.Empty;
        }

        StringBuilder result = new StringBuilder("LDAP://");

        string[] parts = name.Split('.');
        for (int i = 0; i < parts.Length; i++)
        {
            result.Append("DC=");
            result.Append(parts[i]);
            if (i < parts.Length - 1)
            {
                result.Append(",");
            }
        }

        return result.ToString();
    }

    protected string RemoveADPrefix(string path)
    {
        string srcPath = path;
        if (srcPath.ToUpper().StartsWith("LDAP://"))
        {
            srcPath = srcPath.Substring(7);
            int idx = srcPath.IndexOf("/");
            if (idx != -1)
            {
                srcPath = srcPath.Substring(idx + 1);
            }
        }

        return srcPath;
    }

    protected string AddADPrefix(string path)
    {
        if (path.ToUpper().StartsWith("LDAP://"))
        {
            return path;
        }

        return "LDAP://" + PrimaryDomainController + "/" + path;
    }
}
