/*
 * Wraps Exchange Online operations for a tenant: mailbox listing, storage usage, delegation
 * lookups, mailbox creation, Send As cleanup, allow/block list removal and management of the
 * runspace cache. Most members turn the caller's ExchangeOnlineCredentials into disposable core
 * credentials and run PowerShell command strings through the shared _eoRunspaceCache, or through a
 * runspace executor from GetRunspaceExecutor. The Graph-based members instead build a REST client
 * from the tenant id and the application's client id, secret and HttpClientFactory. Errors are
 * mostly wrapped in BusinessErrorException carrying the method name as its code, while
 * GetMailboxDelegation collects per-section failures as warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
    /// <summary>
    /// Removes allow/block list entries by id. The request is validated inside the try, so an
    /// ArgumentNullException or ArgumentException is also logged by the catch and rethrown
    /// unchanged. The finally block writes the end log on success and on failure alike.
    /// </summary>
    public void RemoveTenantAllowBlockListItems(ExchangeOnlineCredentials credentials, RemoveTenantAllowBlockListItemRequest request)
    {
        ExchangeOnlineLog.LogStart("Start of RemoveTenantAllowBlockListItems.");
        try
        {
            if (request is null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            // Blank and null ids are dropped before validation. For example, Ids of ["x", " ",
            // null] becomes ["x"]. Ids of ["", " "] becomes an empty array and is rejected below,
            // as is a null Ids list.
            var ids = request.Ids?.Where(static x => !string.IsNullOrWhiteSpace(x)).ToArray();
            if (string.IsNullOrWhiteSpace(request.ListType) || ids is null || ids.Length == 0)
            {
                throw new ArgumentException("A list type and at least one entry id are required.", nameof(request));
            }

            // The executor is disposed when the method returns, after Execute has finished.
            using var shell = GetRunspaceExecutor(credentials);
            var command = new EoRunspaceCommand("Remove-TenantAllowBlockListItems")
                .AddParameter("ListType", request.ListType)
                .AddParameter("Ids", ids);
            shell.Execute(command);
        }
        catch (Exception e)
        {
            ExchangeOnlineLog.LogError("Error on RemoveTenantAllowBlockListItems.", e);
            throw;
        }
        finally
        {
            ExchangeOnlineLog.LogEnd("End of RemoveTenantAllowBlockListItems.");
        }
    }

    /// <summary>
    /// Clears the EO runspace cache.
    /// </summary>
    public void ClearCache()
    {
        _eoRunspaceCache.ClearCache();
    }

    /// <summary>
    /// Clears expired items from the EO runspace cache (by lifetime).
    /// </summary>
    public void ClearExpiredItemsOfCache()
    {
        _eoRunspaceCache.ClearExpiredItemsOfCache();
    }

    /// <summary>
    /// Count of items in the EO runspace cache.
    /// </summary>
    public int CountOfCachedItems()
    {
        return _eoRunspaceCache.CacheCount;
    }

    /// <summary>
    /// Removes the cached runspace for the given credentials key (e.g. after disconnect).
    /// </summary>
    public void ClearItemFromCache(ExchangeOnlineCredentials credentials)
    {
        // The cache is keyed by the tenant principal name of the core credentials, so evicting
        // requires building those credentials first. They are disposed once the key has been read.
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        _eoRunspaceCache.ClearItemFromCache(credentialsCore.TenantPrincipalName);
    }

    /// <summary>
    /// Gets the list of Exchange Online mailboxes.
    /// </summary>
    /// <param name="credentials">The login credentials.</param>
    /// <param name="userPrincipalName">The user principal name.</param>
    /// <returns>Exchange Online mailboxes.</returns>
    public List<ExchangeOnlineMailboxTableItem> GetExchangeOnlineMailBoxes(ExchangeOnlineCredentials credentials, string? userPrincipalName = null)
    {
        // Both the runspace executor and the typed script map Get-Mailbox output onto
        // ExchangeOnlineMailboxTableItem.
        using var shell = GetRunspaceExecutor(credentials);
        var command = new EoRunspaceScript<ExchangeOnlineMailboxTableItem>("Get-Mailbox")
            .AddParameter("ResultSize", "unlimited");

        // Without a user principal name, every mailbox is returned, because ResultSize is
        // unlimited. With one, a filter is added on an exact UserPrincipalName match. The name is
        // passed through PowerShellQuote.InSingleQuotes before it is placed between single quotes
        // in the filter expression.
        if (userPrincipalName != null)
        {
            command.AddParameter(FilterParameter, $"{{UserPrincipalName -eq '{PowerShellQuote.InSingleQuotes(userPrincipalName)}'}}");
        }

        // The projection is applied to the command's results, limiting the returned properties to
        // the ones listed in GetMailboxSelectProperties.
        command.AddOnResultCommand($"Select-Object {GetMailboxSelectProperties}");
        var mailboxes = shell.Execute(command)
            .ToList();

        // LimitSizeInBytes is derived from the quota text after the list has been materialised. A
        // mailbox with a null or empty ProhibitSendReceiveQuota gets 0, and any other value is
        // handed to ParseByteQuantifiedSizePropertyValue.
        foreach (var mailbox in mailboxes)
        {
            mailbox.LimitSizeInBytes = string.IsNullOrEmpty(mailbox.ProhibitSendReceiveQuota)
                ? 0
                : ParseByteQuantifiedSizePropertyValue(mailbox.ProhibitSendReceiveQuota);
        }

        return mailboxes;
    }

    /// <summary>
    /// Gets the list of Exchange Online mailboxes using the Microsoft Graph API. Returns all mailboxes in the tenant.
    /// </summary>
    /// <param name="tenantId">The tenant ID (GUID) of the Exchange Online tenant.</param>
    /// <returns>Exchange Online mailboxes.</returns>
    /// <exception cref="System.Exception">Thrown when the Graph API request fails.</exception>
    public List<ExchangeOnlineMailboxTableItem> GetExchangeOnlineMailBoxesFromGraph(string tenantId)
    {
        var client = new GraphRestApiClientMailboxes(tenantId, this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
        return client.GetMailboxes();
    }

    /// <summary>
    /// Get mailbox detailed storage usage information.
    /// </summary>
    /// <param name="credentials">The login credentials.</param>
    /// <param name="mailboxName">The email address.</param>
    /// <param name="archiveDatabase">The archive database name.</param>
    /// <param name="litigationHoldEnabled">Does the mailbox have a Litigation hold enabled.</param>
    /// <returns>Mailbox storage detailed information.</returns>
    /// <exception cref="BusinessErrorException"> Unexpected error.</exception>
    public ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailed(ExchangeOnlineCredentials credentials, string mailboxName, string? archiveDatabase, bool litigationHoldEnabled)
    {
        // IsO365Account is set before the try, so it is present on the result even though the
        // result is only returned on success.
        var result = new ExchangeOnlineMailboxStorageUsageDetailed { IsO365Account = true };
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        try
        {
            result.MailboxName = mailboxName;
            result.ArchiveDatabase = archiveDatabase;

            var command = "Get-Mailbox";
            // The command is built as a single string passed by ref. Identity is appended when
            // mailboxName is not null, followed by a property selection, giving one Get-Mailbox
            // invocation.
            AddParameterIfNotNull(ref command, IdentityParameter, mailboxName);

            AddSelectParameterIfNotNull(ref command, ["ProhibitSendReceiveQuota", "RetentionPolicy", "ArchiveDatabase"]);

            // Only the first returned object is used. When Get-Mailbox returns nothing, the limit
            // stays unset and RetentionPolicy keeps its default. ArchiveDatabase keeps the
            // caller-supplied value assigned above. When a mailbox is returned, its
            // ArchiveDatabase replaces that value.
            if (_eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, command).FirstOrDefault() is { } mailboxInformation)
            {
                result.LimitSizeInBytes = ParseMailboxByteQuantifiedSizeProperty(mailboxInformation, "ProhibitSendReceiveQuota");
                result.RetentionPolicy = mailboxInformation.GetPropertyValue<string>("RetentionPolicy");
                result.ArchiveDatabase = mailboxInformation.GetPropertyValue<string>("ArchiveDatabase");
            }

            // statistics
            GetMailboxStatistics(credentialsCore, mailboxName, litigationHoldEnabled, result);
        }
        catch (System.Exception e)
        {
            // Any failure, including one from the statistics queries, is logged and rethrown as a
            // BusinessErrorException. Its code is the method name and its message is the original
            // exception's message, so the original exception type is not kept.
            Log.WriteError("Error on GetMailboxStorageUsageDetailed. ", e);

            throw new BusinessErrorException(
                new BusinessError { Code = nameof(GetMailboxStorageUsageDetailed), Message = e.Message ?? "" });
        }

        return result;
    }

    /// <summary>
    ///  Get mailbox detailed storage usage information using a pre-loaded ExchangeOnlineMailboxTableItem instead of executing multiple PowerShell commands.
    /// </summary>
    /// <param name="credentials">The login credentials containing connection details.</param>
    /// <param name="exchangeOnlineMailbox">Pre-loaded ExchangeOnlineMailboxTableItem containing basic mailbox properties.</param>    
    /// <returns>ExchangeOnlineMailboxStorageUsageDetailed containing comprehensive mailbox storage and usage information.</returns>
    public ExchangeOnlineMailboxStorageUsageDetailed GetMailboxStorageUsageDetailedV2(ExchangeOnlineCredentials credentials, ExchangeOnlineMailboxTableItem exchangeOnlineMailbox)
    {
        if (exchangeOnlineMailbox == null)
        {
            throw new System.ArgumentNullException(nameof(exchangeOnlineMailbox));
        }

        // This variant takes quota, retention policy and archive database from the pre-loaded item
        // instead of querying Get-Mailbox, so only the statistics commands reach the runspace.
        var result = new ExchangeOnlineMailboxStorageUsageDetailed { IsO365Account = true };

        try
        {
            result.MailboxName = exchangeOnlineMailbox.UserPrincipalName;
            result.ArchiveDatabase = exchangeOnlineMailbox.ArchiveDatabase;
            result.LimitSizeInBytes = exchangeOnlineMailbox.LimitSizeInBytes;
            result.RetentionPolicy = exchangeOnlineMailbox.RetentionPolicy;

            // The core credentials are created inside the try, so a failure while creating them is
            // also converted into a BusinessErrorException.
            using var credentialsCore = GetExchangeOnlineCredentials(credentials);
            GetMailboxStatistics(credentialsCore, exchangeOnlineMailbox.UserPrincipalName, exchangeOnlineMailbox.LitigationHoldEnabled, result);
        }
        catch (System.Exception e)
        {
            Log.WriteError("Error on GetMailboxStorageUsageDetails. ", e);

            throw new BusinessErrorException(
                new BusinessError { Code = nameof(GetMailboxStorageUsageDetailedV2), Message = e.Message ?? "" });
        }

        return result;
    }


    /// <summary>
    /// Fills size and logon fields of the given result in place. It issues up to three
    /// Get-MailboxStatistics/Get-MailboxFolderStatistics queries, one for the primary mailbox and
    /// one each for the archive and Recoverable Items when those apply. It throws whatever the
    /// runspace cache throws, and both callers wrap that exception.
    /// </summary>
    private void GetMailboxStatistics(ExchangeOnlineCredentialsCore credentials, string identity, bool litigationHoldEnabled, ExchangeOnlineMailboxStorageUsageDetailed mailboxStorageUsage)
    {
        var command = "Get-MailboxStatistics";

        AddParameterIfNotNull(ref command, IdentityParameter, identity);

        AddSelectParameterIfNotNull(ref command, ["TotalItemSize", "LastLogoffTime", "LastLogonTime"]);

        // If the statistics query returns no object, TotalSizeInBytes and the logon times are left
        // as they were on the result.
        if (_eoRunspaceCache.ExecuteShellCommandsWithException(credentials, command).FirstOrDefault() is { } statistics)
        {
            mailboxStorageUsage.TotalSizeInBytes = ParseMailboxByteQuantifiedSizeProperty(statistics, "TotalItemSize");
            // The casts assume these PowerShell properties hold DateTime values or null.
            mailboxStorageUsage.LastLogoffTime = (DateTime?)GetPSObjectProperty(statistics, "LastLogoffTime");
            mailboxStorageUsage.LastLogonTime = (DateTime?)GetPSObjectProperty(statistics, "LastLogonTime");
        }

        // Both sizes are reset to 0 before the optional queries, so a skipped or empty query
        // reports 0 rather than a stale value.
        mailboxStorageUsage.ArchiveSizeInBytes = 0;
        mailboxStorageUsage.LitigationSizeInBytes = 0;

        // archive
        if (mailboxStorageUsage.ArchiveEnabled)
        {
            // The -Archive switch is part of the base string, and Identity and the selection are
            // appended after it.
            var archiveCommand = "Get-MailboxStatistics -Archive";
            AddParameterIfNotNull(ref archiveCommand, IdentityParameter, identity);
            AddSelectParameterIfNotNull(ref archiveCommand, ["TotalItemSize"]);

            if (_eoRunspaceCache.ExecuteShellCommandsWithException(credentials, archiveCommand).FirstOrDefault() is { } archiveStatistics)
            {
                mailboxStorageUsage.ArchiveSizeInBytes = ParseMailboxByteQuantifiedSizeProperty(archiveStatistics, "TotalItemSize");
            }
        }

        // Litigation
        if (litigationHoldEnabled)
        {
            var litigationCommand = "Get-MailboxFolderStatistics -FolderScope RecoverableItems";
            AddParameterIfNotNull(ref litigationCommand, IdentityParameter, identity);
            AddSelectParameterIfNotNull(ref litigationCommand, ["FolderAndSubfolderSize"]);

            if (_eoRunspaceCache.ExecuteShellCommandsWithException(credentials, litigationCommand).FirstOrDefault() is { } litigationHold)
            {
                mailboxStorageUsage.LitigationSizeInBytes = ParseMailboxByteQuantifiedSizeProperty(litigationHold, "FolderAndSubfolderSize");
            }
        }
    }

    /// <summary>
    ///  Gets a list of all user mailboxes with the usage details in the tenant.
    /// </summary>
    /// <param name="tenantId">The Azure Active Directory tenant identifier.</param>
    /// <returns>Mailboxes usage details.</returns>
    public MailboxUsageDetail[] GetMailboxesUsageDetails(string tenantId)
    {
        // Retry limits for throttled or timed-out report downloads. The loop makes at most 5 calls
        // with up to 4 waits between them. If every call hits 429, the total wait is 4 × 5 = 20
        // minutes. If every call hits 504, it is 4 × 3 = 12 minutes.
        const int MaxWaitAttempts = 5;
        const int WaitMinutesTooManyRequests = 5;
        const int WaitMinutesDefault = 3;

        var client = new GraphRestApiClientReports(tenantId, this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
        var attempt = 0;
        while (true)
        {
            try
            {
                // Requests the usage report as CSV text for the D7 period. A null or empty body
                // yields an empty array instead of being parsed.
                var result = client.GetMailboxesUsageDetailsCsv("D7");
                if (result.IsNullOrEmpty())
                {
                    return [];
                }

                using var reader = new System.IO.StringReader(result);
                using var csv = new CsvHelper.CsvReader(reader, System.Globalization.CultureInfo.InvariantCulture);
                // The class map controls how CSV columns bind to MailboxUsageDetail properties,
                // with parsing under the invariant culture.
                csv.Context.RegisterClassMap<MailboxUsageDetailCsvMap>();
                // GetRecords reads lazily from the reader, so the records are materialised here
                // while the reader and the CsvReader are still undisposed.
                return csv.GetRecords<MailboxUsageDetail>().ToList().ToArray();
            }
            catch (Exception ex)
            {
                // Failures are classified by text in the exception message. A message containing
                // NotFound(404) means no report is available and returns an empty array.
                if (ex.Message.Contains("NotFound(404)", StringComparison.OrdinalIgnoreCase))
                {
                    return [];
                }

                var tooManyRequests = ex.Message.Contains("TooManyRequests(429)", StringComparison.OrdinalIgnoreCase);
                var gatewayTimeout = ex.Message.Contains("GatewayTimeout(504)", StringComparison.OrdinalIgnoreCase);

                // Only 429 and 504 are retried. Any other failure, including a CSV parsing error,
                // is rethrown with its original stack.
                if (!tooManyRequests && !gatewayTimeout)
                {
                    throw;
                }

                // The counter counts failed attempts. On the fifth failure, attempt reaches 5 and
                // the BusinessErrorException is thrown instead of waiting again. Its message names
                // the status of that last failure.
                attempt++;
                if (attempt >= MaxWaitAttempts)
                {
                    throw new BusinessErrorException(new BusinessError
                    {
                        Code = nameof(GetMailboxesUsageDetails),
                        Message = $"{(tooManyRequests ? "TooManyRequests(429)" : "GatewayTimeout(504)")} error. {MaxWaitAttempts} attempts with delay was made"
                    });
                }

                var waitMinutes = tooManyRequests ? WaitMinutesTooManyRequests : WaitMinutesDefault;
                // Blocks the calling thread. For example, 5 minutes × 60 × 1000 gives a 300000 ms
                // sleep after a 429.
                System.Threading.Thread.Sleep(waitMinutes * 60 * 1000);
            }
        }
    }

    /// <summary>
    /// Gets the mailbox type if it exists <inheritdoc cref="MailboxType"/>.
    /// </summary>
    /// <param name="tenantId">The Azure Active Directory tenant identifier.</param>
    /// <param name="userPrincipalName">The user principal name.</param>
    /// <returns>The <see cref="MailboxType"/> or null if the mailbox does not exist.</returns>
    /// <exception cref="BusinessErrorException"> Unexpected error.</exception>
    public string? GetMailboxTypeIfExists(string tenantId, string userPrincipalName)
    {
        var client = new GraphRestApiClientReports(tenantId, this.TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, this.HttpClientFactory);
        try
        {
            // Returns whatever the client reports for the user principal name.
            return client.GetMailboxType(userPrincipalName);
        }
        catch (Exception ex)
        {
            // A 404 is read as "no such mailbox" and returns null, so callers can tell a missing
            // mailbox apart from a failure.
            if (ex.Message.Contains("NotFound(404)", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // 503 and 504 are collapsed into a generic BusinessError with code "5xx" and a fixed
            // message, and the original message is dropped. Every other failure keeps its message
            // under the method-name code.
            if (ex.Message.Contains("ServiceUnavailable(503)", StringComparison.OrdinalIgnoreCase) || ex.Message.Contains("GatewayTimeout(504)", StringComparison.OrdinalIgnoreCase))
            {
                throw new BusinessErrorException(new BusinessError
                {
                    Code = "5xx",
                    Message = "Server error"
                });
            }

            throw new BusinessErrorException(new BusinessError
            {
                Code = nameof(GetMailboxTypeIfExists),
                Message = ex.Message ?? ""
            });
        }
    }

    /// <summary>
    /// Creates a user mailbox.
    /// </summary>
    /// <param name="credentials">The login credentials.</param>
    /// <param name="mailboxName">The email address.</param>
    /// <param name="password">Strong password.</param>
    /// <param name="generalInformation">General mailbox information.</param>
    public void CreateMailbox(ExchangeOnlineCredentials credentials, string mailboxName, string password, ExchangeOnlineMailboxShortGeneral generalInformation)
    {
        if (generalInformation is null)
        {
            throw new ArgumentNullException(nameof(generalInformation));
        }

        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        // The second command references $secureString created by the first, so the two strings are
        // sent together and in this order. Alias is used for both -Alias and -Name. Text values go
        // through the PowerShellQuote helpers matching the quote style around them: double quotes,
        // single quotes, or a bare literal for -MicrosoftOnlineServicesID.
        var commands = new List<string>
              {
                  $"$secureString = ConvertTo-SecureString -String '{PowerShellQuote.InSingleQuotes(password)}' -AsPlainText -Force",
                  $"New-Mailbox -Alias \"{PowerShellQuote.InDoubleQuotes(generalInformation.Alias)}\" -Name \"{PowerShellQuote.InDoubleQuotes(generalInformation.Alias)}\" " +
                                 $"-DisplayName \"{PowerShellQuote.InDoubleQuotes(generalInformation.DisplayName)}\" -FirstName \"{PowerShellQuote.InDoubleQuotes(generalInformation.FirstName)}\" " +
                                 $"-LastName \"{PowerShellQuote.InDoubleQuotes(generalInformation.LastName)}\" -Initials '{PowerShellQuote.InSingleQuotes(generalInformation.Initials)}' " +
                                 $"-MicrosoftOnlineServicesID {PowerShellQuote.Literal(mailboxName)} -Password $secureString"
              };

        _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commands);
    }

    /// <summary>
    /// Removes the mailbox from Send As permissions for all trustees.
    /// </summary>
    /// <param name="credentials">The login credentials.</param>
    /// <param name="mailboxName">The email address of the mailbox.</param>
    public void RemoveMailboxFromSendAsPermissions(ExchangeOnlineCredentials credentials, string mailboxName)
    {
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        // A single script finds every recipient permission whose trustee is this mailbox and keeps
        // the SendAs entries. It then removes SendAs for each one with -Confirm:$false, so no
        // prompt stops it. Entries whose Identity or DistinguishedName is null are skipped rather
        // than passed to Remove-RecipientPermission.
        var commands = new List<string>
                        {
                            "$permissions = Get-RecipientPermission -Trustee '" + PowerShellQuote.InSingleQuotes(mailboxName) + "' -ResultSize Unlimited | Where-Object { $_.AccessRights -eq 'SendAs' }\n" +
                            "foreach ($permission in $permissions) { if ($null -ne $permission.Identity -and $null -ne $permission.Identity.DistinguishedName) { Remove-RecipientPermission -Identity $permission.Identity.DistinguishedName -Trustee '" + PowerShellQuote.InSingleQuotes(mailboxName) + "' -AccessRights SendAs -Confirm:$false } }"
                        };
        _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commands);
    }

    /// <summary>
    /// Gets mailbox delegation information (Send As, FullAccess, Send On Behalf, Calendar and Contacts).
    /// </summary>
    /// <param name="credentials">The login credentials.</param>
    /// <param name="mailboxName">The email address.</param>
    /// <returns>Mailbox delegation information (Send As, FullAccess, Send On Behalf, Calendar and Contacts).</returns>
    public ExchangeOnlineMailboxDelegation GetMailboxDelegation(ExchangeOnlineCredentials credentials, string mailboxName)
    {
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        // Each permission section below has its own try/catch. A failing section is logged, adds a
        // message to Warnings and leaves its list as initialised, and the remaining sections still
        // run.
        var exchangeOnlineMailboxDelegation = new ExchangeOnlineMailboxDelegation();

        // SendAs: RecipientPermission
        try
        {
            var commandsSendAs = new List<string>
                        {
                            $"Get-RecipientPermission -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}'"
                        };
            exchangeOnlineMailboxDelegation.SendAsUsers = _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commandsSendAs)
                .Select(item => new ExchangeOnlineMailboxSendAsItem { Trustee = GetFieldStringValue(item, "Trustee") }).ToList();
        }
        catch (Exception e)
        {
            Log.WriteError($"GetMailboxDelegation: SendAs failed for '{mailboxName}'", e);
            exchangeOnlineMailboxDelegation.Warnings.Add($"Failed to load Send As permissions: {e.Message}");
        }

        // FullAccess: MailboxPermission
        try
        {
            var commandsFullAccess = new List<string>
                        {
                            $"Get-MailboxPermission -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' |where {{ $_.IsInherited -Match 'False' }} |where {{ $_.AccessRights -Match 'FullAccess' }} "
                        };
            // Keeps explicit, non-inherited FullAccess grants. The connecting account, UserName of
            // the core credentials, is excluded by an invariant upper-case comparison, so
            // "Admin@x" and "ADMIN@X" match.
            exchangeOnlineMailboxDelegation.FullAccessUsers = _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commandsFullAccess)
                .Select(item => new ExchangeOnlineMailboxFullAccessItem() { User = GetFieldStringValue(item, "User") })
                .Where(x => x.User.ToUpper(System.Globalization.CultureInfo.InvariantCulture) != credentialsCore.UserName.ToUpper(System.Globalization.CultureInfo.InvariantCulture))
                .ToList();
        }
        catch (Exception e)
        {
            Log.WriteError($"GetMailboxDelegation: FullAccess failed for '{mailboxName}'", e);
            exchangeOnlineMailboxDelegation.Warnings.Add($"Failed to load Full Access permissions: {e.Message}");
        }

        // SendOnBehalf: Mailbox.GrantSendOnBehalfTo
        try
        {
            var commandsSendOnBehalf = new List<string>
                        {
                            $"Get-Mailbox -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' | Select-Object -ExpandProperty GrantSendOnBehalfTo | Get-Mailbox | Select-Object -ExpandProperty PrimarySmtpAddress"
                        };
            exchangeOnlineMailboxDelegation.SendOnBehalfUsers = _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commandsSendOnBehalf)
                .Select(item => new ExchangeOnlineMailboxSendOnBehalfItem { User = item.ToString() }).ToList();
        }
        catch (Exception e)
        {
            Log.WriteError($"GetMailboxDelegation: SendOnBehalf failed for '{mailboxName}'", e);
            exchangeOnlineMailboxDelegation.Warnings.Add($"Failed to load Send On Behalf permissions: {e.Message}");
        }

        // CalendarAccess: MailboxFolderPermission
        try
        {
            // The calendar folder path is resolved by GetMailboxFolderPath before permissions are
            // queried, and that lookup sits inside the same try, so its failure becomes a warning.
            var calendarFolderPath = GetMailboxFolderPath(credentialsCore, mailboxName, "Calendar");
            var commandsCalendarAccess = new List<string>
                        {
                            $"Get-MailboxFolderPermission -Identity '{PowerShellQuote.InSingleQuotes(calendarFolderPath)}'"
                        };
            exchangeOnlineMailboxDelegation.CalendarAccessUsers = GetMailboxFolderAccessItems(credentialsCore, commandsCalendarAccess);
        }
        catch (Exception e)
        {
            Log.WriteError($"GetMailboxDelegation: CalendarAccess failed for '{mailboxName}'", e);
            exchangeOnlineMailboxDelegation.Warnings.Add($"Failed to load Calendar Access permissions: {e.Message}");
        }

        // ContactsAccess: MailboxFolderPermission
        try
        {
            var contactsFolderPath = GetMailboxFolderPath(credentialsCore, mailboxName, "Contacts");
            var commandsContactsAccess = new List<string>
                        {
                            $"Get-MailboxFolderPermission -Identity '{PowerShellQuote.InSingleQuotes(contactsFolderPath)}'"
                        };
            exchangeOnlineMailboxDelegation.ContactsAccessUsers = GetMailboxFolderAccessItems(credentialsCore, commandsContactsAccess);
        }
        catch (Exception e)
        {
            Log.WriteError($"GetMailboxDelegation: ContactsAccess failed for '{mailboxName}'", e);
            exchangeOnlineMailboxDelegation.Warnings.Add($"Failed to load Contacts Access permissions: {e.Message}");
        }

        // Mailboxes
        exchangeOnlineMailboxDelegation.Mailboxes = GetExchangeOnlineMailBoxes(credentials);

        return exchangeOnlineMailboxDelegation;
    }

    /// <summary>
    /// Gets contacts folder access users for the given mailbox.
    /// </summary>
    /// <param name="credentials">The login credentials.</param>
    /// <param name="mailboxName">The email address.</param>
    /// <returns>Contacts folder access items (CustomUser and AccessRights).</returns>
    public ExchangeOnlineMailboxFolderAccessItem[] GetMailboxContactsAccessUsers(ExchangeOnlineCredentials credentials, string mailboxName)
    {
        // Runs the same query as the contacts section of GetMailboxDelegation without its
        // try/catch, so path-lookup and permission errors reach the caller directly.
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        var contactsFolderPath = GetMailboxFolderPath(credentialsCore, mailboxName, "Contacts");
        var commandsContactsAccess = new List<string>
                        {
                            $"Get-MailboxFolderPermission -Identity '{PowerShellQuote.InSingleQuotes(contactsFolderPath)}'"
                        };
        return GetMailboxFolderAccessItems(credentialsCore, commandsContactsAccess).ToArray();
    }
}
