using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api;

/// <summary>
/// The names SharePoint gives the permission levels of RoleDefinition.
/// </summary>
public static class PermissionsHelper
{
    private static readonly Dictionary<RoleDefinition, string> Names = new()
    {
        [RoleDefinition.FullControl] = "Full Control",
        [RoleDefinition.Design] = "Design",
        [RoleDefinition.Edit] = "Edit",
        [RoleDefinition.Contribute] = "Contribute",
        [RoleDefinition.Read] = "Read",
        [RoleDefinition.ViewOnly] = "View Only"
    };

    /// <summary>
    /// Undefined names no permission level, so it cannot be granted or removed.
    /// </summary>
    public static string GetName(RoleDefinition roleDefinition)
    {
        return Names.TryGetValue(roleDefinition, out var name)
            ? name
            : throw new ArgumentOutOfRangeException(nameof(roleDefinition), roleDefinition,
                "No SharePoint permission level has this name.");
    }

    /// <summary>
    /// The permission level SharePoint names so (case-insensitive); Undefined for other levels (e.g. "Limited Access" or
    /// a custom level).
    /// </summary>
    public static RoleDefinition GetRoleDefinition(string name)
    {
        foreach (var pair in Names)
            if (string.Equals(pair.Value, name, StringComparison.OrdinalIgnoreCase))
                return pair.Key;
        return RoleDefinition.Undefined;
    }
}
