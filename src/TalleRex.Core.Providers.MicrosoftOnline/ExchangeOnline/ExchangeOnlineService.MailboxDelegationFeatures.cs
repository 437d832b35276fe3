/*
 * Applies and reads Exchange Online mailbox settings by building PowerShell command strings and
 * running them through the shared `_eoRunspaceCache` under per-call credentials.
 * `SetMailboxDelegation` compares the current and target delegate lists and passes the results to
 * private helpers for each permission kind. Send As and Full Access changes are computed as
 * differences, Send on Behalf is replaced as a whole list, and Calendar and Contacts folder
 * permissions are removed and then re-added. `GetMailboxFeatures` runs a fixed sequence of
 * cmdlets, copies their properties onto one result object and records how long each step took.
 */
#region

using System.Diagnostics;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Base.Extensions;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;

#endregion

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
    /// <summary>
    /// Each `New*` list is the target state and each plain list is the current state. For example,
    /// current Send As trustees {a, b} and new trustees {b, c} give delete {a} and add {c}, and
    /// leave b untouched. Steps run in a fixed order and each one can throw, so a failure leaves
    /// the earlier steps applied and skips the later ones.
    /// </summary>
    public new void SetMailboxDelegation(ExchangeOnlineCredentials credentials, string mailboxName, ExchangeOnlineMailboxDelegationUpdate delegation)
    {
        // One credentials object is shared by every command below and is disposed when the method
        // returns.
        using var exchangeCredentials = GetExchangeOnlineCredentials(credentials);

        // These queries are deferred, so they are evaluated only when the helpers enumerate them.
        // Matching uses exact string equality on `Trustee`, so two spellings of the same user
        // count as a removal plus an addition.
        var sendAsUsersToDelete = (from value in delegation.SendAsUsers where !(from item in delegation.NewSendAsUsers select item.Trustee).Contains(value.Trustee) select value.Trustee);
        var sendAsUsersToAdd = (from value in delegation.NewSendAsUsers where !(from item in delegation.SendAsUsers select item.Trustee).Contains(value.Trustee) select value.Trustee);

        // Full Access uses the same difference logic as Send As, but matches on `User` instead of
        // `Trustee`.
        var fullAccessUsersToDelete = (from value in delegation.FullAccessUsers where !(from item in delegation.NewFullAccessUsers select item.User).Contains(value.User) select value.User);
        var fullAccessUsersToAdd = (from value in delegation.NewFullAccessUsers where !(from item in delegation.FullAccessUsers select item.User).Contains(value.User) select value.User);

        // Only the target list is taken here, because `SetOnBehalfUsers` sends it as one complete
        // `-GrantSendOnBehalfTo` value rather than as changes.
        var sendOnBehalfUsersToUpdate = (from item in delegation.NewSendOnBehalfUsers select item.User);

        var calendarAccessUsers = delegation.CalendarAccessUsers;
        var newCalendarAccessUsers = delegation.NewCalendarAccessUsers;

        var contactsAccessUsers = delegation.ContactsAccessUsers;
        var newContactsAccessUsers = delegation.NewContactsAccessUsers;


        SetSendAsUsers(sendAsUsersToDelete, sendAsUsersToAdd, exchangeCredentials, mailboxName);
        SetFullAccessUsers(fullAccessUsersToDelete, fullAccessUsersToAdd, exchangeCredentials, mailboxName);
        SetOnBehalfUsers(sendOnBehalfUsersToUpdate, exchangeCredentials, mailboxName);

        {
            // The braces scope each `acclName`, so the Calendar and Contacts steps cannot share a
            // path by mistake.
            var acclName = GetMailboxFolderPath(exchangeCredentials, mailboxName, "Calendar");
            SetMailboxFolderPermissions(exchangeCredentials, acclName, calendarAccessUsers, newCalendarAccessUsers);
        }
        {
            var acclName = GetMailboxFolderPath(exchangeCredentials, mailboxName, "Contacts");
            SetMailboxFolderPermissions(exchangeCredentials, acclName, contactsAccessUsers, newContactsAccessUsers);
        }
    }
    
    /// <summary>
    /// Builds a folder identity of the form `mailbox:\Folder`. The folder part is the `Name` from
    /// the first `Get-MailboxFolderStatistics` result for the given scope; when nothing comes back
    /// or the name is empty, the passed `folderName` is kept. For example, `accountId` "u@x" with a
    /// returned `Name` of "Cal" gives "u@x:\Cal".
    /// </summary>
    private string GetMailboxFolderPath(ExchangeOnlineCredentialsCore credentials, string accountId, string folderName)
    {
        var getMailboxFolderCommand = $"Get-MailboxFolderStatistics -FolderScope '{PowerShellQuote.InSingleQuotes(folderName)}' -Identity '{PowerShellQuote.InSingleQuotes(accountId)}'";
        var mailboxFolderCmdResult = _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, getMailboxFolderCommand).ToList();
        if (mailboxFolderCmdResult.Count > 0)
        {
            var res = GetPSObjectProperty(mailboxFolderCmdResult[0], "Name").ToString();
            if (!string.IsNullOrEmpty(res))
                folderName = res;
        }

        return accountId + ":\\" + folderName;
    }

    /// <summary>
    /// Queues one `Add-RecipientPermission` per trustee to add, then one
    /// `Remove-RecipientPermission` per trustee to delete, and sends the whole list in a single
    /// call. When both inputs are empty, no call is made. Any failure is rethrown as a
    /// `BusinessErrorException` with code "SetSendAsUsers" and only the original message.
    /// </summary>
    private void SetSendAsUsers(IEnumerable<string> sendAsUsersToDelete, IEnumerable<string> sendAsUsersToAdd, ExchangeOnlineCredentialsCore credentials, string mailboxName)
    {
        try
        {
            var commands = new List<string>();

            foreach (var user in sendAsUsersToAdd)
            {
                var addRecipientPermissionCommand = $"Add-RecipientPermission -AccessRights SendAs -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' -Trustee '{PowerShellQuote.InSingleQuotes(user)}' -Confirm:$false";
                commands.Add(addRecipientPermissionCommand);
            }
            foreach (var user in sendAsUsersToDelete)
            {
                var addRecipientPermissionCommand = $"Remove-RecipientPermission -AccessRights SendAs -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' -Trustee '{PowerShellQuote.InSingleQuotes(user)}' -Confirm:$false";
                commands.Add(addRecipientPermissionCommand);
            }

            // Enumerating both deferred queries above fills `commands`, so this check also covers
            // the case where nothing changed.
            if (!commands.Any())
                return;

            _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, commands);
        }
        catch (Exception ex)
        {
            throw new BusinessErrorException(new BusinessError
            {
                Code = "SetSendAsUsers",
                Message = $"{ex.Message}"
            });
        }
    }

    /// <summary>
    /// Works like `SetSendAsUsers`, using `Add-MailboxPermission` and `Remove-MailboxPermission`
    /// for Full Access. Additions are queued before removals, and an empty change set makes no
    /// call.
    /// </summary>
    private void SetFullAccessUsers(IEnumerable<string> fullAccessUsersToDelete, IEnumerable<string> fullAccessUsersToAdd, ExchangeOnlineCredentialsCore credentials, string mailboxName)
    {
        try
        {
            var commands = new List<string>();

            foreach (var user in fullAccessUsersToAdd)
            {
                var addMailboxPermissionCommand =
                    $"Add-MailboxPermission -AccessRights FullAccess -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' -User '{PowerShellQuote.InSingleQuotes(user)}' -Confirm:$false";
                commands.Add(addMailboxPermissionCommand);
            }
            foreach (var user in fullAccessUsersToDelete)
            {
                var addMailboxPermissionCommand =
                    $"Remove-MailboxPermission -AccessRights FullAccess -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' -User '{PowerShellQuote.InSingleQuotes(user)}' -Confirm:$false";
                commands.Add(addMailboxPermissionCommand);
            }

            if (!commands.Any())
                return;

            _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, commands);
        }
        catch (Exception ex)
        {
            throw new BusinessErrorException(new BusinessError
            {
                Code = "SetFullAccessUsers",
                Message = $"{ex.Message}"
            });
        }
    }

    /// <summary>
    /// Always issues `Set-Mailbox`, even for an empty list. When no entry is non-empty, the literal
    /// `$null` is sent. For example, ["", "a@x"] passes only "a@x" to `PowerShellQuote.List`, while
    /// [""] sends `$null`.
    /// </summary>
    private void SetOnBehalfUsers(IEnumerable<string> sendOnBehalfUsersToUpdate, ExchangeOnlineCredentialsCore credentials, string mailboxName)
    {
        try
        {
            var commands = new List<string>();

            var newUsers = "$null";
            // The input is materialized once so that the deferred query behind it is not
            // enumerated twice by the `Any` and `Where` calls below.
            var usersArray = sendOnBehalfUsersToUpdate as string[] ?? sendOnBehalfUsersToUpdate.ToArray();
            if (usersArray.Any(s => !s.IsNullOrEmpty()))
                newUsers = PowerShellQuote.List(usersArray.Where(s => !s.IsNullOrEmpty()));

            var addMailboxPermissionCommand = $"Set-Mailbox -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' -GrantSendOnBehalfTo {newUsers} -Confirm:$false";

            commands.Add(addMailboxPermissionCommand);

            _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, commands);
        }
        catch (Exception ex)
        {
            // Unlike the other setters, this error message also carries the mailbox name.
            throw new BusinessErrorException(new BusinessError
            {
                Code = "SetOnBehalfUsers",
                Message = $"mailboxName='{mailboxName}': {ex.Message}"
            });
        }
    }

    /// <summary>
    /// There is no difference step here: every current entry is removed before the new ones are
    /// added. A user present in both lists therefore ends up with a fresh entry carrying the new
    /// `AccessRights`.
    /// </summary>
    private void SetMailboxFolderPermissions(ExchangeOnlineCredentialsCore credentials, string folderPath, IEnumerable<ExchangeOnlineMailboxFolderAccessItem> removingAccounts, IEnumerable<ExchangeOnlineMailboxFolderAccessItem> newAccounts)
    {
        ResetMailboxFolderPermissions(credentials, folderPath, removingAccounts);
        AddMailboxFolderPermissions(credentials, folderPath, newAccounts);
    }

    private void ResetMailboxFolderPermissions(ExchangeOnlineCredentialsCore credentials, string folderPath, IEnumerable<ExchangeOnlineMailboxFolderAccessItem> accounts)
    {
        foreach (var account in accounts)
            RemoveMailboxFolderPermission(credentials, folderPath, account);
    }

    /// <summary>
    /// The first attempt identifies the user by `User`. Only an error whose message contains "there
    /// is no matching information" triggers a retry by `UserId`. Any other error from the first
    /// attempt propagates unwrapped, and a failed retry is wrapped with the command text.
    /// </summary>
    private void RemoveMailboxFolderPermission(ExchangeOnlineCredentialsCore credentials, string folderPath, ExchangeOnlineMailboxFolderAccessItem account)
    {
        var accountName = account.User;
        var accountId = account.UserId;
        
        var command = $"Remove-MailboxFolderPermission -Identity '{PowerShellQuote.InSingleQuotes(folderPath)}' -User '{PowerShellQuote.InSingleQuotes(accountName)}' -Confirm:$false";

        try
        {
            _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, command);
        }
        catch (Exception ex) when (ex.Message.Contains("there is no matching information"))
        {
            command = $"Remove-MailboxFolderPermission -Identity '{PowerShellQuote.InSingleQuotes(folderPath)}' -User '{PowerShellQuote.InSingleQuotes(accountId)}' -Confirm:$false";
            try
            {
                _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, command);
            }
            catch (Exception ex1)
            {
                throw new BusinessErrorException(new BusinessError
                {
                    Code = "RemoveMailboxFolderPermission",
                    Message = $"{ex1.Message}. command: {command}"
                });
            }
        }
    }
    
    /// <summary>
    /// A throwing account stops the loop, so accounts handled before it keep their new permissions.
    /// </summary>
    private void AddMailboxFolderPermissions(ExchangeOnlineCredentialsCore credentials, string folderPath, IEnumerable<ExchangeOnlineMailboxFolderAccessItem> accounts)
    {
        foreach (var account in accounts)
            AddMailboxFolderPermission(credentials, folderPath, account);
    }

    /// <summary>
    /// `AccessRights` is inserted unquoted through `PowerShellQuote.Literal`. There is no
    /// `try`/`catch` here, so runspace errors reach the caller as they are.
    /// </summary>
    private void AddMailboxFolderPermission(ExchangeOnlineCredentialsCore credentials, string folderPath, ExchangeOnlineMailboxFolderAccessItem account)
    {
        var command =
            $"Add-MailboxFolderPermission -Identity '{PowerShellQuote.InSingleQuotes(folderPath)}' -User '{PowerShellQuote.InSingleQuotes(account.User)}' -AccessRights {PowerShellQuote.Literal(account.AccessRights)}";

        _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, command);
    }
    
    /// <summary>
    /// `-Archive` limits the results to mailboxes that have an archive, and `-ResultSize Unlimited`
    /// lifts the cmdlet's default result cap. One `UserPrincipalName` is returned per mailbox.
    /// </summary>
    public new List<string> GetArchiveEnabledMailboxes(ExchangeOnlineCredentials credentials)
    {
        using var exchangeCredentials = GetExchangeOnlineCredentials(credentials);
        
        var command = $"Get-Mailbox -Archive -ResultSize Unlimited";

        var users = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeCredentials, command).Select(x=>x.GetPropertyValue<string>("UserPrincipalName"));
       
        return users.ToList();
    }
    
    /// <summary>
    /// Runs the policy cmdlets, then `Get-Mailbox`, `Get-CASMailbox` and a `-WhatIf` probe in
    /// sequence through `_eoRunspaceCache`. Forwarding targets are resolved through a separate
    /// runspace executor that returns typed accounts. After each step, `AddStopwatchLog` appends
    /// that step's elapsed time to `features.StopwatchLog`.
    /// </summary>
    public new ExchangeOnlineMailoboxFeatures GetMailboxFeatures(ExchangeOnlineCredentials credentials, string mailboxName)
    {
        using var exchangeCredentials = GetExchangeOnlineCredentials(credentials);
        using var commonRunspaceExecutor = GetRunspaceExecutor(credentials);

        var stopwatch = Stopwatch.StartNew();

        var features = new ExchangeOnlineMailoboxFeatures();

        // The same list is cleared and refilled before each run, so each call executes exactly one
        // cmdlet.
        var cmdLets = new List<string> { "Get-RoleAssignmentPolicy" };
        var policyResult = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeCredentials, cmdLets).ToList();

        // The role assignment policies are listed by `Id`, while the retention and address book
        // policies below are listed by `Name`.
        features.RoleAssignmentPolicies = policyResult.Select(x => x.GetPropertyValue<string>("Id")).ToList();
        AddStopwatchLog(stopwatch, "Get-RoleAssignmentPolicy", features);

        cmdLets.Clear();
        cmdLets.Add("Get-RetentionPolicy");
        var policyResult1 = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeCredentials, cmdLets).ToList();
        features.RetentionPolicies = policyResult1.Select(x => x.GetPropertyValue<string>("Name")).ToList();
        AddStopwatchLog(stopwatch, "Get-RetentionPolicy", features);

        cmdLets.Clear();
        cmdLets.Add("Get-AddressBookPolicy");
        var policyResult2 = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeCredentials, cmdLets).ToList();
        features.AddressBookPolices = policyResult2.Select(x => x.GetPropertyValue<string>("Name")).ToList();
        AddStopwatchLog(stopwatch, "Get-AddressBookPolicy", features);
        
        cmdLets.Clear();
        cmdLets.Add($"Get-Mailbox -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}'");
        var mailboxResult = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeCredentials, cmdLets).FirstOrDefault();
        AddStopwatchLog(stopwatch, "Get-Mailbox", features);

        features.CurrentRoleAssignmentPolicy = mailboxResult.GetPropertyValue<string>("RoleAssignmentPolicy");
        features.CurrentRetentionPolicy = mailboxResult.GetPropertyValue<string>("RetentionPolicy");
        features.CurrentAddressBookPolicy = mailboxResult.GetPropertyValue<string>("AddressBookPolicy");
        features.LitigationHold = mailboxResult.GetPropertyValue<bool>("LitigationHoldEnabled");
        // The archive state is derived from a non-empty `ArchiveDatabase` rather than read from a
        // flag.
        features.ArchiveEnabled = !string.IsNullOrEmpty(mailboxResult.GetPropertyValue<string>("ArchiveDatabase"));
        features.AutoExpandingArchiveEnabled = mailboxResult.GetPropertyValue<bool>("AutoExpandingArchiveEnabled");
        
        // На некоторых почтах нет этого свойства. Если в дальнейшем дефолтное значение в отчете не подойдет, то можно выводить разные колонки, в зависимости от наличия того или иного свойства. 
        if(mailboxResult?.Properties["UMEnabled"] is not null)
            features.UmEnabled = mailboxResult.GetPropertyValue<bool>("UMEnabled");

        features.HideFromAdressBook = mailboxResult.GetPropertyValue<bool>("HiddenFromAddressListsEnabled");
        features.MessageCopyForSentAsEnabled = mailboxResult.GetPropertyValue<bool>("MessageCopyForSentAsEnabled");
        features.MessageCopyForSendOnBehalfEnabled = mailboxResult.GetPropertyValue<bool>("MessageCopyForSendOnBehalfEnabled");
        
        // `ExchangeGuid` is read untyped and turned into a string; when it is absent, the feature
        // keeps its default.
        var exchangeGuid = mailboxResult.GetPropertyValue("ExchangeGuid");
        if (exchangeGuid != null)
        {
            features.ExchangeGuid = exchangeGuid.ToString();
        }

        var forwardingTo = mailboxResult.GetPropertyValue<string>("ForwardingAddress");

        // Forwarding counts as enabled only when `ForwardingAddress` is non-empty. Only then is
        // the target resolved and `DeliverToMailboxAndForward` read; otherwise both keep their
        // defaults.
        features.ForwardingEnabled = !string.IsNullOrEmpty(forwardingTo);

        if (features.ForwardingEnabled)
        {
            IRunspaceScriptBuilder<object> command = new EoRunspaceScript("Get-Recipient").AddIdentity(forwardingTo);
            
            // `First` throws when `Get-Recipient` returns no account for the forwarding identity.
            features.ForwardingTo = commonRunspaceExecutor.Execute<ExchangeOnlineAccount>(command).First();
            
            features.DeliverToMailboxAndForward = mailboxResult.GetPropertyValue<ExchangeOnlineMailoboxFeatures, bool>(f => f.DeliverToMailboxAndForward);
        }

        cmdLets.Clear();
        cmdLets.Add($"Get-CASMailbox -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}'");
        var caseMailboxResult = _eoRunspaceCache.ExecuteShellCommandsWithException(exchangeCredentials, cmdLets).FirstOrDefault();
        // The `Get-CASMailbox` time is logged before the `-WhatIf` probe starts, so the probe's
        // time lands in its own entry.
        AddStopwatchLog(stopwatch, "Get-CASMailbox", features);

        // `-WhatIf` asks whether litigation hold could be enabled without changing the mailbox;
        // `ExecuteShellCommandWhatIf` turns that check into a bool.
        var litigationHoldAvailableCommand = $"Set-Mailbox -Identity '{PowerShellQuote.InSingleQuotes(mailboxName)}' -LitigationHoldEnabled $true -WhatIf";
        features.LitigationHoldAvailable = _eoRunspaceCache.ExecuteShellCommandWhatIf(exchangeCredentials, litigationHoldAvailableCommand);
        AddStopwatchLog(stopwatch, "LitigationHoldAvailable", features);

        // These protocol flags come from the `Get-CASMailbox` result, not from `Get-Mailbox`.
        features.ImapEnabled = caseMailboxResult.GetPropertyValue<bool>("ImapEnabled");
        features.PopEnabled = caseMailboxResult.GetPropertyValue<bool>("PopEnabled");
        features.MapiEnabled = caseMailboxResult.GetPropertyValue<bool>("MapiEnabled");
        features.OwaEnabled = caseMailboxResult.GetPropertyValue<bool>("OWAEnabled");
        features.OWAforDevicesEnabled = caseMailboxResult.GetPropertyValue<bool>("OWAforDevicesEnabled");
        features.ActiveSyncEnabled = caseMailboxResult.GetPropertyValue<bool>("ActiveSyncEnabled");
        
        // The UM policy list is always returned empty.
        features.UmMailboxPolicies = new List<ExchangeOnlineUmMailboxPolicy>();

        // Reset only stops the timer; no further entries are logged after this point.
        stopwatch.Reset();

        return features;
    }
    
    /// <summary>
    /// Appends the milliseconds elapsed since the last restart, then restarts the timer, so each
    /// entry measures only its own step. `N0` formats with the current culture's group separator,
    /// giving for example "Command: Get-Mailbox 1,234ms".
    /// </summary>
    private void AddStopwatchLog(Stopwatch stopwatch, string cmdlet, ExchangeOnlineMailoboxFeatures features)
    {
        features.StopwatchLog += $"Command: {cmdlet} {stopwatch.ElapsedMilliseconds:N0}ms \n";
        stopwatch.Restart();
    }
}
