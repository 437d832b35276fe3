using TalleRex.Core.WebPortal.Client.Helpers;

namespace TalleRex.Tests.WebPortalClient;

/// <summary>BytesConverter (053): sizes shown in the largest binary unit that keeps them at one or more (rounded to two
/// places, nothing for zero), and sizes typed in MB or GB sent as bytes (nothing below zero).</summary>
public class BytesConverterTests
{
	[Fact]
	public void ASize_IsShownInItsLargestWholeUnit()
	{
		Assert.Equal("", 0L.BytesSizeToString());
		Assert.Equal("1023 Bytes", 1023L.BytesSizeToString());
		Assert.Equal($"{1.5} KB", 1536L.BytesSizeToString());
		Assert.Equal($"{1.33} MB", 1_398_101L.BytesSizeToString());
		Assert.Equal("5 GB", (5L << 30).BytesSizeToString());
	}

	[Fact]
	public void TypedSizes_AreSentAsBytes()
	{
		Assert.Equal(524_288, BytesConverter.ConvertMbToBytes(0.5m));
		Assert.Equal(0, BytesConverter.ConvertMbToBytes(-3));
		Assert.Equal(2048, BytesConverter.ConvertKbToBytes(2));
		Assert.Equal(1_610_612_736, 1.5m.ConvertGbToBytes());
		Assert.Equal(1.5m, 1_610_612_736L.ConvertBytesToGb());
	}
}
