/*
 * Holds shared naming rules for documentation folders: fixed root folder names, per-entity folder
 * names made of a prefix plus a numeric id, icon class selection for list items, and removal of
 * characters the platform rejects in file names.
 */
using TalleRex.Core.WebPortal.Components.FilesUpload;
using TalleRex.Core.WebPortal.Dto.Documentation.Documents;
using System.IO;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Documents;

public static class DocumentHelper
{
    public const string AssetRootFolderName = "Assets";
    public const string ActiveUserRootFolderName = "ActiveUsers";
    public const string DeviceRootFolderName = "Devices";
    public const string LocationRootFolderName = "Locations";

    /// <summary>
    /// For example, id 42 gives "Asset42", and a negative id keeps its sign, as in "Asset-3".
    /// </summary>
    public static string BuildAssetFolderName(int id) => $"Asset{id}";
    public static string BuildActiveUserFolderName(int id) => $"ActiveUser{id}";
    public static string BuildDeviceFolderName(int id) => $"Device{id}";
    public static string BuildLocationFolderName(int id) => $"Location{id}";

    /// <summary>
    /// Folders get the folder icon; files defer to FilePresentationHelper using both name and MIME
    /// type.
    /// </summary>
    public static string GetIconFalClass(TeamChannelDocumentUi item)
    {
        if (item.IsFolder)
            return "fal fa-folder";

        return FilePresentationHelper.GetFileIconFalClass(item.Name, item.MimeType);
    }

    /// <summary>
    /// Removes any character that the underlying file system treats as illegal in a file or folder name.
    /// </summary>
    public static string RemoveInvalidFileNameChars(string fileName)
    {
        // Each invalid character is removed in turn from the running result, so "a/b" becomes
        // "ab". The character set depends on the operating system the code runs on.
        return fileName = Path.GetInvalidFileNameChars().Aggregate(fileName, (current, c) => current.Replace(c.ToString(), ""));
    }
}
