/*
 * Manages hosted Exchange mailboxes by building Exchange PowerShell commands and running them. The
 * areas covered are quotas and protocol access, e-mail addresses, delegate permissions,
 * out-of-office replies, default public folder mailboxes, mobile device policies and devices, and
 * disclaimers. Each public method opens its own runspace, runs one or more commands on it through
 * ExecuteShellCommand, and closes it in a finally block. The runspace is never kept between calls.
 * The organization id is also the identity of the mobile device mailbox policy.
 * SetMailboxAdvancedSettings attaches a mailbox to that policy, and GetActiveSyncPolicy and
 * SetActiveSyncPolicy read and write it by the same identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.HostedSolution.Helpers;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// ExchangeSE provider.
/// </summary>
public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
{
    public void SetMailboxAdvancedSettings(
      string organizationId,
      string accountName,
      bool enablePOP,
      bool enableIMAP,
      bool enableOWA,
      bool enableMAPI,
      bool enableActiveSync,
      long issueWarningKB,
      long prohibitSendKB,
      long prohibitSendReceiveKB,
      int keepDeletedItemsDays,
      int maxRecipients,
      int maxSendMessageSizeKB,
      int maxReceiveMessageSizeKB,
      bool enabledLitigationHold,
      long recoverabelItemsSpace,
      long recoverabelItemsWarning,
      string litigationHoldUrl,
      string litigationHoldMsg,
      int litigationHoldDuration)
    {
      // Set-Mailbox and then Set-CASMailbox run in that order on one runspace. If the first one
      // throws, the protocol settings are never applied and LogEnd is skipped, although the
      // runspace is still closed.
      ExchangeLog.LogStart(nameof (SetMailboxAdvancedSettings));
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        Command cmd1 = new Command("Set-Mailbox");
        cmd1.Parameters.Add("Identity", (object) accountName);
        // Quotas and size limits go through ConvertKBToUnlimited, and the recipient limit goes
        // through ConvertInt32ToUnlimited, before they are sent. The retention period is sent as
        // the value ConvertDaysToEnhancedTimeSpan returns.
        cmd1.Parameters.Add("IssueWarningQuota", (object) this.ConvertKBToUnlimited(issueWarningKB));
        cmd1.Parameters.Add("ProhibitSendQuota", (object) this.ConvertKBToUnlimited(prohibitSendKB));
        cmd1.Parameters.Add("ProhibitSendReceiveQuota", (object) this.ConvertKBToUnlimited(prohibitSendReceiveKB));
        cmd1.Parameters.Add("RetainDeletedItemsFor", (object) this.ConvertDaysToEnhancedTimeSpan(keepDeletedItemsDays));
        cmd1.Parameters.Add("RecipientLimits", (object) this.ConvertInt32ToUnlimited(maxRecipients));
        cmd1.Parameters.Add("MaxSendSize", (object) this.ConvertKBToUnlimited(maxSendMessageSizeKB));
        cmd1.Parameters.Add("MaxReceiveSize", (object) this.ConvertKBToUnlimited(maxReceiveMessageSizeKB));
        cmd1.Parameters.Add("LitigationHoldEnabled", (object) enabledLitigationHold);
        cmd1.Parameters.Add("RecoverableItemsQuota", (object) this.ConvertKBToUnlimited(recoverabelItemsSpace));
        cmd1.Parameters.Add("RecoverableItemsWarningQuota", (object) this.ConvertKBToUnlimited(recoverabelItemsWarning));
        // CalendarLoggingQuota is filled from the same recoverable-items space value as
        // RecoverableItemsQuota.
        cmd1.Parameters.Add("CalendarLoggingQuota", (object) this.ConvertKBToUnlimited(recoverabelItemsSpace));
        // The retention URL, comment and hold duration are added only when litigation hold is
        // being enabled, and only when each value is non-empty or positive. Otherwise the cmdlet
        // receives no such parameter.
        if (enabledLitigationHold)
        {
          if (!string.IsNullOrEmpty(litigationHoldUrl))
            cmd1.Parameters.Add("RetentionUrl", (object) litigationHoldUrl);
          if (!string.IsNullOrEmpty(litigationHoldMsg))
            cmd1.Parameters.Add("RetentionComment", (object) litigationHoldMsg);
          // The duration is sent as TimeSpan text. For example, 30 days becomes "30.00:00:00". A
          // value of zero or below leaves the parameter out.
          if (litigationHoldDuration > 0)
            cmd1.Parameters.Add("LitigationHoldDuration", (object) TimeSpan.FromDays((double) litigationHoldDuration).ToString());
        }
        this.ExecuteShellCommand(runSpace, cmd1);
        Command cmd2 = new Command("Set-CASMailbox");
        cmd2.Parameters.Add("Identity", (object) accountName);
        cmd2.Parameters.Add("ActiveSyncEnabled", (object) enableActiveSync);
        cmd2.Parameters.Add("OWAEnabled", (object) enableOWA);
        cmd2.Parameters.Add("MAPIEnabled", (object) enableMAPI);
        cmd2.Parameters.Add("PopEnabled", (object) enablePOP);
        cmd2.Parameters.Add("ImapEnabled", (object) enableIMAP);
        // The organization id names the mobile device mailbox policy, so the mailbox is attached
        // to the policy that CreateOrganizationActiveSyncPolicy and SetActiveSyncPolicy use under
        // that identity. An empty id leaves the mailbox's current policy unchanged.
        if (!string.IsNullOrEmpty(organizationId))
          cmd2.Parameters.Add("ActiveSyncMailboxPolicy", (object) organizationId);
        this.ExecuteShellCommand(runSpace, cmd2);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (SetMailboxAdvancedSettings));
    }


    public ExchangeEmailAddress[] GetMailboxEmailAddresses(string accountName)
    {
      ExchangeLog.LogStart(nameof (GetMailboxEmailAddresses));
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        // Only the first mailbox object returned for the account name is used.
        PSObject psObject = this.GetMailboxObject(runSpace, accountName)[0];
        string primaryEmail = this.ObjToString(this.GetPSObjectProperty(psObject, "PrimarySmtpAddress"));
        string windowsEmail = this.GetCynedexWindowsEmailAddress(psObject);
        // The Windows e-mail address is dropped from the result unless it is also the primary SMTP
        // address. For example, with windows w@x and primary p@x, w@x is removed, but when both
        // are p@x it stays. The survivors are copied into new objects that carry only Email and
        // Primary.
        return ((IEnumerable<ExchangeEmailAddress>) PsObjectHelper.ParseEmailAddresses(this.GetPSObjectProperty(psObject, "EmailAddresses"))).Where<ExchangeEmailAddress>((Func<ExchangeEmailAddress, bool>) (e => !string.Equals(e.Email, windowsEmail, StringComparison.OrdinalIgnoreCase) || string.Equals(e.Email, primaryEmail, StringComparison.OrdinalIgnoreCase))).Select<ExchangeEmailAddress, ExchangeEmailAddress>((Func<ExchangeEmailAddress, ExchangeEmailAddress>) (e => new ExchangeEmailAddress()
        {
          Email = e.Email,
          Primary = e.Primary
        })).ToArray<ExchangeEmailAddress>();
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
    }

    public void SetMailboxEmailAddresses(
      string accountName,
      string[] emailAddresses)
    {
      ExchangeLog.LogStart(nameof (SetMailboxEmailAddresses));
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        System.Collections.ObjectModel.Collection<PSObject> collection = this.GetMailboxObject(runSpace, accountName);
        // When no mailbox matches, the method returns without changing anything. The finally block
        // still closes the runspace, but LogEnd is not written.
        if (collection.Count == 0)
          return;
        PSObject psObject = collection[0];
        string str1 = this.GetCynedexWindowsEmailAddress(psObject);
        // A null input is treated as an empty list. The mailbox's current Windows e-mail address
        // is appended when no requested address, compared with any "smtp:" prefix removed and
        // ignoring case, already equals it, so that address is not lost by the update.
        List<string> list = ((IEnumerable<string>) (emailAddresses ?? Array.Empty<string>())).ToList<string>();
        if (!string.IsNullOrEmpty(str1) && !list.Any<string>((Func<string, bool>) (a => string.Equals(a.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase) ? a.Substring(5) : a, str1, StringComparison.OrdinalIgnoreCase))))
          list.Add(str1);
        // The primary address is the first requested entry whose prefix is upper-case "SMTP:". The
        // match is case-sensitive, so "smtp:" entries count as secondary. It is taken from the
        // caller's array, not from the extended list, and is empty when there is none or the input
        // is null.
        string str2 = ((IEnumerable<string>) emailAddresses)?.FirstOrDefault<string>((Func<string, bool>) (e => e.StartsWith("SMTP:", StringComparison.InvariantCulture))) ?? string.Empty;
        // The helper gets the mailbox's current EmailAddresses, the wanted addresses without
        // prefixes, and the bare primary. For example, input ["SMTP:a@x", "smtp:b@x"] with Windows
        // address w@x gives the wanted set [a@x, b@x, w@x] with primary a@x.
        System.Collections.Hashtable addressHashtable = PsObjectHelper.BuildEmailAddressHashtable(this.GetPSObjectProperty(psObject, "EmailAddresses"), ((IEnumerable<string>) list).Select<string, string>((Func<string, string>) (a => a.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase) ? a.Substring(5) : a)).ToArray<string>(), str2.StartsWith("SMTP:", StringComparison.OrdinalIgnoreCase) ? str2.Substring(5) : str2);
        Command cmd = new Command("Set-Mailbox");
        cmd.Parameters.Add("Identity", (object) accountName);
        // EmailAddresses is only sent when the helper produced entries, so an empty table never
        // reaches the cmdlet.
        if (addressHashtable.Count > 0)
          cmd.Parameters.Add("EmailAddresses", (object) addressHashtable);
        // When a primary was found, it also becomes the Windows e-mail address after any "smtp:"
        // prefix is removed, ignoring case. For example, "SMTP:a@x" becomes "a@x".
        if (!string.IsNullOrEmpty(str2))
          cmd.Parameters.Add("WindowsEmailAddress", (object) str2.Replace("smtp:", string.Empty, StringComparison.InvariantCultureIgnoreCase));
        this.ExecuteShellCommand(runSpace, cmd);
      }
      catch (Exception ex)
      {
        // Failures are logged as a warning and rethrown unchanged. LogEnd is written only on
        // success.
        ExchangeLog.LogWarning(ex.ToString());
        throw;
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (SetMailboxEmailAddresses));
    }

    public void SetMailboxPrimaryEmailAddress(
      string accountName,
      string emailAddress)
    {
      ExchangeLog.LogStart(nameof (SetMailboxPrimaryEmailAddress));
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        // The same address is set as both the primary SMTP address and the Windows e-mail address,
        // so the two stay equal after this call.
        Command cmd = new Command("Set-Mailbox");
        cmd.Parameters.Add("Identity", (object) accountName);
        cmd.Parameters.Add("PrimarySmtpAddress", (object) emailAddress);
        cmd.Parameters.Add("WindowsEmailAddress", (object) emailAddress);
        this.ExecuteShellCommand(runSpace, cmd);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (SetMailboxPrimaryEmailAddress));
    }

    public ExchangeMailbox GetMailboxPermissions(
      string organizationId,
      string accountName)
    {
      ExchangeLog.LogStart(nameof (GetMailboxPermissions));
      ExchangeMailbox mailbox = new ExchangeMailbox()
      {
        AccountName = accountName
      };
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        // Send-as rights are looked up by the mailbox common name, while the other four permission
        // lists are looked up by account name. Every list is filled from the same open runspace.
        string mailboxIdentity = this.GetMailboxCommonName(runSpace, accountName);
        mailbox.SendAsAccounts = this.GetSendAsAccounts(runSpace, organizationId, mailboxIdentity);
        mailbox.FullAccessAccounts = this.GetMailBoxFullAccessAccounts(runSpace, organizationId, accountName);
        mailbox.OnBehalfOfAccounts = this.GetOnBehalfOfAccounts(runSpace, organizationId, accountName);
        mailbox.CalendarAccounts = this.GetCalendarAccounts(runSpace, organizationId, accountName);
        mailbox.ContactAccounts = this.GetContactFolderAccounts(runSpace, organizationId, accountName);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (GetMailboxPermissions));
      return mailbox;
    }

    public void SetMailboxPermissions(
      string organizationId,
      string accountName,
      string[] sendAsAccounts,
      string[] fullAccessAccounts,
      string[] onBehalfOfAccounts,
      ExchangeAccount[] calendarAccounts,
      ExchangeAccount[] contactAccounts)
    {
      ExchangeLog.LogStart(nameof (SetMailboxPermissions));
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        // The current permissions are read first, so each setter receives both the existing and
        // the requested accounts and can work out the difference. GetMailboxPermissions opens and
        // closes its own runspace while this one stays open.
        string mailboxIdentity = this.GetMailboxCommonName(runSpace, accountName);
        ExchangeMailbox mailboxPermissions = this.GetMailboxPermissions(organizationId, accountName);
        this.SetSendAsPermissions(runSpace, mailboxPermissions.SendAsAccounts, mailboxIdentity, sendAsAccounts);
        this.SetMailboxFullAccessPermissions(runSpace, mailboxPermissions.FullAccessAccounts, accountName, fullAccessAccounts);
        this.SetMailboxOnBehalfPermissions(runSpace, mailboxPermissions.OnBehalfOfAccounts, accountName, onBehalfOfAccounts);
        // The Calendar and then the Contacts folder are handled. Each is resolved to its folder
        // path, has its present permissions read, and has them replaced by the requested accounts
        // for that folder.
        string folderName1 = this.GetMailboxFolderPath(runSpace, accountName, "Calendar");
        List<ExchangeAccount> folderPermissions1 = this.GetMailboxFolderPermissions(runSpace, organizationId, folderName1);
        this.SetMailboxFolderPermissions(runSpace, folderPermissions1.ToArray(), folderName1, calendarAccounts);
        string folderName2 = this.GetMailboxFolderPath(runSpace, accountName, "Contacts");
        List<ExchangeAccount> folderPermissions2 = this.GetMailboxFolderPermissions(runSpace, organizationId, folderName2);
        this.SetMailboxFolderPermissions(runSpace, folderPermissions2.ToArray(), folderName2, contactAccounts);
      }
      catch (Exception ex)
      {
        // Any failure in the sequence is logged as an error and rethrown. Permission changes made
        // before the failure are not undone.
        ExchangeLog.LogError(nameof (SetMailboxPermissions), ex);
        throw;
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (SetMailboxPermissions));
    }


    public ExchangeMailboxStatistics[] GetMailboxesStatisticsForAccounts(
      string[] accountNames)
    {
      // Statistics are fetched one account at a time, in input order, with one
      // GetMailboxStatistics call per name. A null array throws ArgumentNullException from LINQ
      // Select.
      return accountNames.Select<string, ExchangeMailboxStatistics>(new Func<string, ExchangeMailboxStatistics>(this.GetMailboxStatistics)).ToArray<ExchangeMailboxStatistics>();
    }

    public ExchangeOOO GetOOO(string accountName)
    {
      ExchangeLog.LogStart(nameof (GetOOO));
      ExchangeOOO exchangeOoo = new ExchangeOOO();
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        Command cmd = new Command("Get-MailboxAutoReplyConfiguration");
        cmd.Parameters.Add("Identity", (object) accountName);
        System.Collections.ObjectModel.Collection<PSObject> collection = this.ExecuteShellCommand(runSpace, cmd);
        // When the cmdlet returns nothing, a default ExchangeOOO is returned instead of null.
        if (collection.Count > 0)
          exchangeOoo = ExchangeSE.MapOutOfOfficeConfiguration(collection[0]);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (GetOOO));
      return exchangeOoo;
    }

    public void SetOOO(string accountName, ExchangeOOO exchangeOoo)
    {
      ExchangeLog.LogStart(nameof (SetOOO));
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        Command cmd = ExchangeSE.BuildSetOutOfOfficeCommand(accountName, exchangeOoo);
        this.ExecuteShellCommand(runSpace, cmd);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (SetOOO));
    }

    /// <summary>
    /// Maps the first auto-reply configuration object to an ExchangeOOO. Dates are read through
    /// GetDateTimeProperty, and the two messages come back as their text or null.
    /// </summary>
    internal static ExchangeOOO MapOutOfOfficeConfiguration(PSObject source)
    {
      ArgumentNullException.ThrowIfNull((object) source);
      string a = source.Properties["AutoReplyState"]?.Value?.ToString();
      ExchangeOOFState state;
      // AutoReplyState is parsed by name, ignoring case. Text that does not parse, including a
      // missing property (null), is compared with "Disabled", and anything other than that exact
      // string becomes Enabled.
      if (!Enum.TryParse<ExchangeOOFState>(a, true, out state))
        state = !(a == "Disabled") ? ExchangeOOFState.Enabled : ExchangeOOFState.Disabled;
      return new ExchangeOOO()
      {
        State = state,
        StartTime = ExchangeSE.GetDateTimeProperty(source, "StartTime"),
        EndTime = ExchangeSE.GetDateTimeProperty(source, "EndTime"),
        InternalMessage = source.Properties["InternalMessage"]?.Value?.ToString(),
        ExternalMessage = source.Properties["ExternalMessage"]?.Value?.ToString()
      };
    }

    /// <summary>
    /// Builds the Set-MailboxAutoReplyConfiguration command without running it. It throws for a
    /// null or whitespace account name or a null configuration.
    /// </summary>
    internal static Command BuildSetOutOfOfficeCommand(
      string accountName,
      ExchangeOOO exchangeOoo)
    {
      ArgumentException.ThrowIfNullOrWhiteSpace(accountName);
      ArgumentNullException.ThrowIfNull((object) exchangeOoo);
      Command outOfOfficeCommand = new Command("Set-MailboxAutoReplyConfiguration");
      outOfOfficeCommand.Parameters.Add("Identity", (object) accountName);
      // External replies are always sent to all external senders, and the state is passed as the
      // enum member's name.
      outOfOfficeCommand.Parameters.Add("ExternalAudience", (object) "All");
      outOfOfficeCommand.Parameters.Add("AutoReplyState", (object) exchangeOoo.State.ToString());
      outOfOfficeCommand.Parameters.Add("InternalMessage", (object) exchangeOoo.InternalMessage);
      outOfOfficeCommand.Parameters.Add("ExternalMessage", (object) exchangeOoo.ExternalMessage);
      // Start and end times are added only for the Scheduled state. For Enabled or Disabled, the
      // times stored on the object are ignored.
      if (exchangeOoo.State == ExchangeOOFState.Scheduled)
      {
        outOfOfficeCommand.Parameters.Add("StartTime", (object) exchangeOoo.StartTime);
        outOfOfficeCommand.Parameters.Add("EndTime", (object) exchangeOoo.EndTime);
      }
      return outOfOfficeCommand;
    }

    /// <summary>
    /// Reads a date property as a DateTime, unwrapping a PSObject wrapper first. Other values are
    /// parsed from their text. A missing, null or unparseable value gives DateTime.MinValue.
    /// </summary>
    private static DateTime GetDateTimeProperty(
      PSObject source,
      string propertyName)
    {
      object obj = source.Properties[propertyName]?.Value;
      if (obj is PSObject psObject)
        obj = psObject.BaseObject;
      if (obj is DateTime dateTime)
        return dateTime;
      return DateTime.TryParse(obj?.ToString(), out dateTime) ? dateTime : DateTime.MinValue;
    }


    /// <summary>
    /// The method returns two entries: the previous default public folder mailbox (empty when the
    /// mailbox is not found), followed by the value just set.
    /// </summary>
    public string[] SetDefaultPublicFolderMailbox(
      string id,
      string organizationId,
      string organizationDistinguishedName)
    {
      ExchangeLog.LogStart(nameof (SetDefaultPublicFolderMailbox));
      List<string> stringList = new List<string>();
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        Command cmd1 = new Command("Get-Mailbox");
        cmd1.Parameters.Add("Identity", (object) id);
        // The old value is read before Set-Mailbox runs, so the caller receives what was replaced.
        System.Collections.ObjectModel.Collection<PSObject> collection = this.ExecuteShellCommand(runSpace, cmd1);
        string str1 = collection.Count > 0 ? this.ObjToString(this.GetPSObjectProperty(collection[0], "DefaultPublicFolderMailbox")) : "";
        stringList.Add(str1);
        // The new value is the organization's canonical name joined by "/" to the public folder
        // mailbox name derived from the organization id.
        string str2 = this.ConvertADPathToCanonicalName(organizationDistinguishedName) + "/" + ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId);
        Command cmd2 = new Command("Set-Mailbox");
        cmd2.Parameters.Add("Identity", (object) id);
        cmd2.Parameters.Add("DefaultPublicFolderMailbox", (object) str2);
        this.ExecuteShellCommand(runSpace, cmd2);
        stringList.Add(str2);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (SetDefaultPublicFolderMailbox));
      return stringList.ToArray();
    }

    public void SetMailboxType(string accountName, string type)
    {
      ExchangeLog.LogStart(nameof (SetMailboxType));
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        Command cmd = new Command("Set-Mailbox");
        cmd.Parameters.Add("Identity", (object) accountName);
        // The type text is passed to Set-Mailbox as given. Any validation is left to the cmdlet.
        cmd.Parameters.Add("Type", (object) type);
        this.ExecuteShellCommand(runSpace, cmd);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (SetMailboxType));
    }

    /// <summary>
    /// Creates the organization's mobile device policy on a fresh runspace, without start or end
    /// log entries.
    /// </summary>
    public void CreateOrganizationActiveSyncPolicy(string organizationId)
    {
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        this.CreateActiveSyncPolicy(runSpace, organizationId);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
    }

    public ExchangeActiveSyncPolicy GetActiveSyncPolicy(string organizationId)
    {
      // An empty policy object is returned when no policy exists under the organization id.
      ExchangeActiveSyncPolicy activeSyncPolicy = new ExchangeActiveSyncPolicy();
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        Command cmd = new Command("Get-MobileDeviceMailboxPolicy");
        cmd.Parameters.Add("Identity", (object) organizationId);
        System.Collections.ObjectModel.Collection<PSObject> collection = this.ExecuteShellCommand(runSpace, cmd);
        if (collection.Count > 0)
        {
          PSObject psObject = collection[0];
          // Each policy field is read from its cmdlet property. Booleans and integers come through
          // GetBoolProp and GetIntProp. Sizes, counts and time spans that may be unlimited are
          // turned into plain numbers by the matching ConvertUnlimitedTo helper.
          activeSyncPolicy.AllowNonProvisionableDevices = this.GetBoolProp(psObject, "AllowNonProvisionableDevices");
          activeSyncPolicy.AttachmentsEnabled = this.GetBoolProp(psObject, "AttachmentsEnabled");
          activeSyncPolicy.MaxAttachmentSizeKB = (int) this.ConvertUnlimitedToKB(this.GetPSObjectPropertySafe(psObject, "MaxAttachmentSize"));
          activeSyncPolicy.UNCAccessEnabled = this.GetBoolProp(psObject, "UNCAccessEnabled");
          activeSyncPolicy.WSSAccessEnabled = this.GetBoolProp(psObject, "WSSAccessEnabled");
          activeSyncPolicy.DevicePasswordEnabled = this.GetBoolProp(psObject, "PasswordEnabled");
          activeSyncPolicy.AlphanumericPasswordRequired = this.GetBoolProp(psObject, "AlphanumericPasswordRequired");
          activeSyncPolicy.PasswordRecoveryEnabled = this.GetBoolProp(psObject, "PasswordRecoveryEnabled");
          // DeviceEncryptionEnabled maps to the cmdlet's RequireStorageCardEncryption property,
          // which is the same pairing SetActiveSyncPolicy writes.
          activeSyncPolicy.DeviceEncryptionEnabled = this.GetBoolProp(psObject, "RequireStorageCardEncryption");
          activeSyncPolicy.AllowSimplePassword = this.GetBoolProp(psObject, "AllowSimplePassword");
          activeSyncPolicy.MaxPasswordFailedAttempts = this.ConvertUnlimitedToInt32(this.GetPSObjectPropertySafe(psObject, "MaxPasswordFailedAttempts"));
          activeSyncPolicy.MinPasswordLength = this.GetIntProp(psObject, "MinPasswordLength");
          activeSyncPolicy.InactivityLockMin = this.ConvertUnlimitedToMinutes(this.GetPSObjectPropertySafe(psObject, "MaxInactivityTimeLock"));
          activeSyncPolicy.PasswordExpirationDays = this.ConvertUnlimitedToDays(this.GetPSObjectPropertySafe(psObject, "PasswordExpiration"));
          activeSyncPolicy.PasswordHistory = this.GetIntProp(psObject, "PasswordHistory");
          activeSyncPolicy.RefreshInterval = this.ConvertUnlimitedToHours(this.GetPSObjectPropertySafe(psObject, "DevicePolicyRefreshInterval"));
        }
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      return activeSyncPolicy;
    }

    public void SetActiveSyncPolicy(
      string organizationId,
      bool allowNonProvisionableDevices,
      bool attachmentsEnabled,
      int maxAttachmentSizeKB,
      bool uncAccessEnabled,
      bool wssAccessEnabled,
      bool devicePasswordEnabled,
      bool alphanumericPasswordRequired,
      bool passwordRecoveryEnabled,
      bool deviceEncryptionEnabled,
      bool allowSimplePassword,
      int maxPasswordFailedAttempts,
      int minPasswordLength,
      int inactivityLockMin,
      int passwordExpirationDays,
      int passwordHistory,
      int refreshInterval)
    {
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        // Every policy parameter is sent on each call, so this replaces the whole policy that
        // GetActiveSyncPolicy reads. The numeric limits are turned back into cmdlet values by the
        // ConvertToUnlimited helpers that mirror the readers.
        Command cmd = new Command("Set-MobileDeviceMailboxPolicy");
        cmd.Parameters.Add("Identity", (object) organizationId);
        cmd.Parameters.Add("AllowNonProvisionableDevices", (object) allowNonProvisionableDevices);
        cmd.Parameters.Add("AttachmentsEnabled", (object) attachmentsEnabled);
        cmd.Parameters.Add("MaxAttachmentSize", (object) this.ConvertKBToUnlimited(maxAttachmentSizeKB));
        cmd.Parameters.Add("UNCAccessEnabled", (object) uncAccessEnabled);
        cmd.Parameters.Add("WSSAccessEnabled", (object) wssAccessEnabled);
        cmd.Parameters.Add("PasswordEnabled", (object) devicePasswordEnabled);
        cmd.Parameters.Add("AlphanumericPasswordRequired", (object) alphanumericPasswordRequired);
        cmd.Parameters.Add("PasswordRecoveryEnabled", (object) passwordRecoveryEnabled);
        cmd.Parameters.Add("RequireStorageCardEncryption", (object) deviceEncryptionEnabled);
        cmd.Parameters.Add("AllowSimplePassword", (object) allowSimplePassword);
        cmd.Parameters.Add("MaxPasswordFailedAttempts", (object) this.ConvertInt32ToUnlimited(maxPasswordFailedAttempts));
        // A minimum password length of zero or below is sent as null rather than as the number.
        cmd.Parameters.Add("MinPasswordLength", minPasswordLength > 0 ? (object) minPasswordLength : (object) null);
        cmd.Parameters.Add("MaxInactivityTimeLock", (object) this.ConvertMinutesToUnlimited(inactivityLockMin));
        cmd.Parameters.Add("PasswordExpiration", (object) this.ConvertDaysToUnlimited(passwordExpirationDays));
        // Password history is sent as the raw number, with no unlimited conversion.
        cmd.Parameters.Add("PasswordHistory", (object) passwordHistory);
        cmd.Parameters.Add("DevicePolicyRefreshInterval", (object) this.ConvertHoursToUnlimited(refreshInterval));
        this.ExecuteShellCommand(runSpace, cmd);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
    }

    public ExchangeMobileDevice[] GetMobileDevices(string accountName)
    {
      List<ExchangeMobileDevice> mobileDevices = new List<ExchangeMobileDevice>();
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        Command cmd = new Command("Get-MobileDeviceStatistics");
        cmd.Parameters.Add("Mailbox", (object) accountName);
        // One ExchangeMobileDevice is built for each statistics object returned for the mailbox.
        // No devices gives an empty array.
        foreach (PSObject psObject in this.ExecuteShellCommand(runSpace, cmd))
        {
          ExchangeMobileDevice exchangeMobileDevice = new ExchangeMobileDevice();
          exchangeMobileDevice.Id = this.GetPSObjectIdentity(psObject);
          exchangeMobileDevice.DeviceType = this.ObjToString(this.GetPSObjectProperty(psObject, "DeviceType"));
          exchangeMobileDevice.DeviceModel = this.ObjToString(this.GetPSObjectProperty(psObject, "DeviceModel"));
          // A missing sync time casts to a null DateTime? and becomes default(DateTime).
          exchangeMobileDevice.FirstSyncTime = ((DateTime?) this.GetPSObjectPropertySafe(psObject, "FirstSyncTime")).GetValueOrDefault();
          exchangeMobileDevice.LastSyncAttemptTime = ((DateTime?) this.GetPSObjectPropertySafe(psObject, "LastSyncAttemptTime")).GetValueOrDefault();
          string s = this.ObjToString(this.GetPSObjectProperty(psObject, "Status"));
          MobileDeviceStatus result;
          // Status is parsed by name, ignoring case. Text that does not match any member,
          // including an empty value, is reported as OK.
          exchangeMobileDevice.Status = Enum.TryParse<MobileDeviceStatus>(s, true, out result) ? result : MobileDeviceStatus.OK;
          mobileDevices.Add(exchangeMobileDevice);
        }
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      return mobileDevices.ToArray();
    }

    public ExchangeMobileDevice GetMobileDevice(string id)
    {
      ExchangeMobileDevice mobileDevice = new ExchangeMobileDevice();
      Runspace runSpace = (Runspace) null;
      try
      {
        runSpace = this.OpenRunspace();
        Command cmd = new Command("Get-MobileDeviceStatistics");
        cmd.Parameters.Add("Identity", (object) id);
        System.Collections.ObjectModel.Collection<PSObject> collection = this.ExecuteShellCommand(runSpace, cmd);
        if (collection.Count > 0)
        {
          PSObject psObject = collection[0];
          // The Id is the caller's identity rather than one read from the result. When nothing is
          // found, an empty device with no Id is returned.
          mobileDevice.Id = id;
          mobileDevice.DeviceType = this.ObjToString(this.GetPSObjectProperty(psObject, "DeviceType"));
          mobileDevice.DeviceModel = this.ObjToString(this.GetPSObjectProperty(psObject, "DeviceModel"));
          mobileDevice.FirstSyncTime = ((DateTime?) this.GetPSObjectPropertySafe(psObject, "FirstSyncTime")).GetValueOrDefault();
          mobileDevice.LastSyncAttemptTime = ((DateTime?) this.GetPSObjectPropertySafe(psObject, "LastSyncAttemptTime")).GetValueOrDefault();
          string s = this.ObjToString(this.GetPSObjectProperty(psObject, "Status"));
          MobileDeviceStatus result;
          mobileDevice.Status = Enum.TryParse<MobileDeviceStatus>(s, true, out result) ? result : MobileDeviceStatus.OK;
        }
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      return mobileDevice;
    }

    public int SetDisclaimer(
      string organizationDistinguishedName,
      string name,
      string text,
      string organizationId)
    {
      ExchangeLog.LogStart(nameof (SetDisclaimer));
      Runspace runSpace = (Runspace) null;
      int num;
      try
      {
        runSpace = this.OpenRunspace();
        // The organization's distinguished name is converted to its canonical name before the
        // disclaimer is provisioned. The number that ProvisionDisclaimer returns is passed back
        // unchanged.
        string adPath = this.ConvertADPathToCanonicalName(organizationDistinguishedName);
        num = this.ProvisionDisclaimer(runSpace, adPath, name, text, organizationId);
      }
      finally
      {
        this.CloseRunspace(runSpace);
      }
      ExchangeLog.LogEnd(nameof (SetDisclaimer));
      return num;
    }
}
