/*
 * Reads mailbox delegation permissions from Exchange Online by building PowerShell command text,
 * running it through _eoRunspaceCache.ExecuteShellCommandsWithException and mapping each returned
 * object into an item type with GetFieldStringValue. Each public method wraps the caller's
 * credentials with GetExchangeOnlineCredentials in a using declaration, so the wrapped credentials
 * are disposed when that method returns. The single-mailbox methods query one named mailbox. The
 * "Mailboxes" methods run a script over Get-Mailbox -ResultSize unlimited, optionally narrowed to
 * one user principal name. GetMailboxesDelegation calls five of these in turn, and both calendar
 * and contacts folder results pass through GetMailboxFolderAccessItems.
 */
using System.Collections.ObjectModel;
using System.Globalization;
using TalleRex.Base.Log;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
    /// <summary>
    /// The folder path comes from GetMailboxFolderPath with the "Calendar" folder name, so the
    /// command targets that folder rather than the mailbox itself. It is run through
    /// PowerShellQuote.InSingleQuotes before being placed between the single quotes.
    /// </summary>
    public ExchangeOnlineMailboxFolderAccessItem[] GetMailboxCalendarAccessUsers(ExchangeOnlineCredentials credentials,
        string mailboxName)
    {
        // Disposed at the end of the method, so it must not be stored or returned beyond this
        // call.
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        var folderPath = GetMailboxFolderPath(credentialsCore, mailboxName, "Calendar");
        var commands = new List<string>
            { $"Get-MailboxFolderPermission -Identity '{PowerShellQuote.InSingleQuotes(folderPath)}'" };
        return GetMailboxFolderAccessItems(credentialsCore, commands).ToArray();
    }

    /// <summary>
    /// Select-Object -ExpandProperty emits each entry of GrantSendOnBehalfTo as its own pipeline
    /// object. Each entry's ToString() fills MailboxIdentity, and no other field of the item is
    /// set.
    /// </summary>
    public ExchangeOnlineMailboxSendOnBehalfItem[] GetMailboxSendOnBehalfUsers(ExchangeOnlineCredentials credentials,
        string mailboxName)
    {
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        var commands = new List<string>
        {
            $"Get-Mailbox -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' | Select-Object -ExpandProperty GrantSendOnBehalfTo"
        };

        return _eoRunspaceCache
            .ExecuteShellCommandsWithException(credentialsCore, commands)
            .Select(item =>
                new ExchangeOnlineMailboxSendOnBehalfItem
                {
                    MailboxIdentity = item.ToString()
                })
            .ToArray();
    }

    /// <summary>
    /// Returns the explicit FullAccess grants on one mailbox and leaves out the account the query
    /// runs under.
    /// </summary>
    public ExchangeOnlineMailboxFullAccessItem[] GetMailboxFullAccessUsers(ExchangeOnlineCredentials credentials,
        string mailboxName)
    {
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        // The three where stages drop the mailbox's own NT AUTHORITY\SELF entry, inherited entries
        // and entries without FullAccess. -Match is a regex test against the string form of each
        // property.
        var commands = new List<string>
        {
            $"Get-MailboxPermission -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' " +
            "|where { $_.User -ne 'NT AUTHORITY\\SELF' } " +
            "|where { $_.IsInherited -Match 'False' } " +
            "|where { $_.AccessRights -Match 'FullAccess' } "
        };

        return _eoRunspaceCache
            .ExecuteShellCommandsWithException(credentialsCore, commands)
            .ToList()
            .Select(item => new ExchangeOnlineMailboxFullAccessItem
            {
                User = GetFieldStringValue(item, "User")
            })
            .Where(x => x.User.ToUpper(CultureInfo.InvariantCulture) !=
                        credentialsCore.UserName.ToUpper(CultureInfo.InvariantCulture))
            .ToArray();
    }

    /// <summary>
    /// Only Trustee is mapped. Unlike GetMailboxesSensAsUsers, no NT AUTHORITY\SELF filter is
    /// applied here, so every trustee returned by Get-RecipientPermission is included.
    /// </summary>
    public ExchangeOnlineMailboxSendAsItem[] GetMailboxSendAsUsers(ExchangeOnlineCredentials credentials,
        string mailboxName)
    {
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        var commands = new List<string>
            { $"Get-RecipientPermission -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}'" };

        return _eoRunspaceCache
            .ExecuteShellCommandsWithException(credentialsCore, commands)
            .ToList()
            .Select(item => new ExchangeOnlineMailboxSendAsItem
            {
                Trustee = GetFieldStringValue(item, "Trustee")
            })
            .ToArray();
    }

    /// <summary>
    /// Runs the five all-mailbox queries one after another, each a separate pass over every
    /// mailbox, and then fetches the mailbox list. An exception from any query is logged by that
    /// method, rethrown, and ends this call before the later queries run.
    /// </summary>
    public ExchangeOnlineMailboxDelegation GetMailboxesDelegation(
        ExchangeOnlineCredentials credentials)
    {
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        // The wrapped credentials are passed on, and each callee wraps them again with
        // GetExchangeOnlineCredentials inside its own using.
        var sendAsUsers = GetMailboxesSensAsUsers(credentialsCore);
        var fullAccessUsers = GetMailboxesFullAccessUsers(credentialsCore);
        var sendOnBehalfUsers = GetMailboxesSendOfBehalfUsers(credentialsCore);
        var calendarAccessUsers = GetMailboxesCalendarAccessUsers(credentialsCore);
        var contactsAccessUsers = GetMailboxesContactsAccessUsers(credentialsCore);

        // Mailboxes is fetched with the caller's original credentials and a null filter, not with
        // credentialsCore.
        return new ExchangeOnlineMailboxDelegation
        {
            SendAsUsers = sendAsUsers != null ? sendAsUsers.ToList() : null,
            FullAccessUsers = fullAccessUsers != null ? fullAccessUsers.ToList() : null,
            SendOnBehalfUsers = sendOnBehalfUsers != null ? sendOnBehalfUsers.ToList() : null,
            CalendarAccessUsers = calendarAccessUsers != null ? calendarAccessUsers.ToList() : null,
            ContactsAccessUsers = contactsAccessUsers != null ? contactsAccessUsers.ToList() : null,
            Mailboxes = GetExchangeOnlineMailBoxes(credentials, null)
        };
    }

    /// <summary>
    /// Lists permissions on each mailbox's Contacts folder, for every mailbox or only the one
    /// matching userPrincipalName.
    /// </summary>
    public Collection<ExchangeOnlineMailboxFolderAccessItem> GetMailboxesContactsAccessUsers(
        ExchangeOnlineCredentials credentials, string userPrincipalName = null)
    {
        try
        {
            using var eoCredential = GetExchangeOnlineCredentials(credentials);

            var commands = new List<string>
            {
                "$Mailboxes = Get-Mailbox -ResultSize unlimited" +
                (userPrincipalName != null
                    ? $" -{FilterParameter} \"UserPrincipalName -eq '{PowerShellQuote.InSingleQuotesInDoubleQuotes(userPrincipalName)}'\""
                    : "") + "\n" +
                "$Out = foreach($identity in $Mailboxes.UserPrincipalName) {\n" +
                "$folderPermissions = Get-MailboxFolderPermission -Identity $identity':\\Contacts'\n" +
                "foreach ($permission in $folderPermissions){\n" +
                "$obj = New-Object System.Object\n" +
                "$obj|Add-Member NoteProperty Identity $identity\n" +
                "$obj|Add-Member NoteProperty FolderName $permission.FolderName\n" +
                "$obj|Add-Member NoteProperty User $permission.User\n" +
                "$obj|Add-Member NoteProperty AccessRights $permission.AccessRights\n$obj" +
                "}}\n$Out"
            };

            // GetMailboxFolderAccessItems reads User, AccessRights and the field named by
            // IdentityParameter, and drops Default and Anonymous entries.
            return new Collection<ExchangeOnlineMailboxFolderAccessItem>(
                GetMailboxFolderAccessItems(eoCredential, commands));
        }
        catch (Exception exception)
        {
            // The null-conditional keeps logging working when credentials is null. The bare throw
            // rethrows with the original stack trace.
            Log.WriteError(credentials?.UserName + " Error on GetContactsAccessUsers. ", exception);
            throw;
        }
    }

    /// <summary>
    /// Same script and flow as GetMailboxesContactsAccessUsers, but it reads each mailbox's
    /// Calendar folder.
    /// </summary>
    public Collection<ExchangeOnlineMailboxFolderAccessItem> GetMailboxesCalendarAccessUsers(
        ExchangeOnlineCredentials credentials, string userPrincipalName = null)
    {
        try
        {
            using var credentialsCore = GetExchangeOnlineCredentials(credentials);
            var commands = new List<string>
            {
                "$Mailboxes = Get-Mailbox -ResultSize unlimited" +
                (userPrincipalName != null
                    ? $" -{FilterParameter} \"UserPrincipalName -eq '{PowerShellQuote.InSingleQuotesInDoubleQuotes(userPrincipalName)}'\""
                    : "") + "\n" +
                "$Out = foreach($identity in $Mailboxes.UserPrincipalName) {\n" +
                "$folderPermissions = Get-MailboxFolderPermission -Identity $identity':\\Calendar'\n" +
                "foreach ($permission in $folderPermissions){\n" +
                "$obj = New-Object System.Object\n" +
                "$obj|Add-Member NoteProperty Identity $identity\n" +
                "$obj|Add-Member NoteProperty FolderName $permission.FolderName\n" +
                "$obj|Add-Member NoteProperty User $permission.User\n" +
                "$obj|Add-Member NoteProperty AccessRights $permission.AccessRights\n$obj" +
                "}}\n$Out"
            };

            return new Collection<ExchangeOnlineMailboxFolderAccessItem>(
                GetMailboxFolderAccessItems(credentialsCore, commands));
        }
        catch (Exception exception)
        {
            Log.WriteError(credentials?.UserName + " Error on GetCalendarAccessUsers. ", exception);
            throw;
        }
    }

    /// <summary>
    /// The where stage skips mailboxes whose GrantSendOnBehalfTo compares equal to an empty string.
    /// The nested loop emits one object per delegate, carrying the mailbox's Identity and
    /// DisplayName and the delegate as User. DisplayName is produced by the script but not mapped.
    /// </summary>
    public Collection<ExchangeOnlineMailboxSendOnBehalfItem> GetMailboxesSendOfBehalfUsers(
        ExchangeOnlineCredentials credentials, string userPrincipalName = null)
    {
        try
        {
            using var credentialsCore = GetExchangeOnlineCredentials(credentials);

            var commands = new List<string>
            {
                "$mailboxes=Get-Mailbox -ResultSize unlimited" +
                (userPrincipalName != null
                    ? $" -{FilterParameter} \"UserPrincipalName -eq '{PowerShellQuote.InSingleQuotesInDoubleQuotes(userPrincipalName)}'\""
                    : "") + " | where {($_.GrantSendOnBehalfTo -ne '')}\n" +
                "$Out=foreach ($mailbox in $mailboxes) {\nforeach ($user in $mailbox.GrantSendOnBehalfTo) {$obj=New-Object System.Object\n$obj|Add-Member NoteProperty MailboxIdentity $mailbox.Identity\n$obj|Add-Member NoteProperty DisplayName $mailbox.DisplayName\n$obj|Add-Member NoteProperty User $user\n$obj }}\n$Out"
            };

            return new Collection<ExchangeOnlineMailboxSendOnBehalfItem>(_eoRunspaceCache
                .ExecuteShellCommandsWithException(credentialsCore, commands)
                .ToList()
                .Select(item =>
                    new ExchangeOnlineMailboxSendOnBehalfItem
                    {
                        User = GetFieldStringValue(item, "User"),
                        MailboxIdentity = GetFieldStringValue(item, "MailboxIdentity")
                    })
                .ToList());
        }
        catch (Exception exception)
        {
            Log.WriteError(credentials?.UserName + " Error on GetSendOfBehalfUsers. ", exception);
            throw;
        }
    }

    /// <summary>
    /// Per mailbox, it keeps explicit, non-inherited FullAccess grants other than NT
    /// AUTHORITY\SELF. Select limits each record to the listed properties. As in
    /// GetMailboxFullAccessUsers, the C# side then removes the connecting user by case-insensitive
    /// comparison, which throws if a User value is null.
    /// </summary>
    public Collection<ExchangeOnlineMailboxFullAccessItem> GetMailboxesFullAccessUsers(
        ExchangeOnlineCredentials credentials, string userPrincipalName = null)
    {
        try
        {
            using var credentialsCore = GetExchangeOnlineCredentials(credentials);
            var commands = new List<string>
            {
                "$mailboxes = Get-Mailbox -ResultSize unlimited" +
                (userPrincipalName != null
                    ? $" -{FilterParameter} \"UserPrincipalName -eq '{PowerShellQuote.InSingleQuotesInDoubleQuotes(userPrincipalName)}'\""
                    : "") + "\n" +
                "$out = foreach ($identity in $mailboxes.UserPrincipalName){\n" +
                "Get-MailboxPermission -Identity $identity | Select Identity, User, Deny, AccessRights, IsInherited | Where {($_.User -ne 'NT AUTHORITY\\SELF')} | where { $_.IsInherited -Match 'False' } | where { $_.AccessRights -Match 'FullAccess' }\n}\n$out"
            };

            return new Collection<ExchangeOnlineMailboxFullAccessItem>(_eoRunspaceCache
                .ExecuteShellCommandsWithException(credentialsCore, commands)
                .ToList()
                .Select(item =>
                    new ExchangeOnlineMailboxFullAccessItem
                    {
                        User = GetFieldStringValue(item, "User"),
                        MailboxIdentity = GetFieldStringValue(item, IdentityParameter)
                    })
                .Where(x => x.User.ToUpper(CultureInfo.InvariantCulture) !=
                            credentialsCore.UserName.ToUpper(CultureInfo.InvariantCulture))
                .ToList());
        }
        catch (Exception exception)
        {
            Log.WriteError(credentials?.UserName + " Error on GetFullAccessUsers. ", exception);
            throw;
        }
    }

    /// <summary>
    /// The mailbox stream is piped straight into Get-RecipientPermission, and SELF trustees are
    /// removed. No inherited or access-right filter is applied. Of the selected properties, only
    /// Trustee and the IdentityParameter field are mapped.
    /// </summary>
    public Collection<ExchangeOnlineMailboxSendAsItem> GetMailboxesSensAsUsers(ExchangeOnlineCredentials credentials,
        string userPrincipalName = null)
    {
        try
        {
            using var credentialsCore = GetExchangeOnlineCredentials(credentials);
            var commands = new List<string>
            {
                "Get-Mailbox -ResultSize unlimited" +
                (userPrincipalName != null
                    ? $" -{FilterParameter} \"UserPrincipalName -eq '{PowerShellQuote.InSingleQuotesInDoubleQuotes(userPrincipalName)}'\""
                    : "") +
                " | Get-RecipientPermission | where {($_.Trustee -ne 'NT AUTHORITY\\SELF')}|select Identity,Trustee,AccessControlType,AccessRights,IsInherited"
            };

            return new Collection<ExchangeOnlineMailboxSendAsItem>(_eoRunspaceCache
                .ExecuteShellCommandsWithException(credentialsCore, commands)
                .ToList()
                .Select(item =>
                    new ExchangeOnlineMailboxSendAsItem
                    {
                        Trustee = GetFieldStringValue(item, "Trustee"),
                        MailboxIdentity = GetFieldStringValue(item, IdentityParameter)
                    })
                .ToList());
        }
        catch (Exception exception)
        {
            Log.WriteError(credentials?.UserName + " Error on GetSensAsUsers. ", exception);
            throw;
        }
    }

    /// <summary>
    /// Shared mapper for folder permission results. The Default and Anonymous filter is an exact,
    /// case-sensitive string comparison on User, so a differently cased value would pass through.
    /// </summary>
    private List<ExchangeOnlineMailboxFolderAccessItem> GetMailboxFolderAccessItems(
        ExchangeOnlineCredentialsCore credentialsCore, List<string> commands)
    {
        return _eoRunspaceCache
            .ExecuteShellCommandsWithException(credentialsCore, commands)
            .ToList()
            .Select(item =>
                new ExchangeOnlineMailboxFolderAccessItem
                {
                    User = GetFieldStringValue(item, "User"),
                    AccessRights = GetFieldStringValue(item, "AccessRights"),
                    MailboxIdentity = GetFieldStringValue(item, IdentityParameter)
                })
            .Where(item => item.User != "Default" && item.User != "Anonymous")
            .ToList();
    }

    /// <summary>
    /// Reads calendar permissions through the Graph REST client instead of a PowerShell runspace.
    /// It authenticates with the tenant id from credentials plus the application client id and
    /// secret, and the caller's credentials are used directly without being wrapped or disposed.
    /// </summary>
    private List<ExchangeOnlineMailboxFolderAccessItem> GetCalendarPermissionsViaGraph(
        ExchangeOnlineCredentials credentials, string mailboxName)
    {
        var graphClient = new GraphRestApiClientCalendar(
            credentials.TenantId,
            TalleRexTenantApplicationClientId,
            TalleRexTenantApplicationClientSecret,
            HttpClientFactory);

        return graphClient.GetCalendarPermissions(mailboxName);
    }
}
