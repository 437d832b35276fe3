using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A mailbox row of the mailbox list (Get-Mailbox with the selected properties, or a Graph user); LimitSizeInBytes is parsed from ProhibitSendReceiveQuota.
/// </summary>
public class ExchangeOnlineMailboxTableItem
{
    public Guid Guid { get; set; }
    public string ExternalDirectoryObjectId { get; set; }
    public string UserPrincipalName { get; set; }
    public string Name { get; set; }
    public string DisplayName { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public string PrimarySmtpAddress { get; set; }
    public string RecipientTypeDetails { get; set; }
    public DateTime WhenCreated { get; set; }
    public bool LitigationHoldEnabled { get; set; }
    public string MaxSendSize { get; set; }
    public string MaxReceiveSize { get; set; }
    public string ProhibitSendReceiveQuota { get; set; }
    public long LimitSizeInBytes { get; set; }
    public string ArchiveDatabase { get; set; }
    public string RetentionPolicy { get; set; }
    public string AdminDisplayLabel { get; set; }
    public bool CreateRetentionArchive { get; set; }
    public bool IsInactiveMailbox { get; set; }
    public bool IsLicensed { get; set; }
    public bool IsModerated { get; set; }
    public bool IsShared { get; set; }
    public int MailboxType { get; set; }
    public string PoliciesText { get; set; }
    public bool SelectedByDefaultInGrid { get; set; }
    public string SharingPolicy { get; set; }
    public string StatusesText { get; set; }

    // Members the portal's mapper (WebMapper.g: ToEOMailboxRow, ToExchangeOnlineMailboxTableItemUi) reads.
    public string Identity { get; set; }
    public TalleRex.Providers.Base.HostedSolution.ExchangeAccountType AccountType { get; set; }
    public int AccountId { get; set; }
    public int? OrganizationLocationId { get; set; }
    public bool ArchiveEnabled { get; set; }
    public bool ForwardingEnabled { get; set; }
    public bool EmailSecurityEnabled { get; set; }
    public bool DailyJournalEmailEnabled { get; set; }
    public TalleRex.Providers.Base.HostedSolution.ExchangeAccountStatus AccountStatus { get; set; }
    public bool IsO365Account { get; set; }
    public bool IsO365PasswordSynced { get; set; }
    public bool O365WrongAccount { get; set; }
    public int LevelId { get; set; }
    public ExchangeOnlineRecipientTypeDetails TypeDetails { get; set; }
}
