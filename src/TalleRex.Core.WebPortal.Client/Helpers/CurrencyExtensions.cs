/*
 * Turns an ISO currency code into a display symbol followed by a non-breaking space, so the symbol
 * cannot wrap away from the amount printed after it.
 */
using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class CurrencyExtensions
{
    private const string Separator = "\u00A0";

    /// <summary>
    /// Lookup ignores case, so "usd" and "USD" both give "$".
    /// </summary>
    private static readonly Dictionary<string, string> Symbols = new(StringComparer.OrdinalIgnoreCase)
    {
        ["USD"] = "$",
        ["EUR"] = "€",
        ["GBP"] = "£",
        ["JPY"] = "¥",
        ["CNY"] = "¥",
        ["INR"] = "₹",
        ["KRW"] = "₩",
        ["BRL"] = "R$",
        ["AUD"] = "A$",
        ["CAD"] = "CA$",
        ["NZD"] = "NZ$",
        ["HKD"] = "HK$",
        ["SGD"] = "S$",
        ["MXN"] = "MX$",
        ["TWD"] = "NT$",
        ["ILS"] = "₪",
        ["TRY"] = "₺",
        ["PLN"] = "zł",
        ["RUB"] = "₽",
        ["ZAR"] = "R"
    };

    public static string ToCurrencySymbol(this string? isoCode)
    {
        // A null, empty or blank code falls back to the dollar sign.
        if (string.IsNullOrWhiteSpace(isoCode)) return "$" + Separator;
        var code = isoCode.Trim();
        // Codes without a known symbol are shown as the trimmed code in upper case, e.g. " chf "
        // becomes "CHF" plus the separator.
        var symbol = Symbols.TryGetValue(code, out var found) ? found : code.ToUpperInvariant();
        return symbol + Separator;
    }
}
