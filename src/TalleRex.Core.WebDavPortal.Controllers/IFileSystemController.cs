namespace TalleRex.Core.WebDavPortal.Controllers
{
    using TalleRex.Core.WebDavPortal.Dto.Storage;

    /// <summary>
    /// Actions of the WebDavPortal server's FileSystemController (the cloud folders), called by the client through its proxy.
    /// </summary>
    public interface IFileSystemController
    {
        Task<FileItemDto[]> ListFolder(string pathPart);

        Task<FileItemDto[]> SearchFiles(string searchValue, string pathPart);

        Task<FileIconConfigDto> GetFileIcons();

        Task<DeleteResultDto> DeleteFiles(string[] filePaths);

        Task RenameItem(string pathPart, string newName);

        Task CreateItem(string pathPart);

        Task<bool> ItemExist(string pathPart, string newItemName);

        Task<DataTableResponse> ContentDetails(DataTableRequest request, string pathPart);

        Task<ItemSizeDto> ItemSize(string folderName);

        Task<FolderPermissionsDto> GetPermissions(string pathPart);

        Task<bool> HasCloudFolderAccess();
    }
}
