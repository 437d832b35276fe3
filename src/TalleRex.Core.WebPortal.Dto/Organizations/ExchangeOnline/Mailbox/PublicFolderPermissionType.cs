/*
 * Folder permission roles numbered 0 to 10; None is 0 and the default, and Owner through
 * LimitedDetails run from 1 to 10.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

public enum PublicFolderPermissionType
{
    None = 0,
    Owner = 1,
    PublishingEditor = 2,
    Editor = 3,
    PublishingAuthor = 4,
    Author = 5,
    NonEditingAuthor = 6,
    Reviewer = 7,
    Contributor = 8,
    AvailabilityOnly = 9,
    LimitedDetails = 10
}
