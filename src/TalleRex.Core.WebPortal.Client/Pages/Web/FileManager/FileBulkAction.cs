namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager
{
    /// <summary>
    /// An action applied to the selected rows of the file manager at once (Index bulk action dropdown).
    /// </summary>
    public enum FileBulkAction
    {
        Move,
        Zip,
        Unzip,
        Download,
        Delete
    }
}
