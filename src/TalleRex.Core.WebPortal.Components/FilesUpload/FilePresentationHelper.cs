using System;

namespace TalleRex.Core.WebPortal.Components.FilesUpload;

/// <summary>
/// Helper class for file presentation logic in Blazor components.
/// </summary>
public static class FilePresentationHelper
{
    #region FileIconMapper calls

    /// <summary>
    /// Returns the complete Font Awesome CSS class string for rendering a file icon in components.
    /// </summary>
    /// <param name="fileName">File name or path.</param>
    /// <returns>Complete Font Awesome CSS class string.</returns>
    public static string GetFileIconFaClass(string fileName)
    {
        // Prepends the Font Awesome base class, e.g. "a.pdf" gives "fa fa-file-pdf".
        return $"fa {FileIconMapper.GetIconForFileName(fileName)}";
    }

    /// <summary>
    /// Returns the complete Font Awesome Light CSS class string for rendering a file icon in components.
    /// </summary>
    /// <param name="fileName">File name or path.</param>
    /// <returns>Complete Font Awesome Light CSS class string.</returns>
    public static string GetFileIconFalClass(string fileName)
    {
        // Same mapping as GetFileIconFaClass with the light style prefix, e.g. "a.zip" gives "fal
        // fa-file-archive".
        return $"fal {FileIconMapper.GetIconForFileName(fileName)}";
    }

    /// <summary>
    /// Returns the complete Font Awesome Light CSS class string for rendering a file icon in components. Icon may depend on mime type.
    /// </summary>
    /// <param name="fileName">File name or path.</param>
    /// <param name="mimeType">Mime type string.</param>
    /// <returns>Complete Font Awesome Light CSS class string.</returns>
    public static string GetFileIconFalClass(string fileName, string mimeType)
    {
        // Uses the extension first and the MIME type only as fallback, e.g. ("photo", "image/png")
        // gives "fal fa-file-image".
        return $"fal {FileIconMapper.GetFileIconForFileNameOrMimeType(fileName, mimeType)}";
    }

    #endregion

    #region Additional

    /// <summary>
    /// Formats file size as KB, MB, GB etc. or keeps bytes.
    /// </summary>
    /// <param name="bytes">Size in bytes.</param>
    /// <returns>Formatted size string including unit.</returns>
    public static string FormatFileSize(long bytes)
    {
        // GB is the largest unit; larger sizes stay in GB with a large number.
        var units = new[] { "B", "KB", "MB", "GB" };
        var unitIndex = 0;
        // Negative input never enters the loop and is printed in bytes as given.
        double size = bytes;

        // Stops dividing at the last unit, e.g. 1536 bytes gives 1.5 KB and 5 TB gives 5120 GB.
        while (size >= 1024 && unitIndex < units.Length - 1)
        {
            size /= 1024;
            unitIndex++;
        }

        // The "0.##" format keeps at most two decimals and drops trailing zeros, e.g. 1048576
        // gives "1 MB"; the decimal separator follows the current culture.
        return $"{size:0.##} {units[unitIndex]}";
    }

    #endregion

    #region File Upload State

    /// <summary>
    /// Gets the CSS color class for a file upload process state.
    /// </summary>
    /// <param name="state">File upload process state.</param>
    /// <returns>Bootstrap text color class.</returns>
    public static string GetFileUploadStateTextClass(FileUploadState state) =>
        state switch
        {
            FileUploadState.Waiting => "text-info",
            FileUploadState.Uploading => "text-info",
            FileUploadState.Uploaded => "text-success",
            FileUploadState.Skipped => "text-warning",
            FileUploadState.Error => "text-danger",
            FileUploadState.Reviewing => "text-secondary",
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };

    /// <summary>
    /// Gets the file state CSS class for iconography and card styling.
    /// </summary>
    /// <param name="state">File upload process state.</param>
    /// <returns>File state CSS class.</returns>
    public static string GetFileUploadStateCssClass(FileUploadState state) =>
        state switch
        {
            FileUploadState.Waiting => "file-state-waiting",
            FileUploadState.Uploading => "file-state-uploading",
            FileUploadState.Uploaded => "file-state-uploaded",
            FileUploadState.Skipped => "file-state-skipped",
            FileUploadState.Error => "file-state-error",
            FileUploadState.Reviewing => "file-state-reviewing",
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };

    /// <summary>
    /// Gets the icon CSS class for a file upload state.
    /// </summary>
    /// <param name="state">File upload process state.</param>
    /// <returns>Icon CSS class.</returns>
    public static string GetFileUploadStateIconClass(FileUploadState state) =>
        state switch
        {
            FileUploadState.Waiting => "brilalin-time",
            FileUploadState.Uploading => "brilalin-cloud-arrow",
            FileUploadState.Uploaded => "brilalin-check",
            FileUploadState.Skipped => "brilalin-info-circle",
            FileUploadState.Error => "brilalin-circle-cross",
            FileUploadState.Reviewing => "brilalin-eye",
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };

    #endregion
}
