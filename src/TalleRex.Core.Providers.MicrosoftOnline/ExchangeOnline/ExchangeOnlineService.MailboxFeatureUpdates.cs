/*
 * Applies, reads and adjusts Exchange Online mailbox features by running PowerShell commands,
 * either as command objects through a runspace executor or as strings through the cached runspace
 * `_eoRunspaceCache`. SetMailboxFeatures first reads the current features and then uses them to
 * decide which changes to send. Three separate Set-Mailbox calls are made, and some of their
 * failures are gathered. Protocol flags follow, then archive changes, then UM messaging, and
 * finally the gathered failures are raised as one business error. EnableMailboxArchive reads the
 * mailbox first and only issues enable commands for settings that are off. Mailbox names are
 * escaped with PowerShellQuote.InSingleQuotes before being placed inside single-quoted shell
 * strings.
 */
using System.Management.Automation;
using System.Security.Cryptography.X509Certificates;
using TalleRex.Base.Extensions;
using TalleRex.Providers.Base.Common;
using TalleRex.Base.Log;
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

/// <summary>
///     ExchangeOnlineService Service Provider http://technet.microsoft.com/en-us/library/ms187262.aspx
/// </summary>
public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
    /// <summary>
    /// Later steps run only if earlier ones did not throw. Soft failures from the three Set-Mailbox
    /// steps are collected in `errors` and reported together at the end, after everything else has
    /// been applied.
    /// </summary>
    public void SetMailboxFeatures(
        ExchangeOnlineCredentials credentials,
        string mailboxName,
        ExchangeOnlineMailoboxFeatures features)
    {
        if (features == null)
            throw new ArgumentNullException(nameof(features));

        // Both resources are disposed when the method exits, including when it throws.
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);
        using var executor = GetRunspaceExecutor(credentials);

        // This snapshot is taken before any change is made. The protocol, archive and UM steps
        // compare against it, so reading it later would hide the real previous state.
        var oldFeatures = GetMailboxFeatures(credentials, mailboxName);
        var commandList = new List<string>();
        var errors = string.Empty;

        var command = new EoRunspaceCommand(
                SetCommandByType(ExchangeOnlineRecipientType.SharedMailbox))
            .AddIdentity(mailboxName)
            .AddParameter("HiddenFromAddressListsEnabled", features.HideFromAdressBook);

        try
        {
            // The exception filter catches only failures whose message mentions
            // HiddenFromAddressListsEnabled. Any other exception leaves the method here, and none
            // of the later settings are applied.
            executor.Execute(command);
        }
        catch (Exception ex) when (ex.Message.Contains("HiddenFromAddressListsEnabled",
                                       StringComparison.OrdinalIgnoreCase))
        {
            Log.WriteWarning(
                "Set-Mailbox HiddenFromAddressListsEnabledError " + ex.Message);
            // Plain assignment is correct here because this is the first place `errors` can be
            // set.
            errors = ex.Message;
        }

        //retention and address book policies should be nulled if to empty
        try
        {
            command = new EoRunspaceCommand(
                    SetCommandByType(ExchangeOnlineRecipientType.SharedMailbox))
                .AddIdentity(mailboxName)
                .AddParameter("RetentionPolicy",
                    features.CurrentRetentionPolicy.ToNullIfEmpty());

            executor.Execute(command);
        }
        catch (Exception ex)
        {
            Log.WriteWarning("Set-Mailbox RetentionPolicyError " + ex.Message);
            // Each failure is appended with a "; " prefix, so the text can begin with a separator.
            // Example: if only this step fails with "X", errors is "; X", and the final
            // TrimStart(';') turns it into " X".
            errors += "; " + ex.Message;
        }

        try
        {
            command = new EoRunspaceCommand(
                    SetCommandByType(ExchangeOnlineRecipientType.SharedMailbox))
                .AddIdentity(mailboxName)
                .AddParameter("AddressBookPolicy",
                    features.CurrentAddressBookPolicy.ToNullIfEmpty());

            executor.Execute(command);
        }
        catch (Exception ex)
        {
            Log.WriteWarning("Set-Mailbox AddressBookPolicyError " + ex.Message);
            errors += "; " + ex.Message;
        }

        // --- Set-CASMailbox (mail protocols) ---
        var casMailboxCommand = "Set-CASMailbox -Identity '" + PowerShellQuote.InSingleQuotes(mailboxName) + "'";
        // Each protocol flag is passed together with its value from the snapshot. All six flags
        // are combined into one Set-CASMailbox string.
        AddParameter(ref casMailboxCommand, "OWAEnabled", features.OwaEnabled,
            oldFeatures.OwaEnabled);
        AddParameter(ref casMailboxCommand, "ImapEnabled", features.ImapEnabled,
            oldFeatures.ImapEnabled);
        AddParameter(ref casMailboxCommand, "PopEnabled", features.PopEnabled,
            oldFeatures.PopEnabled);
        AddParameter(ref casMailboxCommand, "MapiEnabled", features.MapiEnabled,
            oldFeatures.MapiEnabled);
        AddParameter(ref casMailboxCommand, "OWAforDevicesEnabled",
            features.OWAforDevicesEnabled, oldFeatures.OWAforDevicesEnabled);
        AddParameter(ref casMailboxCommand, "ActiveSyncEnabled", features.ActiveSyncEnabled,
            oldFeatures.ActiveSyncEnabled);
        commandList.Add(casMailboxCommand);
        // No failure of this call is caught in this method. A failure therefore skips the archive,
        // UM and collected-error steps.
        _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commandList);

        // --- Archive ---
        if (features.ArchiveEnabled != oldFeatures.ArchiveEnabled)
        {
            // In PowerShell, -Confirm:$false stops Disable-Mailbox from waiting for an interactive
            // confirmation.
            var archiveCmd = features.ArchiveEnabled ? "Enable-Mailbox" : "Disable-Mailbox -Confirm:$false";
            // Clearing prevents the Set-CASMailbox string from being sent a second time with the
            // archive command.
            commandList.Clear();
            commandList.Add(archiveCmd + " -Identity '" + PowerShellQuote.InSingleQuotes(mailboxName) +
                            "' -Archive");
            _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commandList);
        }

        // Auto-expanding archive is only ever switched on here, and only when archiving is
        // requested and the snapshot shows it off. Clearing the flag issues no command.
        if (features.ArchiveEnabled && features.AutoExpandingArchiveEnabled &&
            !oldFeatures.AutoExpandingArchiveEnabled)
        {
            commandList.Clear();
            commandList.Add("Enable-Mailbox -Identity '" + PowerShellQuote.InSingleQuotes(mailboxName) +
                            "' -AutoExpandingArchive");
            _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commandList);
        }

        commandList.Clear();
        // UM changes run last and build their own commands, so the cleared list is not used
        // further.
        SetUmMessaging(mailboxName, features, oldFeatures, credentialsCore);

        // Only the three Set-Mailbox steps feed `errors`. Failures from the protocol, archive and
        // UM steps are not collected here.
        if (!string.IsNullOrEmpty(errors))
        {
            throw new BusinessErrorException(
                new List<BusinessError>
                {
                    new()
                    {
                        Code = "SetMailboxFeatures",
                        Message = "All options was  saved successfully except these errors. Error: " +
                                  errors.TrimStart(';')
                    }
                }.ToArray());
        }
    }
    
    /// <summary>
    /// Reads the mailbox once and reports its prior archive state in the result. Enable commands
    /// are sent only for settings that are not yet on, so calling again after success sends nothing
    /// more.
    /// </summary>
    public ExchangeOnlineArchiveEnableResult EnableMailboxArchive(
        ExchangeOnlineCredentials credentials,
        string mailboxName,
        bool enableAutoExpandingArchive)
    {
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);

        var commandList = new List<string>
        {
            "Get-Mailbox -Identity '" + PowerShellQuote.InSingleQuotes(mailboxName) + "'"
        };

        var mailboxResult = _eoRunspaceCache
            .ExecuteShellCommandsWithException(credentialsCore, commandList)
            .FirstOrDefault();

        // No output from Get-Mailbox is treated as "mailbox not found".
        if (mailboxResult == null)
            throw new InvalidOperationException($"Mailbox '{mailboxName}' was not found.");

        var archiveDatabase = mailboxResult.GetPropertyValue<string>("ArchiveDatabase");
        // A non-empty ArchiveDatabase is taken to mean the archive already exists. Null or empty
        // means it does not.
        var isArchiveAlreadyEnabled = !string.IsNullOrEmpty(archiveDatabase);
        const string autoExpandingArchiveEnabled = "AutoExpandingArchiveEnabled";
        var currentAutoExpanding = mailboxResult.GetPropertyValue<bool>(autoExpandingArchiveEnabled);

        var res = new ExchangeOnlineArchiveEnableResult();

        // The result describes the state before this call, not the state after it.
        res.ArchiveWasAlreadyEnabled = isArchiveAlreadyEnabled;
        res.AutoExpandingArchiveWasAlreadyEnabled = currentAutoExpanding;

        // Enable archive if not already
        if (!isArchiveAlreadyEnabled)
        {
            commandList.Clear();
            commandList.Add("Enable-Mailbox -Identity '" + PowerShellQuote.InSingleQuotes(mailboxName) + "' -Archive");
            _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commandList);
        }

        // Enable auto-expanding archive if requested and not already enabled
        if (enableAutoExpandingArchive && !currentAutoExpanding)

        {
            commandList.Clear();
            commandList.Add("Enable-Mailbox -Identity '" + PowerShellQuote.InSingleQuotes(mailboxName) +
                            "' -AutoExpandingArchive");
            _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, commandList);
        }

        return res;
    }

    /// <summary>
    /// Runs a single Start-ManagedFolderAssistant command for the mailbox and returns nothing from
    /// its output.
    /// </summary>
    public void StartManagedFolderAssistant(
        ExchangeOnlineCredentials credentials,
        string mailboxName)
    {
        using var credentialsCore = GetExchangeOnlineCredentials(credentials);

        var cmd = "Start-ManagedFolderAssistant -Identity '" + PowerShellQuote.InSingleQuotes(mailboxName) + "'";
        _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, new List<string> { cmd });
    }

    /// <summary>
    /// Picks at most one UM action. A new, non-empty policy that differs from the snapshot
    /// re-enables UM. An unchanged policy with a changed SIP identifier or phone number also
    /// re-enables UM. Clearing a policy that was set disables UM. Any other combination does
    /// nothing.
    /// </summary>
    private void SetUmMessaging(string mailboxName,
        ExchangeOnlineMailoboxFeatures features,
        ExchangeOnlineMailoboxFeatures oldFeatures,
        ExchangeOnlineCredentialsCore credentialsCore)
    {
        if (!string.IsNullOrEmpty(features.CurrentUmMailboxPolicy) &&
            features.CurrentUmMailboxPolicy != oldFeatures.CurrentUmMailboxPolicy)
        {
            EnableUmMessaging(mailboxName, features, oldFeatures, credentialsCore);
            return;
        }

        // This branch also matches when both policies are empty or null. For example, old and new
        // policy null with the phone number changed from "100" to "200" still leads to
        // EnableUmMessaging.
        if (features.CurrentUmMailboxPolicy == oldFeatures.CurrentUmMailboxPolicy)
            if (features.SipResourceIdentifier != oldFeatures.SipResourceIdentifier ||
                features.PhoneNumber != oldFeatures.PhoneNumber)
            {
                EnableUmMessaging(mailboxName, features, oldFeatures, credentialsCore);
                return;
            }

        if (string.IsNullOrEmpty(features.CurrentUmMailboxPolicy) &&
            !string.IsNullOrEmpty(oldFeatures.CurrentUmMailboxPolicy)) DisableUmMessaging(credentialsCore, mailboxName);
    }

    /// <summary>
    /// If UM was already enabled it is disabled first, so the enable call is applied to a clean
    /// state carrying the new policy, SIP identifier and phone number.
    /// </summary>
    private void EnableUmMessaging(string mailboxName,
        ExchangeOnlineMailoboxFeatures features,
        ExchangeOnlineMailoboxFeatures oldFeatures,
        ExchangeOnlineCredentialsCore credentialsCore)
    {
        if (oldFeatures.UmEnabled)
            DisableUmMessaging(credentialsCore, mailboxName);

        EnableUmMessaging(credentialsCore, mailboxName, features);
    }

    /// <summary>
    /// Pairs a mailbox PSObject with a user PSObject so the two can be handled as one value.
    /// </summary>
    private class MailboxShellResult
    {
        public PSObject Mailbox { get; set; }

        public PSObject User { get; set; }
    }
}
