namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;

/// <summary>
/// Reads the parts of an Azure resource id
/// ("/subscriptions/{s}/resourceGroups/{rg}/providers/{ns}/{type}/{name}"): the value that follows a
/// segment name, compared without regard to case.
/// </summary>
public static class AzureResourceIdExtensions
{
    /// <summary>The resource group named in the id; null when the id has none.</summary>
    public static string? ResourceGroupInId(this string? resourceId) => resourceId.GetValueFromId("resourceGroups");

    /// <summary>
    /// The segment after the first segment equal to <paramref name="key"/>, e.g. "workspaces" gives the
    /// workspace name; null when the id is empty, lacks the key or ends with it.
    /// </summary>
    public static string? GetValueFromId(this string? resourceId, string key)
    {
        if (string.IsNullOrEmpty(resourceId))
            return null;

        var segments = resourceId.Split('/', StringSplitOptions.RemoveEmptyEntries);
        var index = Array.FindIndex(segments, s => s.Equals(key, StringComparison.OrdinalIgnoreCase));
        return index >= 0 && index + 1 < segments.Length ? segments[index + 1] : null;
    }
}
