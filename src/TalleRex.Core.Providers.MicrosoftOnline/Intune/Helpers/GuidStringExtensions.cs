namespace TalleRex.Core.Providers.MicrosoftOnline.Intune.Helpers;

public static class GuidStringExtensions
{
    /// <summary>
    /// Reads an object id that Graph sends as text (e.g. an assignment's group id); text that is
    /// not a GUID throws FormatException.
    /// </summary>
    public static Guid ToGuid(this string value)
    {
        return Guid.Parse(value);
    }
}
