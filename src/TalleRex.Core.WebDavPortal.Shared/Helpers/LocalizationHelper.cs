using System.Linq.Expressions;

namespace TalleRex.Core.WebDavPortal.Shared.Helpers;

/// <summary>
/// The WebDavPortal's name for the WebPortal's LocalizationHelper: each text comes from the
/// resources of the type given (or of T), falling back to the default or the key itself.
/// </summary>
public static class LocalizationHelper
{
    public static string Localize(this Type type, string key, string? @default = null) =>
        WebPortal.Shared.Helpers.LocalizationHelper.Localize(type, key, @default);

    public static string Localize<T>(string key, string? @default = null) =>
        WebPortal.Shared.Helpers.LocalizationHelper.Localize<T>(key, @default);

    public static string Localize<T>(this T obj, string key, string? @default = null) =>
        WebPortal.Shared.Helpers.LocalizationHelper.Localize(obj, key, @default);

    public static string LocalizeFormat<T>(this T obj, string key, params object[] args) =>
        WebPortal.Shared.Helpers.LocalizationHelper.LocalizeFormat(obj, key, args);

    public static string Localize<T, T1>(this T obj, Expression<Func<T, T1>> prop, string? @default = null) =>
        WebPortal.Shared.Helpers.LocalizationHelper.Localize(obj, prop, @default);

    public static string Localize<T>(this T obj, string? @default = null) where T : Enum =>
        WebPortal.Shared.Helpers.LocalizationHelper.Localize(obj, @default);
}
