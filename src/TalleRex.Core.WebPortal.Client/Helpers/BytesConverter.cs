using System;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Helpers;

public static class BytesConverter
{
    /// <summary>
    /// Binary units: 1 KB = 1024 bytes.
    /// </summary>
    private const int OneKb = 1024;

    /// <summary>
    /// Convert Bytes(int64) to String value
    /// </summary>
    /// <param name="size">Bytes</param>
    /// <returns>String value</returns>
    public static string BytesSizeToString(this long size)
    {
        // Zero returns an empty string, which avoids Log(0).
        if (size == 0)
        {
            return string.Empty;
        }
        var sizeString = new[] { "Bytes", "KB", "MB", "GB", "TB", "PB", "EB", "ZB", "YB" };

        // The index is floor(log base 1024 of size); for example 1536 gives i = 1 and "1.5 KB". A
        // negative size gives NaN, which makes the index invalid.
        var i = (int)Math.Floor((Math.Log(size)) / Math.Log(OneKb));
        return Math.Round(size / Math.Pow(OneKb, i), 2).ToString(CultureInfo.CurrentCulture) + " " + sizeString[i];
    }

    /// <summary>
    /// Convert Mb value to bytes
    /// </summary>
    /// <param name="size">Size in Megabytes</param>
    /// <returns></returns>
    public static long ConvertMbToBytes(decimal size)
    {
        // Zero and negative input give 0; the fractional byte is truncated, for example 0.5 MB
        // gives 524288.
        return size <= 0 ? 0 : (long)(size * OneKb * OneKb);
    }

    /// <summary>
    /// Convert Kb value to bytes
    /// </summary>
    /// <param name="size">Size in Kilobytes</param>
    /// <returns></returns>
    public static long ConvertKbToBytes(decimal size)
    {
        return size <= 0 ? 0 : (long)(size * OneKb);
    }

    /// <summary>
    /// Convert Bytes(long) to Gb value
    /// </summary>
    /// <returns>Gb value</returns>
    public static decimal ConvertBytesToGb(this long size)
    {
        // Rounded to two decimals; for example 1610612736 bytes gives 1.5.
        return size > 0 ? Math.Round(Convert.ToDecimal(size) / 1024 / 1024 / 1024, 2) : 0;
    }

    /// <summary>
    /// Конвертирование размера в Gb в Bytes
    /// </summary>
    /// <param name="size">Размер в Gb</param>
    /// <returns>Размер в Bytes</returns>
    public static long ConvertGbToBytes(this decimal size)
    {
        // The fractional byte is truncated toward zero.
        return (long)(size * OneKb * OneKb * OneKb);
    }
}
