namespace TalleRex.Core.WebPortal.Validators.Web;

/// <summary>
/// Windows naming rules for files and folders created through the portal.
/// </summary>
public static class WindowsNameValidator
{
    private static readonly string[] ReservedNames =
    [
        "CON", "PRN", "AUX", "NUL",
        "COM1", "COM2", "COM3", "COM4", "COM5", "COM6", "COM7", "COM8", "COM9",
        "LPT1", "LPT2", "LPT3", "LPT4", "LPT5", "LPT6", "LPT7", "LPT8", "LPT9"
    ];

    private static readonly char[] InvalidCharacters = ['<', '>', ':', '"', '/', '\\', '|', '?', '*'];

    /// <summary>
    /// True for a device name, with or without an extension ("CON", "nul.txt").
    /// </summary>
    public static bool IsReserved(string? name)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            return false;
        }

        var dot = name.IndexOf('.');
        var baseName = (dot < 0 ? name : name[..dot]).TrimEnd();
        return ReservedNames.Contains(baseName, StringComparer.OrdinalIgnoreCase);
    }

    /// <summary>
    /// True when the name holds a character Windows refuses in names, control characters included.
    /// </summary>
    public static bool HasInvalidCharacters(string? name)
    {
        return !string.IsNullOrEmpty(name) && name.Any(c => c < 32 || InvalidCharacters.Contains(c));
    }
}
