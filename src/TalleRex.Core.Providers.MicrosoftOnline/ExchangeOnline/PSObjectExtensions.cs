using System;
using System.Linq.Expressions;
using System.Management.Automation;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

/// <summary>
/// Typed reads of the properties of the objects that Exchange Online cmdlets return. A missing or
/// null property gives the type's default (null for the nullable reads); values are converted by
/// PowerShell's own rules, so "True", "5" or an enum name read as bool, int or enum.
/// </summary>
public static class PSObjectExtensions
{
    /// <summary>
    /// The base value of the property, or null when the object has no such property.
    /// </summary>
    public static object GetProperty(this PSObject obj, string name)
    {
        var value = obj?.Properties[name]?.Value;
        return value is PSObject pso ? pso.BaseObject : value;
    }

    /// <summary>
    /// The property as T; a PSObject is returned as it is when T is PSObject.
    /// </summary>
    public static T GetProperty<T>(this PSObject obj, string name)
    {
        var value = obj?.Properties[name]?.Value;
        if (value is T typed)
            return typed;
        return GetPropertyValue<T>(obj, name);
    }

    public static object GetPropertyValue(this PSObject obj, string name) => obj.GetProperty(name);

    public static T GetPropertyValue<T>(this PSObject obj, string name)
    {
        var value = obj.GetProperty(name);
        return value == null ? default : (T)RunspaceExtensions.ConvertValue(value, typeof(T));
    }

    /// <summary>
    /// Reads the property that the model's property of the same name maps to, e.g. x => x.Notes.
    /// </summary>
    public static TValue GetPropertyValue<TModel, TValue>(this PSObject obj, Expression<Func<TModel, TValue>> property)
    {
        return obj.GetPropertyValue<TValue>(PropertyName.Of(property));
    }

    public static string GetString(this PSObject obj, string name) => obj.GetProperty(name)?.ToString();

    public static bool GetBool(this PSObject obj, string name) => obj.GetPropertyValue<bool>(name);

    public static int GetInt(this PSObject obj, string name) => obj.GetPropertyValue<int>(name);

    public static int? GetNullableInt(this PSObject obj, string name) => obj.GetPropertyValue<int?>(name);

    public static Guid GetGuid(this PSObject obj, string name) => obj.GetPropertyValue<Guid>(name);

    public static DateTime? GetNullableDateTime(this PSObject obj, string name) => obj.GetPropertyValue<DateTime?>(name);

    /// <summary>
    /// The enum member named by the property (case ignored); null when it is missing or names no member.
    /// </summary>
    public static T? GetNullableEnum<T>(this PSObject obj, string name) where T : struct, Enum
    {
        var value = obj.GetProperty(name);
        if (value is T t)
            return t;
        return Enum.TryParse<T>(value?.ToString(), true, out var parsed) ? parsed : null;
    }

    /// <summary>
    /// The enum member named by the property, or <paramref name="defaultValue"/> when it is missing or names no member.
    /// </summary>
    public static T GetEnum<T>(this PSObject obj, string name, T defaultValue) where T : struct, Enum
    {
        return obj.GetNullableEnum<T>(name) ?? defaultValue;
    }

    /// <summary>
    /// The object as text: the value of the property that <paramref name="display"/> names.
    /// </summary>
    public static string ToObjectString(this PSObject obj, MDisplayObject display)
    {
        return display switch
        {
            MDisplayObject.DISPLAYNAME => obj.GetString("DisplayName"),
            _ => obj?.ToString()
        };
    }

    public static T ConvertTo<T>(this PSObject obj) => RunspaceExtensions.ConvertTo<T>(obj, null);

    /// <summary>
    /// Sets each writable property of <paramref name="target"/> that the object has a non-null value
    /// for; the others keep their values.
    /// </summary>
    public static T FillProperties<T>(this PSObject obj, T target)
    {
        foreach (var property in typeof(T).GetProperties())
        {
            if (!property.CanWrite)
                continue;
            var value = obj.GetProperty(property.Name);
            if (value != null)
                property.SetValue(target, RunspaceExtensions.ConvertValue(value, property.PropertyType));
        }
        return target;
    }
}
