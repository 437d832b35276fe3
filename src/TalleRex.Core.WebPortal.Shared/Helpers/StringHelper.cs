/*
 * These extension helpers compare strings without case while treating null as empty, and trim and
 * join URL path pieces. They also format and parse values in the current culture. Finally, they
 * convert between int arrays and comma-separated id strings.
 */
using System.Globalization;
using System.Web;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class StringHelper
{
    public static bool EqualsIgnoreCase(this string str1, string str2)
    {
        // Null on either side counts as "", so null equals "". The comparison is ordinal and
        // ignores case.
        return (str1 ?? "").Equals(str2 ?? "", StringComparison.OrdinalIgnoreCase);
    }

    public static string TrimUrlEnd(this string str)
    {
        // Whitespace is trimmed first, then every trailing slash or backslash, so " a/b// "
        // becomes "a/b".
        return str.Trim().TrimEnd('/', '\\');
    }

    public static string TrimUrlStart(this string str)
    {
        return str.Trim().TrimStart('/', '\\');
    }

    public static string TrimUrl(this string str)
    {
        return str.TrimUrlStart().TrimUrlEnd();
    }

    public static string GetLastPathSegment(this string str)
    {
        var trimmed = str.TrimUrlEnd();
        // Trailing separators are cut before searching, so "a/b/" gives "b". A string with no
        // separator is returned whole.
        var lastSeparatorIndex = trimmed.LastIndexOfAny(['/', '\\']);

        return lastSeparatorIndex >= 0
            ? trimmed[(lastSeparatorIndex + 1)..]
            : trimmed;
    }

    public static string CombineUrl(params string[] parts)
    {
        var url = string.Empty;

        foreach (var part in parts)
            if (!string.IsNullOrEmpty(part) && part.TrimUrl() is { Length: > 0 } trimmed)
                url += "/" + trimmed;
        return url.TrimStart('/');
    }

    public static string ToStringCc(this bool value)
    {
        return value.ToString(CultureInfo.CurrentCulture);
    }

    public static string ToStringCc(this double value)
    {
        return value.ToString(CultureInfo.CurrentCulture);
    }

    public static string ToStringCc(this int value)
    {
        return value.ToString(CultureInfo.CurrentCulture);
    }

    public static bool ToBooleanCc(this string value)
    {
        return Convert.ToBoolean(value, CultureInfo.CurrentCulture);
    }

    public static int? ToInt(this string value)
    {
        // Text that is not a whole number returns null instead of throwing.
        if (!int.TryParse(value, out var num))
            return null;
        return num;
    }

    public static string ToStringFromIds(this int[] value)
    {
        return string.Join(",", value ?? Array.Empty<int>());
    }

    public static string[] ToIdsFromString(this string value)
    {
        // Blank entries are dropped and each entry is trimmed, so " 1, ,2 " gives ["1","2"]. The
        // ids stay strings, and a null input returns null.
        return value?.Split(",", StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
    }
}
