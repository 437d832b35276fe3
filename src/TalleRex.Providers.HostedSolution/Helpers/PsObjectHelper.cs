using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;
using System.Text.RegularExpressions;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Providers.HostedSolution.Helpers;

/// <summary>
/// Reads the values that the Exchange management shell returns over a remote session, where
/// Unlimited&lt;T&gt;, ByteQuantifiedSize, EnhancedTimeSpan and multi-valued properties arrive as
/// strings ("Unlimited", "2 GB (2,147,483,648 bytes)", "14.00:00:00") or lists of them, and writes
/// the values the cmdlets accept. -1 stands for "Unlimited" both ways.
/// </summary>
public static class PsObjectHelper
{
    public const string Unlimited = "Unlimited";

    private static readonly Regex BytesPattern = new(@"\(([\d,.\s]+) bytes\)", RegexOptions.Compiled);

    private static object Unwrap(object value) => value is PSObject pso ? pso.BaseObject : value;

    private static bool IsUnlimited(object value, out string text)
    {
        text = Unwrap(value)?.ToString()?.Trim();
        return string.IsNullOrEmpty(text) || string.Equals(text, Unlimited, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// "2 GB (2,147,483,648 bytes)" gives 2147483648, a plain number is taken as bytes,
    /// "Unlimited" or nothing gives -1.
    /// </summary>
    public static long ConvertUnlimitedToBytes(object value)
    {
        if (IsUnlimited(value, out var text))
            return -1;

        var match = BytesPattern.Match(text);
        var digits = match.Success ? match.Groups[1].Value : text;
        digits = new string(digits.Where(char.IsDigit).ToArray());
        return long.Parse(digits, CultureInfo.InvariantCulture);
    }

    public static long ConvertUnlimitedToKB(object value)
    {
        long bytes = ConvertUnlimitedToBytes(value);
        return bytes == -1 ? -1 : bytes / 1024;
    }

    public static long ConvertUnlimitedToMB(object value)
    {
        long bytes = ConvertUnlimitedToBytes(value);
        return bytes == -1 ? -1 : bytes / (1024 * 1024);
    }

    public static int ConvertUnlimitedToInt32(object value)
    {
        return IsUnlimited(value, out var text) ? -1 : int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    private static TimeSpan? ParseUnlimitedTimeSpan(object value)
    {
        if (Unwrap(value) is TimeSpan span)
            return span;
        return IsUnlimited(value, out var text) ? null : TimeSpan.Parse(text, CultureInfo.InvariantCulture);
    }

    public static int ConvertUnlimitedToHours(object value)
    {
        var span = ParseUnlimitedTimeSpan(value);
        return span == null ? -1 : (int)span.Value.TotalHours;
    }

    public static int ConvertUnlimitedToMinutes(object value)
    {
        var span = ParseUnlimitedTimeSpan(value);
        return span == null ? -1 : (int)span.Value.TotalMinutes;
    }

    public static int ConvertUnlimitedTimeSpanToDays(object value)
    {
        var span = ParseUnlimitedTimeSpan(value);
        return span == null ? -1 : (int)span.Value.TotalDays;
    }

    /// <summary>
    /// An EnhancedTimeSpan is never unlimited: a missing value counts as 0 days.
    /// </summary>
    public static int ConvertEnhancedTimeSpanToDays(object value)
    {
        var inner = Unwrap(value);
        if (inner is TimeSpan span)
            return (int)span.TotalDays;
        var text = inner?.ToString();
        return string.IsNullOrWhiteSpace(text) ? 0 : (int)TimeSpan.Parse(text, CultureInfo.InvariantCulture).TotalDays;
    }

    public static string ConvertKBToUnlimitedString(long kb) =>
        kb == -1 ? Unlimited : kb.ToString(CultureInfo.InvariantCulture) + "KB";

    public static string ConvertMBToUnlimitedString(long mb) =>
        mb == -1 ? Unlimited : mb.ToString(CultureInfo.InvariantCulture) + "MB";

    public static string ConvertInt32ToUnlimitedString(int value) =>
        value == -1 ? Unlimited : value.ToString(CultureInfo.InvariantCulture);

    public static string ConvertHoursToUnlimitedTimeSpanString(int hours) =>
        hours == -1 ? Unlimited : TimeSpan.FromHours(hours).ToString("c", CultureInfo.InvariantCulture);

    public static string ConvertMinutesToUnlimitedTimeSpanString(int minutes) =>
        minutes == -1 ? Unlimited : TimeSpan.FromMinutes(minutes).ToString("c", CultureInfo.InvariantCulture);

    public static string ConvertDaysToUnlimitedTimeSpanString(int days) =>
        days == -1 ? Unlimited : TimeSpan.FromDays(days).ToString("c", CultureInfo.InvariantCulture);

    public static string ConvertDaysToEnhancedTimeSpanString(int days) =>
        TimeSpan.FromDays(days).ToString("c", CultureInfo.InvariantCulture);

    /// <summary>
    /// The items of a multi-valued property (a list, or a PSObject around one) as strings; a single
    /// value gives one item, null gives none.
    /// </summary>
    public static List<string> GetMultiValuedStrings(object value)
    {
        var inner = Unwrap(value);
        if (inner == null)
            return new List<string>();
        if (inner is string s)
            return new List<string> { s };
        if (inner is IEnumerable items)
            return items.Cast<object>().Select(i => Unwrap(i)?.ToString()).Where(i => !string.IsNullOrEmpty(i)).ToList();
        return new List<string> { inner.ToString() };
    }

    /// <summary>
    /// ADObjectId values (ManagedBy, ResourceDelegates...) as their string form.
    /// </summary>
    public static List<string> ParseADObjectIds(this object value) => GetMultiValuedStrings(value);

    public static string ParseCountryInfo(object value)
    {
        var text = Unwrap(value)?.ToString();
        return string.IsNullOrEmpty(text) ? null : text;
    }

    public static byte[] ConvertBinaryFileDataToBytes(object data)
    {
        var inner = Unwrap(data);
        if (inner is byte[] bytes)
            return bytes;
        if (inner is IEnumerable items and not string)
            return items.Cast<object>().Select(i => Convert.ToByte(Unwrap(i), CultureInfo.InvariantCulture)).ToArray();
        return null;
    }

    /// <summary>
    /// The SMTP addresses of an EmailAddresses property: "SMTP:" (upper case) marks the primary one,
    /// other address types (X500:, SIP:...) are skipped.
    /// </summary>
    public static List<ExchangeEmailAddress> ParseEmailAddresses(object value)
    {
        var result = new List<ExchangeEmailAddress>();
        foreach (var address in GetMultiValuedStrings(value))
        {
            if (!address.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase))
                continue;
            result.Add(new ExchangeEmailAddress
            {
                Email = address.Substring(5),
                Primary = address.StartsWith("SMTP:", StringComparison.Ordinal)
            });
        }
        return result;
    }

    /// <summary>
    /// The @{Add=...; Remove=...} value for a Set-* -EmailAddresses call that turns the current SMTP
    /// addresses into <paramref name="emails"/> with <paramref name="primaryEmail"/> as primary;
    /// non-SMTP addresses are left alone. Empty when nothing changes.
    /// </summary>
    public static Hashtable BuildEmailAddressHashtable(object currentAddresses, string[] emails, string primaryEmail)
    {
        var current = GetMultiValuedStrings(currentAddresses)
            .Where(a => a.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase))
            .ToList();

        var wanted = (emails ?? Array.Empty<string>())
            .Where(e => !string.IsNullOrWhiteSpace(e))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .Select(e => (string.Equals(e, primaryEmail, StringComparison.OrdinalIgnoreCase) ? "SMTP:" : "smtp:") + e)
            .ToList();
        if (!string.IsNullOrEmpty(primaryEmail) && !wanted.Contains("SMTP:" + primaryEmail, StringComparer.OrdinalIgnoreCase))
            wanted.Add("SMTP:" + primaryEmail);

        // The prefix case carries the primary flag, so the comparison is ordinal on it.
        var add = wanted.Where(w => !current.Any(c => SameAddress(c, w))).ToArray();
        var remove = current.Where(c => !wanted.Any(w => SameAddress(c, w))).ToArray();

        var table = new Hashtable();
        if (add.Length > 0)
            table["Add"] = add;
        if (remove.Length > 0)
            table["Remove"] = remove;
        return table;
    }

    private static bool SameAddress(string a, string b) =>
        string.Equals(a.Substring(0, 5), b.Substring(0, 5), StringComparison.Ordinal)
        && string.Equals(a.Substring(5), b.Substring(5), StringComparison.OrdinalIgnoreCase);
}
