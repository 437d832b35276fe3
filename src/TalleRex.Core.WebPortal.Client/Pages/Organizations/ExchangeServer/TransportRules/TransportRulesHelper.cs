/*
 * Extension helpers for transport rule pages: these convert between lists and arrays, and between
 * bytes and kilobytes at 1024 bytes per kilobyte.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public static class TransportRulesHelper
{
    private const int BytesMultiplier = 1024;

    #region Array

    /// <summary>
    /// An empty list becomes null, not an empty array. A null list throws, because Any needs a
    /// source.
    /// </summary>
    public static T[] ConvertToArray<T>(this IList<T> list)
    {
        return list.Any() ? list.ToArray() : null;
    }

    public static List<T> ConvertToList<T>(this T[] array)
    {
        // A null array becomes a new empty list, so callers always get a list they can add to.
        return array?.ToList() ?? [];
    }

    #endregion

    #region Bytes

    /// <summary>
    /// This uses integer division, which truncates: 1500 becomes 1, and 1023 becomes 0. A null
    /// input stays null.
    /// </summary>
    public static long? ToKb(this long? bytes)
    {
        return bytes / BytesMultiplier;
    }

    /// <summary>
    /// For example, 2 becomes 2048. Because of the truncation in ToKb, converting to kilobytes and
    /// back can lose up to 1023 bytes.
    /// </summary>
    public static long? ToBytes(this long? kBytes)
    {
        return kBytes * BytesMultiplier;
    }

    #endregion
}
