/*
 * Folder types a retention tag applies to, with fixed numbers 0 to 19. All is 11, between Tasks
 * and ManagedCustomFolder, and is not a bit mask, so it cannot be combined with other members.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
public enum ExchangeRetentionPolicyTagType
{
    Calendar = 0,
    Contacts = 1,
    DeletedItems = 2,
    Drafts = 3,
    Inbox = 4,
    JunkEmail = 5,
    Journal = 6,
    Notes = 7,
    Outbox = 8,
    SentItems = 9,
    Tasks = 10,
    All = 11,
    ManagedCustomFolder = 12,
    RssSubscriptions = 13,
    SyncIssues = 14,
    ConversationHistory = 15,
    Personal = 16,
    RecoverableItems = 17,
    NonIpmRoot = 18,
    LegacyArchiveJournals = 19
}
