namespace TalleRex.Core.WebDavPortal.Server.Extensions;

public static class StringExtensions
{
	/// <summary>
	/// Shortens a secret or identifier for a log line: the first <paramref name="length"/> characters followed by
	/// "...", or the text unchanged when it is no longer than that.
	/// </summary>
	public static string AutoEllipses(this string value, int length)
	{
		if (value == null || value.Length <= length)
		{
			return value;
		}

		return value.Substring(0, length) + "...";
	}

	/// <summary>
	/// Reads a configuration value such as "JWT:Lifetime" as a whole number (Convert.ToInt32: an empty or
	/// non-numeric text throws).
	/// </summary>
	public static int ToInt32(this string value)
	{
		return Convert.ToInt32(value);
	}
}
