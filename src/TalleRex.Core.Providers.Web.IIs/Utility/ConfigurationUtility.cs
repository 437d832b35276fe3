namespace TalleRex.Core.Providers.Web.IIs.Utility;

/// <summary>
/// Contains utility methods for managing configuration data.
/// </summary>
internal static class ConfigurationUtility
{
    /// <summary>
    /// Determines if a configuration value should be persisted (written to the config file)
    /// based on whether the new value differs from the old value.
    /// </summary>
    /// <param name="oldValue">The original value of the setting.</param>
    /// <param name="newValue">The new value intended for the setting.</param>
    /// <returns>True if the value changed and should be persisted; otherwise, false.</returns>
    public static bool ShouldPersist(string oldValue, string newValue)
    {
        // If the old value has not been initialized, force a write if the new value is non-empty.
        if (string.IsNullOrEmpty(oldValue))
        {
            // A null or empty old value followed by a null or empty new value writes nothing, so
            // an unset setting is never written out as blank.
            return !string.IsNullOrEmpty(newValue);
        }

        // If new value is null, don't persist (no value should be written).
        if (newValue is null)
        {
            // Null here means the caller has no new value, which differs from an empty string, and
            // an empty string does clear the old value.
            return false;
        }

        // If new value is empty, always persist it (the old value is cleared).
        // Otherwise, persist only if new value is different from old value (case-sensitive compare).
        return newValue.Length == 0
            ? true
            : !oldValue.Equals(newValue, StringComparison.Ordinal);
    }

    /// <summary>
    /// Ensures that a virtual path is qualified (prefixed with '/').
    /// </summary>
    /// <param name="virtualPath">The virtual path to qualify.</param>
    /// <returns>The qualified virtual path.</returns>
    public static string GetQualifiedVirtualPath(string virtualPath)
    {
        // The check is ordinal on the first character only, so "a/b" becomes "/a/b" and "/a" comes
        // back unchanged. A null path throws.
        return virtualPath.StartsWith("/") ? virtualPath : ('/' + virtualPath);
    }

    /// <summary>
    /// Removes a leading '/' from a virtual path, unless the path is the root ("/").
    /// </summary>
    /// <param name="virtualPath">The virtual path to process.</param>
    /// <returns>The unqualified virtual path.</returns>
    public static string GetNonQualifiedVirtualPath(string virtualPath)
    {
        // Handle the root path case
        return virtualPath == "/"
            ? virtualPath
            : (virtualPath.StartsWith("/") ? virtualPath.Substring((1)) : virtualPath);
    }
}
