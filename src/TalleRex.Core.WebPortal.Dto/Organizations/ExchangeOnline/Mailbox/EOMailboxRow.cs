namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// A row of the online mailboxes table.
/// </summary>
public class EOMailboxRow
{
    public int AccountId { get; set; }
    public int OrganizationLocationId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public string PrimaryEmailAddress { get; set; }
    public bool ArchiveEnabled { get; set; }
    public bool ForwardingEnabled { get; set; }
    public bool EmailSecurityEnabled { get; set; }
    public bool LitigationHoldEnabled { get; set; }
    public bool DailyJournalEmailEnabled { get; set; }
    public Organization.ExchangeAccountStatusUi AccountStatus { get; set; }
    public bool IsO365Account { get; set; }
    public bool IsO365PasswordSynced { get; set; }
    public bool O365WrongAccount { get; set; }
    public int LevelId { get; set; }
    public ExchangeOnlineRecipientTypeDetails TypeDetails { get; set; }
}
