using System;
using System.Management.Automation;

namespace TalleRex.Providers.HostedSolution;

/// <summary>
/// Typed reads of the properties of objects that the Exchange management shell returns.
/// </summary>
public static class PSObjectExtensions
{
    private static object Value(PSObject obj, string name)
    {
        var value = obj?.Members[name]?.Value;
        return value is PSObject pso ? pso.BaseObject : value;
    }

    /// <summary>
    /// The Identity property as a string; null for a null object.
    /// </summary>
    public static string Identity(this PSObject obj) => obj == null ? null : Value(obj, "Identity")?.ToString();

    /// <summary>
    /// The property as a string; null when it is missing or null.
    /// </summary>
    public static string GetString(this PSObject obj, string name) => Value(obj, name)?.ToString();

    /// <summary>
    /// False when the property is missing or not a boolean ("True"/"False" strings are parsed).
    /// </summary>
    public static bool GetBool(this PSObject obj, string name)
    {
        var value = Value(obj, name);
        return value is bool b ? b : bool.TryParse(value?.ToString(), out var parsed) && parsed;
    }

    public static Guid GetGuid(this PSObject obj, string name)
    {
        var value = Value(obj, name);
        return value is Guid g ? g : Guid.TryParse(value?.ToString(), out var parsed) ? parsed : Guid.Empty;
    }

    /// <summary>
    /// Enum values arrive as their names (flags as "A, B"); anything else gives <paramref name="defaultValue"/>.
    /// </summary>
    public static T GetEnum<T>(this PSObject obj, string name, T defaultValue) where T : struct, Enum
    {
        var value = Value(obj, name);
        if (value is T t)
            return t;
        return Enum.TryParse<T>(value?.ToString(), true, out var parsed) ? parsed : defaultValue;
    }
}
