/*
 * Parses Graph REST text values into dates and enums, and builds a UTC start-date string for date
 * filters. Parsing is lenient: empty or bad input yields null or a caller-supplied default rather
 * than an exception, and date failures are logged. The model-based enum parse keeps the original
 * text next to the parsed value, so unrecognized values are not lost.
 */
using System.Globalization;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Base.Log;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;

public static class GraphRestApiParsingHelper
{
    public const string StandardDateFormat = "yyyy-MM-ddTHH:mm:ssZ";
    public const string StandardDateFormatWithMiliseconds = "yyyy-MM-ddTHH:mm:ss.fffffffZ";

    /// <summary>
    /// DateTime.Parse with the current culture is tried first. The exact format with the invariant
    /// culture is tried only if that throws, so format matters only for the fallback. Either result
    /// is converted to local time.
    /// </summary>
    public static DateTime? ParseDateTimeToLocal(string value, string format = StandardDateFormat)
    {
        if (string.IsNullOrWhiteSpace(value)) return null;

        try
        {
            return DateTime.Parse(value).ToLocalTime();
        }
        catch
        {
            try
            {
                return DateTime.ParseExact(value, format, CultureInfo.InvariantCulture).ToLocalTime();
            }
            catch (Exception ex)
            {
                Log.WriteError($"GraphRestApiParsingHelper. Error on ParseDateTimeToLocal", ex);
                return null;
            }
        }
    }

    public static T ParseEnum<T>(string value, T defaultValue)
        where T : struct
    {
        if (string.IsNullOrWhiteSpace(value)) return defaultValue;

        // TryParse ignores case and also accepts numeric text, so "5" parses even when no member
        // has the value 5.
        var wasParsed = Enum.TryParse(value, true, out T parsedValue);
        return wasParsed ? parsedValue : defaultValue;
    }

    public static List<EnumParsedValueModel<T>?> ParseEnumToModel<T>(string[] values)
        where T : struct
    {
        // A null or empty array gives an empty list. Otherwise each input yields exactly one entry
        // in the same order, so indexes line up with the input.
        if (values == null || values.Length == 0) return new List<EnumParsedValueModel<T>?>();

        var parsedValues = new List<EnumParsedValueModel<T>?>();
        foreach (var value in values)
        {
            parsedValues.Add(ParseEnumToModel<T>(value));
        }

        return parsedValues;
    }

    public static EnumParsedValueModel<T> ParseEnumToModel<T>(string value)
        where T : struct
    {
        // EnumValue is null for blank or unrecognized text, while Value always carries the input
        // unchanged.
        if (string.IsNullOrWhiteSpace(value)) return new EnumParsedValueModel<T> { EnumValue = null, Value = value };

        var wasParsed = Enum.TryParse(value, true, out T parsedValue);
        return wasParsed ? new EnumParsedValueModel<T> { EnumValue = parsedValue, Value = value } : new EnumParsedValueModel<T> { EnumValue = null, Value = value };
    }

    /// <summary>
    /// A positive count goes back that many days, so 7 gives now minus 7 days. Zero or negative
    /// counts fall back to one day, so 0 or -3 give now minus 1 day.
    /// </summary>
    public static string BuildDateTimeFilterParameter(int startWithinLastXDays, string dateFormat = StandardDateFormat)
    {
        var startWithinLastXDaysFilter = DateTime.UtcNow;
        if (startWithinLastXDays > 0)
        {
            startWithinLastXDaysFilter = startWithinLastXDaysFilter.AddDays(startWithinLastXDays * -1);
        }
        else
        {
            startWithinLastXDaysFilter = startWithinLastXDaysFilter.AddDays(-1);
        }

        // Uses the invariant culture, and the Z in the format is a literal, which is right only
        // because the time is UTC.
        return startWithinLastXDaysFilter.ToString(dateFormat, CultureInfo.InvariantCulture);
    }


}
