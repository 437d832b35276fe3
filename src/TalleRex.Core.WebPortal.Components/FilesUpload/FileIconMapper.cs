using System;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Components.FilesUpload;

/// <summary>
/// Maps file extensions and mime types to Font Awesome file icon class names.
/// </summary>
public static class FileIconMapper
{
    #region Constants

    /// <summary>
    /// Values are icon class suffixes without the base prefix; FilePresentationHelper adds "fa" or
    /// "fal".
    /// </summary>
    private const string FaFileWord = "fa-file-word";
    /// <summary>
    /// The fallback name doubles as the "not found" signal in GetFileIconForFileNameOrMimeType.
    /// </summary>
    private const string DefaultFileIconName = "fa-file";
    private const string FaFilePdf = "fa-file-pdf";
    private const string FaFileImage = "fa-file-image";
    private const string FaFileArchive = "fa-file-archive";
    private const string FaFileAlt = "fa-file-alt";
    private const string FaFileAudio = "fa-file-audio";
    private const string FaFileVideo = "fa-file-video";
    private const string FaFileCode = "fa-file-code";
    private const string FaFileExcel = "fa-file-excel";
    private const string FaFilePowerpoint = "fa-file-powerpoint";
    private const string FaFileCsv = "fa-file-csv";

    #endregion

    #region Dictionaries

    /// <summary>
    /// Mapping of file extensions (without leading dot) to Font Awesome icon names.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> ExtensionToIcon = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        // Text files
        { "txt", FaFileAlt },
        { "doc", FaFileWord },
        { "docx", FaFileWord },
        { "odt", FaFileWord },

        // Acrobat
        { "pdf", FaFilePdf },

        // Images
        { "jpg", FaFileImage },
        { "jpeg", FaFileImage },
        { "png", FaFileImage },
        { "gif", FaFileImage },
        { "bmp", FaFileImage },
        { "svg", FaFileImage },

        // Archives
        { "zip", FaFileArchive },
        { "rar", FaFileArchive },
        { "7z", FaFileArchive },
        { "tar", FaFileArchive },
        { "gz", FaFileArchive },

        // Audio/Video
        { "mp3", FaFileAudio },
        { "wav", FaFileAudio },
        { "ogg", FaFileAudio },
        { "mp4", FaFileVideo },
        { "avi", FaFileVideo },
        { "mov", FaFileVideo },
        { "mkv", FaFileVideo },

        // Code
        { "cs", FaFileCode },
        { "js", FaFileCode },
        { "html", FaFileCode },
        { "css", FaFileCode },
        { "xml", FaFileCode },
        { "ps1", FaFileCode },

        // Spreadsheets
        { "xls", FaFileExcel },
        { "xlsx", FaFileExcel },
        { "ods", FaFileExcel },

        // Presentations
        { "mpp", FaFilePowerpoint },
        { "ppt", FaFilePowerpoint },
        { "pptx", FaFilePowerpoint },
        { "odp", FaFilePowerpoint },

        // Additional file rules
        { "csv", FaFileCsv },
        { "json", FaFileCode },

        // Generic / Binary detection support
        { "exe", DefaultFileIconName },
        { "dll", DefaultFileIconName }
    };

    /// <summary>
    /// Mapping of MIME types to Font Awesome file icon names.
    /// </summary>
    public static readonly IReadOnlyDictionary<string, string> MimeTypeToIcon = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
    {
        // Text
        { "text/plain", FaFileAlt },
        { "text/html", FaFileCode },
        { "text/css", FaFileCode },
        { "text/csv", FaFileCsv },

        // Word
        { "application/msword", FaFileWord },
        { "application/vnd.openxmlformats-officedocument.wordprocessingml.document", FaFileWord },
        { "application/vnd.oasis.opendocument.text", FaFileWord },

        // PDF
        { "application/pdf", FaFilePdf },

        // Images
        { "image/jpeg", FaFileImage },
        { "image/png", FaFileImage },
        { "image/gif", FaFileImage },
        { "image/svg+xml", FaFileImage },

        // Archives
        { "application/zip", FaFileArchive },
        { "application/x-rar-compressed", FaFileArchive },
        { "application/x-7z-compressed", FaFileArchive },

        // Audio
        { "audio/mpeg", FaFileAudio },
        { "audio/wav", FaFileAudio },
        { "audio/ogg", FaFileAudio },

        // Video
        { "video/mp4", FaFileVideo },
        { "video/x-msvideo", FaFileVideo },
        { "video/quicktime", FaFileVideo },

        // Excel
        { "application/vnd.ms-excel", FaFileExcel },
        { "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", FaFileExcel },

        // PowerPoint
        { "application/vnd.ms-powerpoint", FaFilePowerpoint },
        { "application/vnd.openxmlformats-officedocument.presentationml.presentation", FaFilePowerpoint },

        // JSON
        { "application/json", FaFileCode },

        // Binary fallback
        { "application/octet-stream", DefaultFileIconName }
    };

    #endregion

    #region Methods

    /// <summary>
    /// Returns the Font Awesome icon name for a specific file using available name/mime hints.
    /// </summary>
    /// <param name="fileName">File name used for extension based lookup.</param>
    /// <param name="mimeTyp">MIME type used as fallback when extension is unknown.</param>
    /// <returns>Font Awesome icon class suffix (without Font Awesome basic class).</returns>
    public static string GetFileIconForFileNameOrMimeType(string fileName, string mimeTyp)
    {
        // The extension is tried first; the MIME type is used only when the extension gives the
        // fallback.
        var iconName = GetIconForFileName(fileName);

        // Because "exe", "dll" and "application/octet-stream" map to the fallback name as well, a
        // known binary extension still falls through to the MIME lookup.
        if (iconName == DefaultFileIconName)
        {
            iconName = GetIconForMimeType(mimeTyp);
        }

        return iconName;
    }

    /// <summary>
    /// Returns the Font Awesome icon name for a specific file name.
    /// </summary>
    /// <param name="fileName">File name or relative path.</param>
    /// <returns>File icon name without leading "fa ".</returns>
    public static string GetIconForFileName(string fileName)
    {
        // Null or empty names yield the fallback without touching the dictionary.
        if (string.IsNullOrEmpty(fileName))
        {
            return DefaultFileIconName;
        }

        // Only the text after the last dot counts, so "report.tar.gz" yields "gz" and an archive
        // icon.
        var lastDotIndex = fileName.LastIndexOf('.');
        if (lastDotIndex == -1)
        {
            return DefaultFileIconName;
        }

        // A name ending in a dot gives an empty extension, which has no entry and yields the
        // fallback.
        var extension = fileName.Substring(lastDotIndex + 1);

        // Lowercasing is redundant with the case-insensitive dictionary but keeps lookups uniform.
        if (!ExtensionToIcon.TryGetValue(extension.ToLowerInvariant(), out var icon))
        {
            return DefaultFileIconName;
        }

        return icon;
    }

    /// <summary>
    /// Returns the Font Awesome icon name based directly on file extension.
    /// </summary>
    /// <param name="extension">File extension (with or without leading dot).</param>
    /// <returns>File icon name without leading "fa ".</returns>
    public static string GetIconForExtension(string extension)
    {
        if (string.IsNullOrEmpty(extension))
        {
            return DefaultFileIconName;
        }

        // TrimStart removes every leading dot, so ".pdf" and "..pdf" both resolve to "pdf".
        var cleanedExtension = extension.TrimStart('.');

        if (!ExtensionToIcon.TryGetValue(cleanedExtension.ToLowerInvariant(), out var icon))
        {
            return DefaultFileIconName;
        }

        return icon;
    }

    /// <summary>
    /// Returns the Font Awesome icon name for a mime type.
    /// </summary>
    /// <param name="mimeType">Mime type string.</param>
    /// <returns>File icon name without leading "fa ".</returns>
    public static string GetIconForMimeType(string mimeType)
    {
        // The MIME value must match a key exactly apart from case; parameters such as ";
        // charset=utf-8" make the lookup miss.
        if (string.IsNullOrEmpty(mimeType) || !MimeTypeToIcon.TryGetValue(mimeType.ToLowerInvariant(), out var icon))
        {
            return DefaultFileIconName;
        }

        return icon;
    }

    #endregion
}
