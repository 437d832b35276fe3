using System.Buffers.Binary;
using System.IO.Compression;
using System.Text;
using TalleRex.Providers.Base.Virtualization;

namespace TalleRex.Core.Providers.Virtualization.HyperV.Helpers;

/// <summary>
/// The screen thumbnails Hyper-V hands out (16-bit RGB 5-6-5 pixels, row by row) as PNG images
/// for the portal, which shows them as image/png.
/// </summary>
public static class ThumbnailImage
{
    /// <summary>Width and height of a thumbnail size (Large: 320 x 240).</summary>
    public static (int Width, int Height) GetSize(ThumbnailSize size) => size switch
    {
        ThumbnailSize.Large => (320, 240),
        _ => throw new ArgumentOutOfRangeException(nameof(size), size, null)
    };

    /// <summary>Encodes RGB 5-6-5 pixels (two little-endian bytes each) as an 8-bit RGB PNG.</summary>
    public static byte[] Rgb565ToPng(byte[] data, int width, int height)
    {
        if (data.Length < width * height * 2)
            throw new ArgumentException("The image holds fewer pixels than its size", nameof(data));

        // Each row starts with filter type 0 (none), then R, G, B per pixel.
        var raw = new byte[height * (1 + width * 3)];
        var o = 0;
        for (var y = 0; y < height; y++)
        {
            raw[o++] = 0;
            for (var x = 0; x < width; x++)
            {
                var i = (y * width + x) * 2;
                var pixel = data[i] | (data[i + 1] << 8);
                raw[o++] = (byte)(((pixel >> 11) & 0x1F) * 255 / 31);
                raw[o++] = (byte)(((pixel >> 5) & 0x3F) * 255 / 63);
                raw[o++] = (byte)((pixel & 0x1F) * 255 / 31);
            }
        }

        using var png = new MemoryStream();
        png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });

        var header = new byte[13];
        BinaryPrimitives.WriteInt32BigEndian(header, width);
        BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
        header[8] = 8;  // bits per channel
        header[9] = 2;  // colour type: RGB
        WriteChunk(png, "IHDR", header);

        using (var compressed = new MemoryStream())
        {
            using (var zlib = new ZLibStream(compressed, CompressionLevel.Optimal, leaveOpen: true))
                zlib.Write(raw);
            WriteChunk(png, "IDAT", compressed.ToArray());
        }
        WriteChunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    private static void WriteChunk(Stream stream, string type, byte[] data)
    {
        var buffer = new byte[4];
        BinaryPrimitives.WriteInt32BigEndian(buffer, data.Length);
        stream.Write(buffer);

        var typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        stream.Write(typeAndData);
        BinaryPrimitives.WriteUInt32BigEndian(buffer, Crc32(typeAndData));
        stream.Write(buffer);
    }

    /// <summary>The CRC-32 (polynomial 0xEDB88320) that closes each PNG chunk.</summary>
    private static uint Crc32(byte[] bytes)
    {
        var crc = 0xFFFFFFFFu;
        foreach (var b in bytes)
        {
            crc ^= b;
            for (var k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
        }
        return ~crc;
    }
}
