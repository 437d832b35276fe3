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
}
