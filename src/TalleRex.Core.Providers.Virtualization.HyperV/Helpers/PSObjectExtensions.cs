using System.Globalization;
using System.Management.Automation;

namespace TalleRex.Core.Providers.Virtualization.HyperV.Helpers;

/// <summary>
/// Reads the properties of objects that PowerShell commands return.
/// </summary>
public static class PSObjectExtensions
{
    /// <summary>The property's value, or null when the object has no such property.</summary>
    public static object? GetProperty(this PSObject obj, string name) =>
        obj.Properties[name]?.Value is { } value ? (value is PSObject ps ? ps.BaseObject : value) : null;

    /// <summary>The property converted to T, or default when it is missing.</summary>
    public static T? GetProperty<T>(this PSObject obj, string name) =>
        obj.GetProperty(name) is { } value ? LanguagePrimitives.ConvertTo<T>(value) : default;

    public static string? GetString(this PSObject obj, string name) =>
        Convert.ToString(obj.GetProperty(name), CultureInfo.InvariantCulture);

    /// <summary>The property as a whole number; 0 when it is missing.</summary>
    public static long GetInt(this PSObject obj, string name) => obj.GetProperty<long>(name);

    /// <summary>The property as a boolean; false when it is missing.</summary>
    public static bool GetBool(this PSObject obj, string name) => obj.GetProperty<bool>(name);

    /// <summary>The object itself as a boolean (e.g. Test-Path's answer); null when it is not one.</summary>
    public static bool? GetBool(this PSObject obj) => obj.BaseObject as bool?;
}
