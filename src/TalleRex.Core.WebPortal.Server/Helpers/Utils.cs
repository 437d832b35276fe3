/*
 * General helpers: splitting delimited text into distinct trimmed items, reading DataRow fields
 * that may be DBNull as typed values, and summing TimeSpans.
 */
using System.Data;

namespace TalleRex.Core.WebPortal.Server.Helpers;

public static class Utils
{
	public static IEnumerable<string> ParseDelimitedString(string str, params char[] delimiter)
	{
		var items = str.Split(delimiter);

		// " a, b ,,a " split on ',' gives ["a","b"]. Blank items are dropped and duplicates are
		// removed case-sensitively.
		var result = items.Select(x => x.Trim()).Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();

		return result;
	}

	public static T? GetNullableValue<T>(this DataRow row, string field) where T : struct
	{
		ArgumentNullException.ThrowIfNull(row);

		var o = row[field];
		// This is a direct unboxing cast, so the stored type must match T exactly; an int column
		// read as long throws.
		if (o != DBNull.Value) return (T)o;
		return null;
	}

	public static T GetValue<T>(this DataRow row, string field)
	{
		ArgumentNullException.ThrowIfNull(row);

		var o = row[field];
		if (o != DBNull.Value) return (T)o;
		return default;
	}
        
	/// <summary>
	/// An empty source yields TimeSpan.Zero.
	/// </summary>
	public static TimeSpan Sum<TSource>(this IEnumerable<TSource> source, Func<TSource, TimeSpan> selector) =>
		source.Select(selector).Aggregate(TimeSpan.Zero, (t1, t2) => t1 + t2);
}
