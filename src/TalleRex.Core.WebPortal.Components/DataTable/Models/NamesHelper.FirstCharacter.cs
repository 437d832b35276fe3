using System;

namespace TalleRex.Core.WebPortal.Components.DataTable.Models;

/// <summary>
/// Contains methods for doing some string convertions
/// </summary>
public static class NamesHelper
{
    /// <summary>
    /// Return a new copy of the string with lowercasing the first character
    /// </summary>
    /// <param name="name"></param>
    public static string FirstCharacterToLower(this string name)
    {
        // Both null and empty input give null, not an empty string.
        if (String.IsNullOrEmpty(name)) return null;
        // Single character handled on its own to avoid a slice on a one-length string.
        if (name.Length == 1) return Char.ToLower(name[0]).ToString();
        // Uses the current culture for lowercasing, for example "ModelProperty" becomes
        // "modelProperty".
        return Char.ToLower(name[0]) + name[1..];
    }
}
