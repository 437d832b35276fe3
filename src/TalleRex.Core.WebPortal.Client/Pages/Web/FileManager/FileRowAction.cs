namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager
{
    /// <summary>
    /// An action offered on one row (file or folder) of the file manager (FileManagerRowActions, Index).
    /// </summary>
    public enum FileRowAction
    {
        Reload,
        Upload,
        CreateFile,
        CreateFolder,
        Copy,
        Move,
        EditContent,
        EditPermissions,
        Download,
        Rename,
        Delete
    }
}
