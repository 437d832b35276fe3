/*
 * Import filters for directory entries; All is 0, and Service, which has no explicit number,
 * follows Contacts as 6.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
public enum DirectoryEntryForImportFilter
{
	All       = 0,
	UserAndMailboxes = 1,
	Mailboxes = 2,
	Groups    = 3,
	DistributionLists   = 4,
	Contacts    = 5,
	Service
}
