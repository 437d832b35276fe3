/*
 * Runs an action on an object and returns that same object, for inline chaining.
 */
namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class ObjectHelper
{
    public static T Set<T>(this T obj, Action<T> act)
    {
        act(obj);

        return obj;
    }
}
