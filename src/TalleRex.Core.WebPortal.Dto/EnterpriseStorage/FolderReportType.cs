/*
 * Report kinds where None is -1, so the default value 0 matches no member.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public enum FolderReportType
{
	None = -1,
	Folders = 1,
	FolderFileCheck = 2
}
