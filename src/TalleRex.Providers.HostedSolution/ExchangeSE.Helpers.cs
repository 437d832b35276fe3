using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.HostedSolution.Helpers;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// The state and the one-cmdlet helpers that the other parts of ExchangeSE call: creating and
/// removing the organization's Exchange objects (also on rollback), permissions, public folders,
/// and the readers of inbox-rule and calendar values.
/// </summary>
public partial class ExchangeSE
{
    #region Constants and state

    /// <summary>The configuration name of Exchange's remote PowerShell endpoint.</summary>
    protected const string ExchangeShellUri = "http://schemas.microsoft.com/powershell/Microsoft.Exchange";

    protected const string ExchangeRegistryPath = @"SOFTWARE\Microsoft\ExchangeServer\v15\Setup";

    /// <summary>Exchange limits names and aliases of recipients and rules to 64 characters.</summary>
    protected const int ExchangeObjectNameMaxLength = 64;

    /// <summary>How long a new AD object may take to reach Exchange's domain controller, when ADReplicationWaitSeconds is not set.</summary>
    protected const int DefaultAdReplicationWaitSeconds = 120;

    protected const int AdReplicationPollIntervalMs = 5000;

    protected const string SbrAgentName = "TalleRex SBR Agent";
    protected const string SbrAgentDllName = "TalleRex.SbrAgent.dll";
    protected const string SbrAgentFolderName = "TalleRexSbrAgent";
    protected const string SbrAgentFactoryClass = "TalleRex.SbrAgent.SbrAgentFactory";

    /// <summary>Address spaces of send connectors ending with this suffix route SBR mail.</summary>
    protected const string SbrDomainSuffix = ".sbr";

    private readonly IConfiguration _configuration;
    private readonly HttpContext _context;
    private string _primaryDomainController;
    private PowershellUrlManager _powershellUrlManager;
    private AdController _adController;

    public RemoteServerSettings ServerSettings { get; set; } = new RemoteServerSettings();

    /// <summary>Active Directory work runs through the domain controller Exchange is told to prefer.</summary>
    protected AdController AdController => _adController ??= new AdController(() => new ExchangeAdManager(PrimaryDomainController));

    #endregion

    #region Value readers

    /// <summary>The values of a multi-valued property joined with commas; null when there are none.</summary>
    protected string GetMultiValuedPropertyString(PSObject obj, string name)
    {
        var values = PsObjectHelper.GetMultiValuedStrings(GetPSObjectPropertySafe(obj, name));
        return values.Count == 0 ? null : string.Join(",", values);
    }

    /// <summary>
    /// The e-mail addresses of a recipient-list property, joined with commas. Exchange shows an entry as
    /// "Display Name" [SMTP:user@domain]; the address inside the brackets is taken.
    /// </summary>
    protected string GetEmailAddressesPropertyString(PSObject obj, string name)
    {
        var values = PsObjectHelper.GetMultiValuedStrings(GetPSObjectPropertySafe(obj, name))
            .Select(ExtractEmailAddress)
            .Where(v => !string.IsNullOrEmpty(v))
            .ToList();
        return values.Count == 0 ? null : string.Join(",", values);
    }

    private static string ExtractEmailAddress(string value)
    {
        int start = value.LastIndexOf('[');
        int end = value.LastIndexOf(']');
        if (start >= 0 && end > start)
            value = value.Substring(start + 1, end - start - 1);

        int colon = value.IndexOf(':');
        if (colon > 0 && value.Substring(0, colon).Equals("SMTP", StringComparison.OrdinalIgnoreCase))
            value = value.Substring(colon + 1);

        return value.Trim();
    }

    protected T? ParseNullableEnum<T>(object value) where T : struct, Enum
    {
        var text = ObjToString(value);
        if (string.IsNullOrEmpty(text))
            return null;

        return Enum.TryParse<T>(text, true, out var result) ? result : null;
    }

    protected DateTime? ParseNullableDateTime(object value)
    {
        if (value is PSObject pso)
            value = pso.BaseObject;
        if (value is DateTime date)
            return date;

        var text = value?.ToString();
        return DateTime.TryParse(text, out var parsed) ? parsed : null;
    }

    /// <summary>A size such as "10 KB (10,240 bytes)" in KB; null when not set or unlimited.</summary>
    protected int? ParseSizeToNullableInt(object value)
    {
        long kb = PsObjectHelper.ConvertUnlimitedToKB(value);
        return kb < 0 ? null : (int)kb;
    }

    /// <summary>UseMapiRichTextFormat of a mail contact: Never 0, Always 1, UseDefaultSettings 2.</summary>
    protected int ConvertUseMapiRichTextFormatToInt(object value)
    {
        switch (ObjToString(value))
        {
            case "Never":
                return 0;
            case "Always":
                return 1;
            default:
                return 2;
        }
    }

    protected string ConvertIntToUseMapiRichTextFormat(int value)
    {
        switch (value)
        {
            case 0:
                return "Never";
            case 1:
                return "Always";
            default:
                return "UseDefaultSettings";
        }
    }

    /// <summary>The AutomateProcessing value of Get-CalendarProcessing as booking-request handling.</summary>
    protected ExchangeMailboxBookingRequestsType ConvertCalendarProcessingFlagsToBookingRequests(object value)
    {
        return ParseNullableEnum<ExchangeMailboxBookingRequestsType>(value) ?? ExchangeMailboxBookingRequestsType.None;
    }

    protected string ConvertBookingRequestsToCalendarProcessingFlags(ExchangeMailboxBookingRequestsType value)
    {
        return value.ToString();
    }

    /// <summary>The FullyQualifiedErrorId of a shell error (an ErrorRecord, also inside a PSObject); empty when it has none.</summary>
    protected static string GetShellErrorId(object error)
    {
        if (error is PSObject pso)
            error = pso.BaseObject;

        return (error as ErrorRecord)?.FullyQualifiedErrorId ?? string.Empty;
    }

    #endregion

    #region Inbox rules

    /// <summary>
    /// New-InboxRule or Set-InboxRule for the mailbox with the rule's conditions, exceptions and actions;
    /// text lists (words, addresses, categories) are comma-separated in the rule.
    /// </summary>
    protected Command BuildMailboxRuleCommand(string commandName, string accountName, ExchangeMailboxRule rule, string identity)
    {
        var cmd = new Command(commandName);
        cmd.Parameters.Add("Mailbox", accountName);
        if (!string.IsNullOrEmpty(identity))
            cmd.Parameters.Add("Identity", identity);
        cmd.Parameters.Add("Name", rule.MailboxRuleName);
        cmd.Parameters.Add("Confirm", false);

        AddRuleList(cmd, "ApplyCategory", rule.ApplyCategory);
        AddRuleList(cmd, "ApplySystemCategory", rule.ApplySystemCategory);
        AddRuleList(cmd, "BodyContainsWords", rule.BodyContainsWords);
        AddRuleText(cmd, "CopyToFolder", rule.CopyToFolder);
        AddRuleSwitch(cmd, "DeleteMessage", rule.DeleteMessage);
        AddRuleList(cmd, "DeleteSystemCategory", rule.DeleteSystemCategory);
        AddRuleList(cmd, "ExceptIfBodyContainsWords", rule.ExceptIfBodyContainsWords);
        AddRuleValue(cmd, "ExceptIfFlaggedForAction", rule.ExceptIfFlaggedForAction);
        AddRuleList(cmd, "ExceptIfFrom", rule.ExceptIfFrom);
        AddRuleList(cmd, "ExceptIfFromAddressContainsWords", rule.ExceptIfFromAddressContainsWords);
        AddRuleSwitch(cmd, "ExceptIfHasAttachment", rule.ExceptIfHasAttachment);
        AddRuleList(cmd, "ExceptIfHasClassification", rule.ExceptIfHasClassification);
        AddRuleList(cmd, "ExceptIfHeaderContainsWords", rule.ExceptIfHeaderContainsWords);
        AddRuleValue(cmd, "ExceptIfMessageTypeMatches", rule.ExceptIfMessageTypeMatches);
        AddRuleSwitch(cmd, "ExceptIfMyNameInCcBox", rule.ExceptIfMyNameInCcBox);
        AddRuleSwitch(cmd, "ExceptIfMyNameInToBox", rule.ExceptIfMyNameInToBox);
        AddRuleSwitch(cmd, "ExceptIfMyNameInToOrCcBox", rule.ExceptIfMyNameInToOrCcBox);
        AddRuleSwitch(cmd, "ExceptIfMyNameNotInToBox", rule.ExceptIfMyNameNotInToBox);
        AddRuleValue(cmd, "ExceptIfReceivedAfterDate", rule.ExceptIfReceivedAfterDate);
        AddRuleValue(cmd, "ExceptIfReceivedBeforeDate", rule.ExceptIfReceivedBeforeDate);
        AddRuleList(cmd, "ExceptIfRecipientAddressContainsWords", rule.ExceptIfRecipientAddressContainsWords);
        AddRuleSwitch(cmd, "ExceptIfSentOnlyToMe", rule.ExceptIfSentOnlyToMe);
        AddRuleList(cmd, "ExceptIfSentTo", rule.ExceptIfSentTo);
        AddRuleList(cmd, "ExceptIfSubjectContainsWords", rule.ExceptIfSubjectContainsWords);
        AddRuleList(cmd, "ExceptIfSubjectOrBodyContainsWords", rule.ExceptIfSubjectOrBodyContainsWords);
        AddRuleValue(cmd, "ExceptIfWithImportance", rule.ExceptIfWithImportance);
        AddRuleSize(cmd, "ExceptIfWithinSizeRangeMaximum", rule.ExceptIfWithinSizeRangeMaximum);
        AddRuleSize(cmd, "ExceptIfWithinSizeRangeMinimum", rule.ExceptIfWithinSizeRangeMinimum);
        AddRuleValue(cmd, "ExceptIfWithSensitivity", rule.ExceptIfWithSensitivity);
        AddRuleValue(cmd, "FlaggedForAction", rule.FlaggedForAction);
        AddRuleList(cmd, "ForwardAsAttachmentTo", rule.ForwardAsAttachmentTo);
        AddRuleList(cmd, "ForwardTo", rule.ForwardTo);
        AddRuleList(cmd, "From", rule.From);
        AddRuleList(cmd, "FromAddressContainsWords", rule.FromAddressContainsWords);
        AddRuleSwitch(cmd, "HasAttachment", rule.HasAttachment);
        AddRuleList(cmd, "HasClassification", rule.HasClassification);
        AddRuleList(cmd, "HeaderContainsWords", rule.HeaderContainsWords);
        AddRuleSwitch(cmd, "MarkAsRead", rule.MarkAsRead);
        AddRuleValue(cmd, "MarkImportance", rule.MarkImportance);
        AddRuleValue(cmd, "MessageTypeMatches", rule.MessageTypeMatches);
        AddRuleText(cmd, "MoveToFolder", rule.MoveToFolder);
        AddRuleSwitch(cmd, "MyNameInCcBox", rule.MyNameInCcBox);
        AddRuleSwitch(cmd, "MyNameInToBox", rule.MyNameInToBox);
        AddRuleSwitch(cmd, "MyNameInToOrCcBox", rule.MyNameInToOrCcBox);
        AddRuleSwitch(cmd, "MyNameNotInToBox", rule.MyNameNotInToBox);
        AddRuleSwitch(cmd, "PinMessage", rule.PinMessage);
        AddRuleValue(cmd, "ReceivedAfterDate", rule.ReceivedAfterDate);
        AddRuleValue(cmd, "ReceivedBeforeDate", rule.ReceivedBeforeDate);
        AddRuleList(cmd, "RecipientAddressContainsWords", rule.RecipientAddressContainsWords);
        AddRuleList(cmd, "RedirectTo", rule.RedirectTo);
        AddRuleSwitch(cmd, "SentOnlyToMe", rule.SentOnlyToMe);
        AddRuleList(cmd, "SentTo", rule.SentTo);
        AddRuleSwitch(cmd, "StopProcessingRules", rule.StopProcessingRules);
        AddRuleList(cmd, "SubjectContainsWords", rule.SubjectContainsWords);
        AddRuleList(cmd, "SubjectOrBodyContainsWords", rule.SubjectOrBodyContainsWords);
        AddRuleValue(cmd, "WithImportance", rule.WithImportance);
        AddRuleSize(cmd, "WithinSizeRangeMaximum", rule.WithinSizeRangeMaximum);
        AddRuleSize(cmd, "WithinSizeRangeMinimum", rule.WithinSizeRangeMinimum);
        AddRuleValue(cmd, "WithSensitivity", rule.WithSensitivity);

        return cmd;
    }

    private static void AddRuleList(Command cmd, string name, string value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return;

        cmd.Parameters.Add(name, value.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
    }

    private static void AddRuleText(Command cmd, string name, string value)
    {
        if (!string.IsNullOrWhiteSpace(value))
            cmd.Parameters.Add(name, value);
    }

    private static void AddRuleSwitch(Command cmd, string name, bool value)
    {
        if (value)
            cmd.Parameters.Add(name, true);
    }

    private static void AddRuleValue<T>(Command cmd, string name, T? value) where T : struct
    {
        if (value.HasValue)
            cmd.Parameters.Add(name, value.Value.ToString());
    }

    /// <summary>Sizes of the rule are in KB.</summary>
    private static void AddRuleSize(Command cmd, string name, int? kb)
    {
        if (kb.HasValue)
            cmd.Parameters.Add(name, kb.Value + "KB");
    }

    #endregion

    #region Recipients

    protected void RemoveContact(Runspace runSpace, string id)
    {
        var cmd = new Command("Remove-MailContact");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    /// <summary>
    /// Remove-Mailbox (with its AD user); permanent purges it from the database instead of leaving it
    /// disconnected for the retention time, publicFolder names a public folder mailbox.
    /// </summary>
    protected void RemoveMailbox(Runspace runSpace, string id, bool permanent, bool publicFolder)
    {
        var cmd = new Command("Remove-Mailbox");
        cmd.Parameters.Add("Identity", id);
        if (permanent)
            cmd.Parameters.Add("Permanent", true);
        if (publicFolder)
            cmd.Parameters.Add("PublicFolder");
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    /// <summary>Disable-Mailbox: the AD user stays, its mailbox is disconnected.</summary>
    protected void DisableMailbox(Runspace runSpace, string id)
    {
        var cmd = new Command("Disable-Mailbox");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void RemoveDevicesInternal(Runspace runSpace, string accountName)
    {
        var cmd = new Command("Get-MobileDevice");
        cmd.Parameters.Add("Mailbox", accountName);
        foreach (PSObject device in ExecuteShellCommand(runSpace, cmd, true, false))
        {
            var remove = new Command("Remove-MobileDevice");
            remove.Parameters.Add("Identity", GetPSObjectIdentity(device));
            remove.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, remove);
        }
    }

    /// <summary>Removes the mailboxes of the organization's OU: user mailboxes, or with userMailboxes false all the others (shared, room, equipment).</summary>
    protected void DeleteOrganizationMailboxes(Runspace runSpace, string ou, bool userMailboxes)
    {
        var cmd = new Command("Get-Mailbox");
        cmd.Parameters.Add("OrganizationalUnit", ou);
        cmd.Parameters.Add("ResultSize", "Unlimited");
        foreach (PSObject mailbox in ExecuteShellCommand(runSpace, cmd))
        {
            bool isUser = string.Equals(ObjToString(GetPSObjectProperty(mailbox, "RecipientTypeDetails")), "UserMailbox",
                StringComparison.OrdinalIgnoreCase);
            if (isUser != userMailboxes)
                continue;

            string id = GetPSObjectIdentity(mailbox);
            RemoveDevicesInternal(runSpace, id);
            RemoveMailbox(runSpace, id, false, false);
        }
    }

    protected void DeleteOrganizationContacts(Runspace runSpace, string ou)
    {
        var cmd = new Command("Get-MailContact");
        cmd.Parameters.Add("OrganizationalUnit", ou);
        cmd.Parameters.Add("ResultSize", "Unlimited");
        foreach (PSObject contact in ExecuteShellCommand(runSpace, cmd))
            RemoveContact(runSpace, GetPSObjectIdentity(contact));
    }

    /// <summary>Removes the distribution groups of the OU; the organization's security group is only mail-disabled elsewhere.</summary>
    protected void DeleteOrganizationDistributionLists(Runspace runSpace, string ou)
    {
        var cmd = new Command("Get-DistributionGroup");
        cmd.Parameters.Add("OrganizationalUnit", ou);
        cmd.Parameters.Add("RecipientTypeDetails", "MailUniversalDistributionGroup");
        cmd.Parameters.Add("ResultSize", "Unlimited");
        foreach (PSObject group in ExecuteShellCommand(runSpace, cmd))
            RemoveDistributionGroup(runSpace, GetPSObjectIdentity(group));
    }

    /// <summary>
    /// Enables or disables the AD user accounts of an organization (its OU, by distinguished name), so
    /// none of them can sign in to their mailboxes while the organization is suspended.
    /// </summary>
    protected void ChangeOrganizationState(string organizationDistinguishedName, bool enabled)
    {
        const int accountDisable = 0x2;

        AdController.Execute(adManager =>
        {
            using var ou = adManager.GetADObject(ActiveDirectoryUtils.AddADPrefix(organizationDistinguishedName, adManager.DomainController));
            using var searcher = new DirectorySearcher(ou)
            {
                Filter = "(&(objectCategory=person)(objectClass=user))",
                SearchScope = SearchScope.Subtree,
                PropertiesToLoad = { "userAccountControl" }
            };
            using var results = searcher.FindAll();
            foreach (SearchResult result in results)
            {
                using var user = result.GetDirectoryEntry();
                int flags = (int)user.Properties["userAccountControl"].Value;
                int newFlags = enabled ? flags & ~accountDisable : flags | accountDisable;
                if (newFlags == flags)
                    continue;

                user.Properties["userAccountControl"].Value = newFlags;
                user.CommitChanges();
            }
        });
    }

    /// <summary>Sums the mailbox sizes of the organization's OU (TotalItemSize plus TotalDeletedItemSize), in MB.</summary>
    protected ExchangeDiskspaceStatistics CalculateOrganizationDiskSpaceInternal(Runspace runSpace, string organizationId,
        string distinguishedName)
    {
        var cmd = new Command("Get-Mailbox");
        cmd.Parameters.Add("OrganizationalUnit", distinguishedName);
        cmd.Parameters.Add("ResultSize", "Unlimited");

        long bytes = 0;
        foreach (PSObject mailbox in ExecuteShellCommand(runSpace, cmd))
        {
            var statsCmd = new Command("Get-MailboxStatistics");
            statsCmd.Parameters.Add("Identity", GetPSObjectIdentity(mailbox));
            var stats = ExecuteShellCommand(runSpace, statsCmd, true, false).FirstOrDefault();
            if (stats == null)
                continue;

            bytes += Math.Max(0, PsObjectHelper.ConvertUnlimitedToBytes(GetPSObjectProperty(stats, "TotalItemSize")));
            bytes += Math.Max(0, PsObjectHelper.ConvertUnlimitedToBytes(GetPSObjectProperty(stats, "TotalDeletedItemSize")));
        }

        return new ExchangeDiskspaceStatistics { DiskSpace = ConvertBytesToMb(bytes) };
    }

    #endregion

    #region Distribution groups

    protected void RemoveDistributionGroup(Runspace runSpace, string id)
    {
        var cmd = new Command("Remove-DistributionGroup");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("BypassSecurityGroupManagerCheck");
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    /// <summary>Mail-enables the organization's security group and returns its identity.</summary>
    protected string EnableMailSecurityDistributionGroup(Runspace runSpace, string distinguishedName, string organizationId)
    {
        var cmd = new Command("Enable-DistributionGroup");
        cmd.Parameters.Add("Identity", distinguishedName);
        cmd.Parameters.Add("Alias", organizationId);
        return GetResultObjectIdentity(ExecuteShellCommand(runSpace, cmd));
    }

    /// <summary>
    /// The organization's security group holds every recipient of the organization: it is hidden from
    /// the address lists and stamped with the organization id; a consumer organization keeps it
    /// closed to outside senders.
    /// </summary>
    protected void UpdateSecurityDistributionGroup(Runspace runSpace, string id, string organizationId, bool isConsumer)
    {
        var cmd = new Command("Set-DistributionGroup");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("HiddenFromAddressListsEnabled", true);
        cmd.Parameters.Add("CustomAttribute1", organizationId);
        cmd.Parameters.Add("RequireSenderAuthenticationEnabled", isConsumer);
        cmd.Parameters.Add("BypassSecurityGroupManagerCheck");
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void DisableMailSecurityDistributionGroup(Runspace runSpace, string id)
    {
        var cmd = new Command("Disable-DistributionGroup");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("BypassSecurityGroupManagerCheck");
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void SetDistributionGroup(Runspace runSpace, string id, string displayName, bool hideFromAddressBook)
    {
        var cmd = new Command("Set-DistributionGroup");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("DisplayName", displayName);
        cmd.Parameters.Add("HiddenFromAddressListsEnabled", hideFromAddressBook);
        cmd.Parameters.Add("BypassSecurityGroupManagerCheck");
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void SetGroup(Runspace runSpace, string id, string[] managedBy, string notes)
    {
        var cmd = new Command("Set-Group");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("ManagedBy", managedBy);
        cmd.Parameters.Add("Notes", notes);
        cmd.Parameters.Add("BypassSecurityGroupManagerCheck");
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void AddDistributionGroupMember(Runspace runSpace, string group, string member)
    {
        var cmd = new Command("Add-DistributionGroupMember");
        cmd.Parameters.Add("Identity", group);
        cmd.Parameters.Add("Member", member);
        cmd.Parameters.Add("BypassSecurityGroupManagerCheck");
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void RemoveDistributionGroupMember(Runspace runSpace, string group, string member)
    {
        var cmd = new Command("Remove-DistributionGroupMember");
        cmd.Parameters.Add("Identity", group);
        cmd.Parameters.Add("Member", member);
        cmd.Parameters.Add("BypassSecurityGroupManagerCheck");
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void SetDistributionListSendOnBehalfAccounts(Runspace runSpace, string id, string[] accounts)
    {
        var cmd = new Command("Set-DistributionGroup");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("GrantSendOnBehalfTo", SetSendOnBehalfAccounts(runSpace, accounts));
        cmd.Parameters.Add("BypassSecurityGroupManagerCheck");
        ExecuteShellCommand(runSpace, cmd);
    }

    /// <summary>
    /// Shows the recipient only in the organization's address lists (showInAddressBook holds their
    /// distinguished names), or in none when it is hidden.
    /// </summary>
    protected void FixShowInAddressBook(Runspace runSpace, string accountName, string[] addressLists, bool hideFromAddressBook)
    {
        var cmd = new Command("Get-Recipient");
        cmd.Parameters.Add("Identity", accountName);
        string dn = GetResultObjectDN(ExecuteShellCommand(runSpace, cmd), true);

        AdController.Execute(adManager =>
        {
            using var entry = adManager.GetADObject(ActiveDirectoryUtils.AddADPrefix(dn, adManager.DomainController));
            entry.Properties["showInAddressBook"].Clear();
            if (!hideFromAddressBook)
            {
                foreach (var addressList in addressLists)
                    entry.Properties["showInAddressBook"].Add(addressList);
            }
            entry.CommitChanges();
        });
    }

    #endregion

    #region Permissions

    protected void AddADPermission(Runspace runSpace, string identity, string user, string accessRights,
        string extendedRights, string properties)
    {
        ExecuteShellCommand(runSpace, BuildADPermissionCommand("Add-ADPermission", identity, user, accessRights, extendedRights, properties));
    }

    protected void RemoveADPermission(Runspace runSpace, string identity, string user, string accessRights,
        string extendedRights, string properties)
    {
        var cmd = BuildADPermissionCommand("Remove-ADPermission", identity, user, accessRights, extendedRights, properties);
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    private static Command BuildADPermissionCommand(string commandName, string identity, string user, string accessRights,
        string extendedRights, string properties)
    {
        var cmd = new Command(commandName);
        cmd.Parameters.Add("Identity", identity);
        cmd.Parameters.Add("User", user);
        if (accessRights != null)
            cmd.Parameters.Add("AccessRights", accessRights);
        if (extendedRights != null)
            cmd.Parameters.Add("ExtendedRights", extendedRights);
        if (properties != null)
            cmd.Parameters.Add("Properties", properties);
        return cmd;
    }

    /// <summary>Grants an extended right (e.g. Send-as) on the identity to the user.</summary>
    protected void SetExtendedRights(Runspace runSpace, string identity, string user, string extendedRights)
    {
        AddADPermission(runSpace, identity, user, null, extendedRights, null);
    }

    protected void SetMailboxPermission(Runspace runSpace, string identity, string user, string accessRights)
    {
        var cmd = new Command("Add-MailboxPermission");
        cmd.Parameters.Add("Identity", identity);
        cmd.Parameters.Add("User", user);
        cmd.Parameters.Add("AccessRights", accessRights);
        cmd.Parameters.Add("InheritanceType", "All");
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void RemoveMailboxAccessPermission(Runspace runSpace, string identity, string user, string accessRights)
    {
        var cmd = new Command("Remove-MailboxPermission");
        cmd.Parameters.Add("Identity", identity);
        cmd.Parameters.Add("User", user);
        cmd.Parameters.Add("AccessRights", accessRights);
        cmd.Parameters.Add("InheritanceType", "All");
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    /// <summary>Send-as on the identity: removed from the current holders not wanted, granted to the wanted ones not holding it.</summary>
    protected void SetSendAsPermissions(Runspace runSpace, ExchangeAccount[] existingAccounts, string identity, string[] accounts)
    {
        var current = existingAccounts.Select(a => a.AccountName).ToList();
        foreach (var account in current.Except(accounts, StringComparer.OrdinalIgnoreCase))
            RemoveADPermission(runSpace, identity, account, null, "Send-as", null);
        foreach (var account in accounts.Except(current, StringComparer.OrdinalIgnoreCase))
            SetExtendedRights(runSpace, identity, account, "Send-as");
    }

    protected void SetMailboxFullAccessPermissions(Runspace runSpace, ExchangeAccount[] existingAccounts, string accountName, string[] accounts)
    {
        var current = existingAccounts.Select(a => a.AccountName).ToList();
        foreach (var account in current.Except(accounts, StringComparer.OrdinalIgnoreCase))
            RemoveMailboxAccessPermission(runSpace, accountName, account, "FullAccess");
        foreach (var account in accounts.Except(current, StringComparer.OrdinalIgnoreCase))
            SetMailboxPermission(runSpace, accountName, account, "FullAccess");
    }

    /// <summary>The wanted accounts replace GrantSendOnBehalfTo of the mailbox.</summary>
    protected void SetMailboxOnBehalfPermissions(Runspace runSpace, ExchangeAccount[] existingAccounts, string accountName, string[] accounts)
    {
        SetMailboxOnBehalfPermissions(runSpace, accountName, accounts);
    }

    protected void SetMailboxOnBehalfPermissions(Runspace runSpace, string identity, string[] accounts)
    {
        var cmd = new Command("Set-Mailbox");
        cmd.Parameters.Add("Identity", identity);
        cmd.Parameters.Add("GrantSendOnBehalfTo", SetSendOnBehalfAccounts(runSpace, accounts));
        ExecuteShellCommand(runSpace, cmd);
    }

    /// <summary>
    /// Folder permissions: entries of accounts no longer wanted are removed, the others are set to the
    /// wanted access right (PublicFolderPermission), new ones added.
    /// </summary>
    protected void SetMailboxFolderPermissions(Runspace runSpace, ExchangeAccount[] existingAccounts, string folderPath, ExchangeAccount[] accounts)
    {
        foreach (var existing in existingAccounts)
        {
            if (!accounts.Any(a => string.Equals(a.AccountName, existing.AccountName, StringComparison.OrdinalIgnoreCase)))
                RemoveMailboxFolderPermission(runSpace, folderPath, existing);
        }

        foreach (var account in accounts)
        {
            var existing = existingAccounts.FirstOrDefault(a => string.Equals(a.AccountName, account.AccountName, StringComparison.OrdinalIgnoreCase));
            if (existing == null)
            {
                AddMailboxFolderPermission(runSpace, folderPath, account);
            }
            else if (!string.Equals(existing.PublicFolderPermission, account.PublicFolderPermission, StringComparison.OrdinalIgnoreCase))
            {
                var cmd = new Command("Set-MailboxFolderPermission");
                cmd.Parameters.Add("Identity", folderPath);
                cmd.Parameters.Add("User", account.AccountName);
                cmd.Parameters.Add("AccessRights", account.PublicFolderPermission);
                ExecuteShellCommand(runSpace, cmd);
            }
        }
    }

    protected void AddMailboxFolderPermission(Runspace runSpace, string folderPath, ExchangeAccount account)
    {
        var cmd = new Command("Add-MailboxFolderPermission");
        cmd.Parameters.Add("Identity", folderPath);
        cmd.Parameters.Add("User", account.AccountName);
        cmd.Parameters.Add("AccessRights", account.PublicFolderPermission);
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void RemoveMailboxFolderPermission(Runspace runSpace, string folderPath, ExchangeAccount account)
    {
        var cmd = new Command("Remove-MailboxFolderPermission");
        cmd.Parameters.Add("Identity", folderPath);
        cmd.Parameters.Add("User", account.AccountName);
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    #endregion

    #region Address lists, policies, domains

    /// <summary>The global address list of the organization, filtered on CustomAttribute1 = organization id.</summary>
    protected string CreateGlobalAddressList(Runspace runSpace, string organizationId)
    {
        var cmd = new Command("New-GlobalAddressList");
        cmd.Parameters.Add("Name", organizationId + " GAL");
        cmd.Parameters.Add("RecipientFilter", $"(CustomAttribute1 -eq '{organizationId}')");
        return GetResultObjectIdentity(ExecuteShellCommand(runSpace, cmd));
    }

    /// <summary>Rebuilds the list's membership and lets only the organization's security group read it.</summary>
    protected void UpdateGlobalAddressList(Runspace runSpace, string id, string securityGroupPath)
    {
        var cmd = new Command("Update-GlobalAddressList");
        cmd.Parameters.Add("Identity", id);
        ExecuteShellCommand(runSpace, cmd);

        AdjustADSecurity(GetAddressListPath(runSpace, "Get-GlobalAddressList", id), securityGroupPath, true);
    }

    protected void DeleteGlobalAddressList(Runspace runSpace, string id, bool throwOnError)
    {
        RemoveObject(runSpace, "Remove-GlobalAddressList", id, throwOnError);
    }

    protected string CreateAddressList(Runspace runSpace, string organizationId)
    {
        var cmd = new Command("New-AddressList");
        cmd.Parameters.Add("Name", organizationId + " AL");
        cmd.Parameters.Add("RecipientFilter", $"(CustomAttribute1 -eq '{organizationId}')");
        return GetResultObjectIdentity(ExecuteShellCommand(runSpace, cmd));
    }

    /// <summary>The list of the organization's room mailboxes.</summary>
    protected string CreateRoomsAddressList(Runspace runSpace, string organizationId)
    {
        var cmd = new Command("New-AddressList");
        cmd.Parameters.Add("Name", organizationId + " Rooms");
        cmd.Parameters.Add("RecipientFilter", $"(CustomAttribute1 -eq '{organizationId}') -and (RecipientDisplayType -eq 'ConferenceRoomMailbox')");
        return GetResultObjectIdentity(ExecuteShellCommand(runSpace, cmd));
    }

    protected void UpdateAddressList(Runspace runSpace, string id, string securityGroupPath)
    {
        var cmd = new Command("Update-AddressList");
        cmd.Parameters.Add("Identity", id);
        ExecuteShellCommand(runSpace, cmd);

        AdjustADSecurity(GetAddressListPath(runSpace, "Get-AddressList", id), securityGroupPath, true);
    }

    protected void DeleteAddressList(Runspace runSpace, string id, bool throwOnError)
    {
        RemoveObject(runSpace, "Remove-AddressList", id, throwOnError);
    }

    protected void DeleteAddressBookPolicy(Runspace runSpace, string id, bool throwOnError)
    {
        RemoveObject(runSpace, "Remove-AddressBookPolicy", id, throwOnError);
    }

    /// <summary>The offline address book of the organization, built from its global address list and served by the given virtual directory.</summary>
    protected string CreateOfflineAddressBook(Runspace runSpace, string organizationId, string oabVirtualDir)
    {
        var cmd = new Command("New-OfflineAddressBook");
        cmd.Parameters.Add("Name", organizationId + " OAB");
        cmd.Parameters.Add("AddressLists", organizationId + " GAL");
        if (!string.IsNullOrEmpty(oabVirtualDir))
            cmd.Parameters.Add("VirtualDirectories", oabVirtualDir);
        return GetResultObjectIdentity(ExecuteShellCommand(runSpace, cmd));
    }

    protected void UpdateOfflineAddressBook(Runspace runSpace, string id, string securityGroupPath)
    {
        var cmd = new Command("Update-OfflineAddressBook");
        cmd.Parameters.Add("Identity", id);
        ExecuteShellCommand(runSpace, cmd);

        AdjustADSecurity(GetAddressListPath(runSpace, "Get-OfflineAddressBook", id), securityGroupPath, false);
    }

    protected void DeleteOfflineAddressBook(Runspace runSpace, string id, bool throwOnError)
    {
        RemoveObject(runSpace, "Remove-OfflineAddressBook", id, throwOnError);
    }

    /// <summary>The ActiveSync mailbox policy of the organization, named after it.</summary>
    protected string CreateActiveSyncPolicy(Runspace runSpace, string organizationId)
    {
        var cmd = new Command("New-MobileDeviceMailboxPolicy");
        cmd.Parameters.Add("Name", organizationId);
        cmd.Parameters.Add("AllowNonProvisionableDevices", true);
        cmd.Parameters.Add("Confirm", false);
        return GetResultObjectIdentity(ExecuteShellCommand(runSpace, cmd));
    }

    protected void DeleteActiveSyncPolicy(Runspace runSpace, string id)
    {
        RemoveObject(runSpace, "Remove-MobileDeviceMailboxPolicy", id, true);
    }

    protected void CreateAcceptedDomain(Runspace runSpace, string domain)
    {
        var cmd = new Command("New-AcceptedDomain");
        cmd.Parameters.Add("Name", domain);
        cmd.Parameters.Add("DomainName", domain);
        cmd.Parameters.Add("DomainType", "Authoritative");
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void SetAcceptedDomainType(Runspace runSpace, string domain, ExchangeAcceptedDomainType domainType)
    {
        var cmd = new Command("Set-AcceptedDomain");
        cmd.Parameters.Add("Identity", domain);
        cmd.Parameters.Add("DomainType", domainType.ToString());
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void RemoveAcceptedDomain(Runspace runSpace, string domain)
    {
        RemoveObject(runSpace, "Remove-AcceptedDomain", domain, true);
    }

    /// <summary>Runs a Remove-* cmdlet on one identity without confirmation; with throwOnError false its errors are only logged.</summary>
    private void RemoveObject(Runspace runSpace, string commandName, string id, bool throwOnError)
    {
        var cmd = new Command(commandName);
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd, true, out var errors);
        ThrowIfShellErrors(throwOnError, errors);
    }

    private string GetAddressListPath(Runspace runSpace, string getCommand, string id)
    {
        var cmd = new Command(getCommand);
        cmd.Parameters.Add("Identity", id);
        return AddADPrefix(GetResultObjectDN(ExecuteShellCommand(runSpace, cmd), true));
    }

    protected void RemoveTransportRule(Runspace runSpace, string identity)
    {
        RemoveObject(runSpace, "Remove-TransportRule", identity, true);
    }

    #endregion

    #region Public folders

    /// <summary>The public folder mailbox named name in the OU (canonical name); with checkExist a missing one gives an empty result without logged errors.</summary>
    protected Collection<PSObject> GetPublicFolderMailbox(Runspace runSpace, string ou, string name, bool checkExist = false)
    {
        var cmd = new Command("Get-Mailbox");
        cmd.Parameters.Add("PublicFolder");
        cmd.Parameters.Add("Identity", ou + "/" + name);
        return ExecuteShellCommand(runSpace, cmd, true, !checkExist);
    }

    /// <summary>Creates the organization's public folder mailbox, hidden, in its OU and under its address book policy.</summary>
    protected void AddPublicFolderMailbox(Runspace runSpace, string ou, string name, string alias, string domain,
        string addressBookPolicy)
    {
        var cmd = new Command("New-Mailbox");
        cmd.Parameters.Add("PublicFolder");
        cmd.Parameters.Add("Name", name);
        cmd.Parameters.Add("OrganizationalUnit", ou);
        cmd.Parameters.Add("Alias", name);
        cmd.Parameters.Add("PrimarySmtpAddress", alias + "@" + domain);
        ExecuteShellCommand(runSpace, cmd);

        var set = new Command("Set-Mailbox");
        set.Parameters.Add("PublicFolder");
        set.Parameters.Add("Identity", ou + "/" + name);
        set.Parameters.Add("HiddenFromAddressListsEnabled", true);
        if (!string.IsNullOrEmpty(addressBookPolicy))
            set.Parameters.Add("AddressBookPolicy", addressBookPolicy);
        ExecuteShellCommand(runSpace, set);
    }

    protected void RemovePublicFolder(Runspace runSpace, string mailbox, string folder)
    {
        var cmd = new Command("Remove-PublicFolder");
        cmd.Parameters.Add("Identity", folder);
        cmd.Parameters.Add("Mailbox", mailbox);
        cmd.Parameters.Add("Recurse", true);
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    protected void RemovePublicFolderClientPermission(Runspace runSpace, string id, string user, string permission)
    {
        var cmd = new Command("Remove-PublicFolderClientPermission");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("User", user);
        cmd.Parameters.Add("AccessRights", permission);
        cmd.Parameters.Add("Confirm", false);
        ExecuteShellCommand(runSpace, cmd);
    }

    /// <summary>
    /// The accounts holding client permissions on the folder, each with its first access right in
    /// PublicFolderPermission; Default and Anonymous are left out, also those that are not recipients
    /// of Exchange unless includeAll is set, in which case they come with their display name only.
    /// </summary>
    protected ExchangeAccount[] GetPublicFolderAccounts(Runspace runSpace, string mailbox, string folder, bool includeAll)
    {
        var cmd = new Command("Get-PublicFolderClientPermission");
        cmd.Parameters.Add("Identity", folder);
        cmd.Parameters.Add("Mailbox", mailbox);

        var accounts = new List<ExchangeAccount>();
        foreach (PSObject permission in ExecuteShellCommand(runSpace, cmd))
        {
            string user = ObjToString(GetPSObjectProperty(permission, "User"));
            if (string.IsNullOrEmpty(user) || user == "Default" || user == "Anonymous")
                continue;

            string rights = PsObjectHelper.GetMultiValuedStrings(GetPSObjectProperty(permission, "AccessRights")).FirstOrDefault();
            var account = GetExchangeAccount(runSpace, user);
            if (account == null)
            {
                if (!includeAll)
                    continue;
                account = new ExchangeAccount { DisplayName = user };
            }

            account.PublicFolderPermission = rights;
            accounts.Add(account);
        }

        return accounts.ToArray();
    }

    /// <summary>Mail-disables the folder and its subfolders that are mail-enabled.</summary>
    protected void DisableMailPublicFolderRecursiveInternal(Runspace runSpace, string organizationId, string folder)
    {
        var cmd = new Command("Get-PublicFolder");
        cmd.Parameters.Add("Identity", folder);
        cmd.Parameters.Add("Mailbox", ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId));
        cmd.Parameters.Add("Recurse", true);

        foreach (PSObject publicFolder in ExecuteShellCommand(runSpace, cmd, true, false))
        {
            if (!GetBoolProp(publicFolder, "MailEnabled"))
                continue;

            var disable = new Command("Disable-MailPublicFolder");
            disable.Parameters.Add("Identity", GetPSObjectIdentity(publicFolder));
            disable.Parameters.Add("Confirm", false);
            ExecuteShellCommand(runSpace, disable);
        }
    }

    /// <summary>The size of the folder and its subfolders, in bytes (TotalItemSize plus TotalDeletedItemSize).</summary>
    protected long CalculatePublicFolderDiskSpace(Runspace runSpace, string mailbox, string folder)
    {
        var listCmd = new Command("Get-PublicFolder");
        listCmd.Parameters.Add("Identity", folder);
        listCmd.Parameters.Add("Mailbox", mailbox);
        listCmd.Parameters.Add("Recurse", true);

        long size = 0;
        foreach (PSObject publicFolder in ExecuteShellCommand(runSpace, listCmd))
        {
            var cmd = new Command("Get-PublicFolderStatistics");
            cmd.Parameters.Add("Identity", GetPSObjectIdentity(publicFolder));
            var stats = ExecuteShellCommand(runSpace, cmd).FirstOrDefault();
            if (stats == null)
                continue;

            size += Math.Max(0, PsObjectHelper.ConvertUnlimitedToBytes(GetPSObjectProperty(stats, "TotalItemSize")));
            size += Math.Max(0, PsObjectHelper.ConvertUnlimitedToBytes(GetPSObjectProperty(stats, "TotalDeletedItemSize")));
        }

        return size;
    }

    #endregion
}
