/*
 * Splits a user's shared folders into names without access and a name-to-flag map of those with
 * access.
 */
namespace TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

public class UserSharedFolders
{
    public string[]? FoldersWithoutAccess { get; set; }
    public Dictionary<string, bool>? FoldersWithAccess { get; set; }
}
