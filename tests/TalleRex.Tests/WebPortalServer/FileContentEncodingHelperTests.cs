using System.Text;
using TalleRex.Core.WebPortal.Server.Helpers;

namespace TalleRex.Tests.WebPortalServer;

/// <summary>
/// File contents: the encoding of untracked content is guessed from its byte-order mark or its
/// bytes, and decoding drops a matching mark.
/// </summary>
public class FileContentEncodingHelperTests
{
	[Fact]
	public void Encoding_is_told_by_its_mark_then_by_valid_utf8_and_a_matching_mark_is_not_decoded()
	{
		// Marks: UTF-32 LE is told apart from UTF-16 LE, whose mark starts it.
		Assert.Equal("utf-32", FileContentEncodingHelper.DetectEncoding([0xFF, 0xFE, 0x00, 0x00, 0x41, 0x00, 0x00, 0x00]));
		Assert.Equal("utf-16", FileContentEncodingHelper.DetectEncoding([0xFF, 0xFE, 0x41, 0x00]));
		Assert.Equal("utf-16BE", FileContentEncodingHelper.DetectEncoding([0xFE, 0xFF, 0x00, 0x41]));
		Assert.Equal("utf-8", FileContentEncodingHelper.DetectEncoding([0xEF, 0xBB, 0xBF, 0x41]));

		// No mark: valid UTF-8 (or nothing) is UTF-8, anything else Latin-1.
		Assert.Equal("utf-8", FileContentEncodingHelper.DetectEncoding(Encoding.UTF8.GetBytes("Grüße")));
		Assert.Equal("utf-8", FileContentEncodingHelper.DetectEncoding([]));
		Assert.Equal("iso-8859-1", FileContentEncodingHelper.DetectEncoding(Encoding.Latin1.GetBytes("Grüße")));

		// Decoding: the mark of the named encoding is skipped, text without one is kept whole.
		Assert.Equal("Grüße", FileContentEncodingHelper.Decode([0xEF, 0xBB, 0xBF, .. Encoding.UTF8.GetBytes("Grüße")], "utf-8"));
		Assert.Equal("Grüße", FileContentEncodingHelper.Decode(FileContentEncodingHelper.Encode("Grüße", "iso-8859-1"), "iso-8859-1"));
	}
}
