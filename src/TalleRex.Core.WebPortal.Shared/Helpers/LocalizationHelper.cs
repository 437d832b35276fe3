/*
 * Looks up localized strings in resources whose base name is a type's full name, keeping one
 * ResourceManager per type in a static cache that drops it after 60 seconds unused. The OrNull
 * variants return null for an empty key or a missing resource. The Localize variants fall back to
 * a default, then to the key, member name or enum name. LocalizeFormat fills arguments into the
 * found text, or into the key itself. Expression overloads use the member name as key. Instance
 * overloads resolve resources by the static type T, not by the runtime type.
 */
using System.Linq.Expressions;
using System.Resources;

using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class LocalizationHelper
{
    private static MemoryCache Cache { get; } = new(new MemoryCacheOptions());

    public static string? LocalizeOrNull(this Type type, string key)
    {
        if (string.IsNullOrEmpty(key))
            return null;

        var resourceManager = Cache.GetOrCreate(type, entry =>
        {
            entry.SetSlidingExpiration(TimeSpan.FromSeconds(60));

            // A generic type uses its definition's name cut at the backtick, so Ns.Foo`1 reads
            // resources named Ns.Foo.
            var baseName = type.IsGenericType
                ? type.GetGenericTypeDefinition().FullName?.Split('`').FirstOrDefault()
                : type.FullName;

            return new ResourceManager(baseName!, type.Assembly);
        });

        return resourceManager?.GetString(key);
    }

    public static string? LocalizeOrNull<T>(string key) => LocalizeOrNull(typeof(T), key);

    public static string? LocalizeOrNull<T>(this T obj, string key) => LocalizeOrNull(typeof(T), key);

    public static string? LocalizeOrNull<T, T1>(this T obj, Expression<Func<T, T1>> prop)
    {
        // A lambda whose body is not a member access throws InvalidCastException at this cast.
        var key = ((MemberExpression)prop.Body)?.Member?.Name;

        return string.IsNullOrEmpty(key) ? null : obj.LocalizeOrNull(key);
    }

    public static string? LocalizeOrNull<T>(this T obj) where T : Enum
    {
        // Enum ToString yields the member name, a comma-joined list for combined flags, or the
        // number for an undefined value.
        var key = obj?.ToString();

        return string.IsNullOrEmpty(key) ? null : LocalizeOrNull(typeof(T), key);
    }

    public static string Localize(this Type type, string key, string? @default = null) =>
        type.LocalizeOrNull(key) ?? @default ?? key;

    public static string Localize<T>(string key, string? @default = null) =>
        LocalizeOrNull<T>(key) ?? @default ?? key;

    public static string Localize<T>(this T obj, string key, string? @default = null) =>
        obj.LocalizeOrNull(key) ?? @default ?? key;

    /// <summary>
    /// string.Format throws when the text refers to a placeholder index beyond the supplied args.
    /// </summary>
    public static string LocalizeFormat<T>(this T obj, string key, params object[] args) =>
        string.Format(obj.LocalizeOrNull(key) ?? key, args);

    public static string LocalizeFormat<T, T1>(this T obj, Expression<Func<T, T1>> prop, params string[] args)
    {
        ArgumentNullException.ThrowIfNull(prop);

        return obj.LocalizeFormat(((MemberExpression)prop.Body)?.Member?.Name ?? "", args);
    }

    public static string Localize<T, T1>(this T obj, Expression<Func<T, T1>> prop, string? @default = null)
    {
        ArgumentNullException.ThrowIfNull(prop);

        return obj.LocalizeOrNull(prop) ?? @default ?? ((MemberExpression)prop.Body)?.Member?.Name ?? "";
    }

    public static string Localize<T>(this T obj, string? @default = null) where T : Enum =>
        obj.LocalizeOrNull<T>() ?? @default ?? obj.ToString() ?? "";
}
