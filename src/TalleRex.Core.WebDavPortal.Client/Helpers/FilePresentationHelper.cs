namespace TalleRex.Core.WebDavPortal.Client.Helpers;

/// <summary>
/// Static helper for presenting files to the user: maps a filename to a Font Awesome icon class and formats file sizes.
/// </summary>
public static class FilePresentationHelper
{
    /// <summary>
    /// File extension (without dot, case-insensitive) to Font Awesome icon name (without the "fal " prefix).
    /// </summary>
    private static readonly Dictionary<string, string> ExtensionToIcon = new(StringComparer.OrdinalIgnoreCase)
    {
        // Documents
        ["txt"] = "fa-file-alt",
        ["doc"] = "fa-file-word",
        ["docx"] = "fa-file-word",
        ["odt"] = "fa-file-word",
        ["pdf"] = "fa-file-pdf",

        // Images
        ["jpg"] = "fa-file-image",
        ["jpeg"] = "fa-file-image",
        ["png"] = "fa-file-image",
        ["gif"] = "fa-file-image",
        ["bmp"] = "fa-file-image",
        ["svg"] = "fa-file-image",

        // Archives
        ["zip"] = "fa-file-archive",
        ["rar"] = "fa-file-archive",
        ["7z"] = "fa-file-archive",
        ["tar"] = "fa-file-archive",
        ["gz"] = "fa-file-archive",

        // Audio
        ["mp3"] = "fa-file-audio",
        ["wav"] = "fa-file-audio",
        ["ogg"] = "fa-file-audio",

        // Video
        ["mp4"] = "fa-file-video",
        ["avi"] = "fa-file-video",
        ["mov"] = "fa-file-video",
        ["mkv"] = "fa-file-video",

        // Code
        ["cs"] = "fa-file-code",
        ["js"] = "fa-file-code",
        ["html"] = "fa-file-code",
        ["css"] = "fa-file-code",
        ["xml"] = "fa-file-code",
        ["ps1"] = "fa-file-code",
        ["json"] = "fa-file-code",

        // Spreadsheets
        ["xls"] = "fa-file-excel",
        ["xlsx"] = "fa-file-excel",
        ["ods"] = "fa-file-excel",
        ["csv"] = "fa-file-csv",

        // Presentations
        ["mpp"] = "fa-file-powerpoint",
        ["ppt"] = "fa-file-powerpoint",
        ["pptx"] = "fa-file-powerpoint",
        ["odp"] = "fa-file-powerpoint"
    };

    /// <summary>
    /// Returns the Font Awesome full class name for the icon matching the file extension.
    /// </summary>
    /// <param name="fileName">The file name, with or without path.</param>
    /// <returns>A full Font Awesome class name (e.g. "fal fa-file-pdf"); the generic file icon when the extension is unknown or missing.</returns>
    public static string GetFileIconFalClass(string fileName)
    {
        // Null and empty names both get the generic icon.
        if (string.IsNullOrEmpty(fileName))
        {
            return "fal fa-file";
        }

        // Last segment after the last dot; no dot means no extension.
        var lastDot = fileName.LastIndexOf('.');
        if (lastDot < 0)
        {
            return "fal fa-file";
        }

        // A trailing dot yields an empty extension, which misses the map and falls back to the
        // generic icon; "archive.tar.gz" maps by "gz" only.
        var extension = fileName[(lastDot + 1)..];

        return ExtensionToIcon.TryGetValue(extension, out var icon) ? $"fal {icon}" : "fal fa-file";
    }

    /// <summary>
    /// Formats a file size in bytes to a human friendly string, choosing the largest applicable unit.
    /// </summary>
    /// <param name="bytes">The size in bytes.</param>
    /// <returns>A formatted size such as "5.2 MB" (units: B, KB, MB, GB).</returns>
    public static string FormatFileSize(long bytes)
    {
        // Units applied in order until the value drops below 1024; GB is the hard ceiling.
        string[] sizes = ["B", "KB", "MB", "GB"];

        // Index into sizes; it stops at GB, so 2 TB shows as "2048 GB".
        var srcValue = 0;
        double value = bytes;

        // Divides by 1024 per step, e.g. 5452595 bytes gives 5.2 and "5.2 MB".
        for (; value >= 1024 && srcValue < sizes.Length - 1; srcValue++, value /= 1024) { }

        // Two decimals max, trimming trailing zeros via the "0.##" pattern.
        return $"{value:0.##} {sizes[srcValue]}";
    }
}
