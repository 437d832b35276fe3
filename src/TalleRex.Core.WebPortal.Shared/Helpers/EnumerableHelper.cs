/*
 * Lets callers enumerate a possibly null sequence by substituting an empty one.
 */
namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class EnumerableHelper
{
    public static IEnumerable<T> ValOrEmpty<T>(this IEnumerable<T>? val) => val ?? [];
}
