/*
 * Works as a custom formatter for string.Format. TimeSpan arguments are written in invariant
 * days.hours:minutes:seconds form, and any other value goes through its own IFormattable.ToString
 * with the current culture. GetFormat hands back this instance only when ICustomFormatter is asked
 * for, which is what makes string.Format route values to Format.
 */
using System.Globalization;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

public class DurationFormatter : IFormatProvider, ICustomFormatter
{
    public string Format(string? format, object? arg, IFormatProvider? formatProvider)
    {
        if (arg == null)
            return string.Empty;

        // The format string is ignored for TimeSpan; 1 day 2 h 3 min 4 s becomes "01.02:03:04".
        if (arg is TimeSpan span)
            return string.Format(CultureInfo.InvariantCulture, "{0:dd\\.hh\\:mm\\:ss}", span);

        try
        {
            return HandleOtherFormats(format, arg);
        }
        catch (FormatException e)
        {
            // The rethrow keeps the original error as inner exception and adds the rejected format
            // text.
            throw new FormatException($"The format of '{format}' is invalid.", e);
        }
    }

    public object? GetFormat(Type? formatType) => formatType == typeof(ICustomFormatter) ? this : null;

    private static string HandleOtherFormats(string? format, object arg)
    {
        return arg is IFormattable formattable
            ? formattable.ToString(format, CultureInfo.CurrentCulture)
            : arg.ToString()!;
    }
}
