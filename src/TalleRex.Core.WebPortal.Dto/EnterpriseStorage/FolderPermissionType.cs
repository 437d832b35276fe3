/*
 * Folder permission values start at 11; the two unnumbered members follow on as 13 and 14.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public enum FolderPermissionType
{
	ReadOnly = 11,
	ReadWrite = 12,
	ApplyToLabelAndItemPermissions,
	ReplaceAccountsPermissions,
}
