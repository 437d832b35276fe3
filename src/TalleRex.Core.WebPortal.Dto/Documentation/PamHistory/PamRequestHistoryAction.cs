/*
 * Holds one history action, RemovePermissionsByUser, with the value 1; 0 has no name.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;

public enum PamRequestHistoryAction
{
	RemovePermissionsByUser = 1
}
