using System.Collections.Concurrent;
using System.Globalization;
using System.Text;

namespace TalleRex.Core.WebPortal.Components.FormControls.DateInput;

/// <summary>
/// Pure pattern and parse-format math for <see cref="DateInputControl"/>, kept free of Blazor so it is unit-testable.
/// </summary>
internal static class DateInputFormat
{
	// Time parsing formats combined with every date format for date-time parsing.
	private static readonly string[] TimeParseFormats = ["HH:mm", "H:mm", "HH:mm:ss", "H:mm:ss", "h:mm tt", "hh:mm tt", "h:mm:ss tt"];

	// Unambiguous ISO dates parsed alongside the active culture's formats (a YMD pattern otherwise can't match "2024-06-15").
	private static readonly string[] IsoDateFormats = ["yyyy-MM-dd", "yyyy/MM/dd"];

	// One cloned, AM/PM-patched DateTimeFormatInfo per culture.
	private static readonly ConcurrentDictionary<string, DateTimeFormatInfo> FormatInfoCache = new();

	/// <summary>The active culture's <see cref="DateTimeFormatInfo"/>, cached per culture with a non-empty AM/PM designator.</summary>
	internal static DateTimeFormatInfo GetFormatInfo(CultureInfo culture) =>
		FormatInfoCache.GetOrAdd(culture.Name, _ =>
		{
			// The clone keeps the culture's shared read-only format info from being changed by the
			// designator patch.
			var formatInfo = (DateTimeFormatInfo)culture.DateTimeFormat.Clone();
			// Cultures with an empty designator could not match the "tt" time formats, so AM and
			// PM serve as the fallback.
			if (string.IsNullOrEmpty(formatInfo.AMDesignator)) formatInfo.AMDesignator = "AM";
			if (string.IsNullOrEmpty(formatInfo.PMDesignator)) formatInfo.PMDesignator = "PM";

			return formatInfo;
		});

	/// <summary>
	/// Normalizes every date-field run of a culture's date pattern to exactly two digits and the full four-digit year, so
	/// month, day, and year stay fixed-width in the input. Any year run (<c>yy</c>/<c>y</c> included) maps
	/// to <c>yyyy</c> so a parsed date can never land centuries off. Literals (separators, quoted runs, escapes) pass through.
	/// </summary>
	internal static string NormalizeDatePattern(string pattern)
	{
		var builder = new StringBuilder(pattern.Length + 4);
		var i = 0;
		while (i < pattern.Length)
		{
			var c = pattern[i];

			// .NET format patterns have no escape char inside a quoted literal, so "'" needs no backslash-parity check.
			if (c == '\'' || c == '"')
			{
				// An unterminated quote takes the rest of the pattern as literal text.
				var end = pattern.IndexOf(c, i + 1);
				end = end < 0 ? pattern.Length - 1 : end;
				builder.Append(pattern, i, end - i + 1);
				i = end + 1;
			}
			else if (c == '\\')
			{
				builder.Append(c);
				if (i + 1 < pattern.Length) builder.Append(pattern[i + 1]);
				// A trailing backslash advances past the end, which ends the loop.
				i += 2;
			}
			else
			{
				var run = 1;
				while (i + run < pattern.Length && pattern[i + run] == c) run++;

				switch (c)
				{
					// Only one- and two-letter runs are padded; MMM and dddd name forms pass
					// through unchanged.
					case 'M' when run <= 2:
						builder.Append("MM");
						break;
					case 'd' when run <= 2:
						builder.Append("dd");
						break;
					// Every year run, including yyyyy, becomes exactly four letters.
					case 'y':
						builder.Append("yyyy");
						break;
					default:
						builder.Append(c, run);
						break;
				}

				i += run;
			}
		}

		return builder.ToString();
	}

	/// <summary>The date placeholder hint (e.g. <c>mm/dd/yyyy</c> for en-US) — the culture pattern, four-digit year, lowercased, with its parts split by the culture's own date separator.</summary>
	internal static string GetDatePlaceholder(CultureInfo culture) =>
		NormalizeDatePattern(culture.DateTimeFormat.ShortDatePattern).ToLowerInvariant()
			.Replace("/", culture.DateTimeFormat.DateSeparator);

	/// <summary>The format strings a whole date string is parsed against, in preference order: the 4-digit-year <c>ShortDatePattern</c> first, then the raw pattern, then unambiguous ISO dates.</summary>
	internal static string[] GetDateParseFormats(CultureInfo culture) =>
		Enumerable.Distinct<string>([NormalizeDatePattern(culture.DateTimeFormat.ShortDatePattern), culture.DateTimeFormat.ShortDatePattern, .. IsoDateFormats]).ToArray();

	/// <summary>The format strings tried when parsing a full date-time string: every date format combined with each time format, then ISO date-times.</summary>
	internal static string[] GetDateTimeParseFormats(CultureInfo culture) =>
		GetDateParseFormats(culture)
			.SelectMany(d => TimeParseFormats.Select(t => $"{d} {t}"))
			.Concat(["yyyy-MM-ddTHH:mm", "yyyy-MM-ddTHH:mm:ss"])
			.Distinct()
			.ToArray();
}
