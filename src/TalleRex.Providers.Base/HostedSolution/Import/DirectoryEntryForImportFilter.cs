namespace TalleRex.Providers.Base.HostedSolution.Import;

/// <summary>
/// Which directory entries an import lists.
/// </summary>
public enum DirectoryEntryForImportFilter
{
    All = 0,
    UserAndMailboxes = 1,
    Mailboxes = 2,
    Groups = 3,
    DistributionLists = 4,
    Contacts = 5
}
