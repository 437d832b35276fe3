using System.Globalization;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

/// <summary>
/// The text-to-date reader of StringHelper's current-culture ("Cc") conversions: policy settings store dates as
/// current-culture text (e.g. ToString("g")) and the mappers read them back with ToDateTime.
/// </summary>
public static class DateStringHelper
{
    /// <summary>
    /// Current-culture parse; null gives DateTime.MinValue, text that is no date throws FormatException.
    /// </summary>
    public static DateTime ToDateTime(this string value)
    {
        return Convert.ToDateTime(value, CultureInfo.CurrentCulture);
    }
}
