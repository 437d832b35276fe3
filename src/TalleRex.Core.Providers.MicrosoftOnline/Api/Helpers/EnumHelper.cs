/*
 * Returns an enum value's name in lowercase, using invariant casing.
 */
namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;

public static class EnumHelper
{
    public static string ToLowerString(this Enum value)
    {
        return value.ToString().ToLowerInvariant();
    }
}
