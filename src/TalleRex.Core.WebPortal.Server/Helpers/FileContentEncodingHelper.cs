using System.Text;

namespace TalleRex.Core.WebPortal.Server.Helpers;

/// <summary>
/// Decodes and encodes file contents using a named Internet character-encoding
/// standard, and sniffs which standard a piece of content was likely saved
/// with when no preference was ever recorded.
/// </summary>
public static class FileContentEncodingHelper
{
	/// <summary>
	/// Decodes raw file bytes using the named encoding standard. A leading
	/// byte-order mark matching the encoding's preamble is skipped and not
	/// returned as a character (otherwise it surfaces as a stray U+FEFF in the
	/// result).
	/// </summary>
	public static string Decode(byte[] content, string encodingName)
	{
		// An unknown encoding name throws here.
		var encoding = Encoding.GetEncoding(encodingName);
		var preamble = encoding.GetPreamble();
		// The preamble is skipped only on an exact match; otherwise the whole buffer is decoded as
		// is.
		if (preamble.Length > 0 && content.Length >= preamble.Length && content.AsSpan(0, preamble.Length).SequenceEqual(preamble))
		{
			return encoding.GetString(content, preamble.Length, content.Length - preamble.Length);
		}

		return encoding.GetString(content);
	}

	/// <summary>Encodes text using the named encoding standard.</summary>
	public static byte[] Encode(string content, string encodingName)
	{
		return Encoding.GetEncoding(encodingName).GetBytes(content);
	}

	/// <summary>
	/// Best-guess standard for content saved before encoding tracking existed
	/// (#3473): a byte-order mark identifies its own standard outright; with no
	/// mark, content that decodes cleanly as UTF-8 is called UTF-8, otherwise
	/// ISO-8859-1 is the safer guess since it accepts every possible byte.
	/// </summary>
	public static string DetectEncoding(byte[] content)
	{
		// Null or empty content defaults to UTF-8.
		if (content == null || content.Length == 0)
		{
			return "utf-8";
		}

		// The UTF-32 little-endian mark is tested before UTF-16's, because FF FE is its prefix and
		// would otherwise be taken as UTF-16.
		if (StartsWith(content, [0xFF, 0xFE, 0x00, 0x00]))
		{
			return "utf-32";
		}

		if (StartsWith(content, [0xEF, 0xBB, 0xBF]))
		{
			return "utf-8";
		}

		if (StartsWith(content, [0xFE, 0xFF]))
		{
			return "utf-16BE";
		}

		if (StartsWith(content, [0xFF, 0xFE]))
		{
			return "utf-16";
		}

		// ISO-8859-1 maps every byte to a character, so the fallback never fails to decode.
		return IsValidUtf8(content) ? "utf-8" : "iso-8859-1";
	}

	private static bool StartsWith(byte[] content, params byte[] prefix)
	{
		if (content.Length < prefix.Length)
		{
			return false;
		}

		for (var i = 0; i < prefix.Length; i++)
		{
			if (content[i] != prefix[i])
			{
				return false;
			}
		}

		return true;
	}

	private static bool IsValidUtf8(byte[] content)
	{
		try
		{
			// With throwOnInvalidBytes, a malformed sequence throws instead of being replaced by
			// U+FFFD, which is what makes this a validity test.
			var strict = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false, throwOnInvalidBytes: true);
			strict.GetCharCount(content);
			return true;
		}
		catch (DecoderFallbackException)
		{
			return false;
		}
	}
}
