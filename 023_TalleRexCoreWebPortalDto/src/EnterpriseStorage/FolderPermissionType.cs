namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

/// <summary>
/// The values are 11 and 12, so zero matches no permission.
/// </summary>
public enum FolderPermissionType
{
	ReadOnly = 11,
	ReadWrite = 12,
	// The names the cloud folder mappers use.
	Read = ReadOnly,
	Change = ReadWrite,
	// The cloud folder section of a new mailbox (061) names the read-write access Editor.
	Editor = ReadWrite,
	ApplyToLabelAndItemPermissions,
	ReplaceAccountsPermissions,
}
