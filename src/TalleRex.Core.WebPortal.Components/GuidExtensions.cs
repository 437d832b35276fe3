namespace TalleRex.Core.WebPortal.Components;

public static class GuidExtensions
{
    /// <summary>
    /// The GUID as 32 hex digits without dashes: fixed width, so strings order as the GUIDs do
    /// (usable as a sortable store key).
    /// </summary>
    public static string ToComparableString(this Guid guid) => guid.ToString("N");
}
