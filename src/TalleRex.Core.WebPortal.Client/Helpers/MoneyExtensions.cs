/*
 * Formats decimal and double amounts as currency with two decimals and a dollar symbol, keeping
 * the current culture's separators and patterns; a null nullable value yields an empty string.
 */
using System.Collections.Concurrent;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class MoneyExtensions
{
    /// <summary>
    /// One adjusted format per culture name, so the symbol override is built once per culture.
    /// </summary>
    private static readonly ConcurrentDictionary<string, NumberFormatInfo> UsdFormats = new();

    public static string ToUsdString(this decimal value)
        => value.ToString("C2", GetUsdFormat());

    public static string ToUsdString(this decimal? value)
        => value.HasValue ? ToUsdString(value.Value) : string.Empty;

    public static string ToUsdString(this double value)
        => value.ToString("C2", GetUsdFormat());

    public static string ToUsdString(this double? value)
        => value.HasValue ? ToUsdString(value.Value) : string.Empty;

    private static NumberFormatInfo GetUsdFormat()
    {
        var culture = CultureInfo.CurrentCulture;

        return UsdFormats.GetOrAdd(culture.Name, _ =>
        {
            // Clone gives a writable copy, so the current culture's own NumberFormat is never
            // modified.
            var format = (NumberFormatInfo)culture.NumberFormat.Clone();
            format.CurrencySymbol = "$";
            return format;
        });
    }
}
