/*
 * One account row for display, with identity, mailbox plan, archiving and status fields.
 * AccountType holds the raw type, and ExchangeAccountTypeExtensions derive the mailbox checks and
 * the display type from it together with IsO365Account.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class ExchangeAccountUi
{
    public int AccountId { get; set; }
    public int OrgItemId { get; set; }
    public string? AccountName { get; set; }
    public ExchangeAccountType AccountType { get; set; }
    public string? DisplayName { get; set; }
    public string? UserPrincipalName { get; set; }
    public string? AlternateEmailAddress { get; set; }
    public string? PrimaryEmailAddress { get; set; }
    public ExchangeAccountStatusUi AccountStatus { get; set; }
    public bool IsO365Account { get; set; }
    public bool O365WrongAccount { get; set; }
    public bool IsVip { get; set; }
    public int LevelId { get; set; }
    public string? Notes { get; set; }
    public string? AzureObjectId { get; set; }
    /// <summary>
    /// Plan ids are plain ints, 0 when unset, and nothing checks that the plan exists.
    /// </summary>
    public int MailboxPlanId { get; set; }
    public int ArchivingMailboxPlanId { get; set; }
    public string? PublicFolderPermission { get; set; }
    public bool EnableArchiving { get; set; }
    /// <summary>
    /// Password age and expiry arrive as preformatted strings, not as dates.
    /// </summary>
    public string? PasswordAge { get; set; }
    public string? PasswordExpirationDate { get; set; }
    public string? SamAccountName { get; set; }
}
