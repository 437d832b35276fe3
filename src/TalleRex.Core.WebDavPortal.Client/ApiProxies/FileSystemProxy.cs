using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Client-side proxy for FileSystem controller
/// </summary>
public class FileSystemProxy : ProxyBase<IFileSystemController>, IFileSystemController
{
    /// <inheritdoc />
    public FileSystemProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// Lists files in the specified folder
    /// </summary>
    public async Task<FileItemDto[]> ListFolder(string pathPart)
    {
        // The path is sent as the whole request body rather than wrapped in an object, so the
        // server action must bind a bare string. The cast to object picks the Post overload that
        // takes a body.
        return await Post<FileItemDto[]>("FileSystem/ListFolder", (object)pathPart);
    }

    /// <summary>
    /// Lists files in the specified folder with custom timeout and cancellation
    /// Used for background polling operations with longer timeouts
    /// </summary>
    public async Task<FileItemDto[]> ListFolder(string pathPart, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Null token and null timeout are passed on to the base Post, which decides what defaults
        // apply. Same route and body shape as the overload without them.
        return await Post<FileItemDto[]>("FileSystem/ListFolder", (object)pathPart, cancellationToken, timeout);
    }

    /// <summary>
    /// Searches for files matching the search value in the specified folder and recursively in subfolders
    /// </summary>
    public async Task<FileItemDto[]> SearchFiles(string searchValue, string pathPart)
    {
        // Property names in this anonymous object become the JSON field names, so they must match
        // what the server expects for SearchFiles. Renaming them here breaks binding without a
        // compile error.
        var request = new
        {
            searchValue = searchValue,
            pathPart = pathPart
        };
        return await Post<FileItemDto[]>("FileSystem/SearchFiles", (object)request);
    }

    /// <summary>
    /// Searches for files matching the search value in the specified folder and recursively in subfolders with custom timeout and cancellation
    /// Used for background polling operations with longer timeouts
    /// </summary>
    public async Task<FileItemDto[]> SearchFiles(string searchValue, string pathPart, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Must stay identical in shape to the overload above; both post to the same route.
        var request = new
        {
            searchValue = searchValue,
            pathPart = pathPart
        };
        return await Post<FileItemDto[]>("FileSystem/SearchFiles", (object)request, cancellationToken, timeout);
    }

    /// <summary>
    /// Gets file icon configuration including icon metadata and file extension mappings
    /// </summary>
    public async Task<FileIconConfigDto> GetFileIcons()
    {
        // An empty object is posted so the call still carries a body even though the action takes
        // no input.
        return await Post<FileIconConfigDto>("FileSystem/GetFileIcons", (object)new { });
    }

    /// <summary>
    /// Gets file icon configuration including icon metadata and file extension mappings with custom timeout and cancellation
    /// </summary>
    public async Task<FileIconConfigDto> GetFileIcons(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<FileIconConfigDto>("FileSystem/GetFileIcons", (object)new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// Deletes files and folders directly from the storage provider
    /// </summary>
    public async Task<DeleteResultDto> DeleteFiles(string[] filePaths)
    {
        // The array is posted as the body itself. An empty array is sent as is; what the server
        // returns for it is up to the server.
        return await Post<DeleteResultDto>("FileSystem/DeleteFiles", (object)filePaths);
    }

    /// <summary>
    /// Deletes files and folders directly from the storage provider with custom timeout and cancellation
    /// </summary>
    public async Task<DeleteResultDto> DeleteFiles(string[] filePaths, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<DeleteResultDto>("FileSystem/DeleteFiles", (object)filePaths, cancellationToken, timeout);
    }

    /// <summary>
    /// Renames files and folders directly from the storage provider
    /// </summary>
    public async Task RenameItem(string pathPart, string newName)
    {
        // This overload awaits a Post with no result type, so only success or failure of the
        // request is observed. The field names pathPart and newName must match the server's
        // parameters.
        await Post("FileSystem/RenameItem", (object)new { pathPart = pathPart, newName = newName });
    }

    /// <summary>
    /// Renames files and folders directly from the storage provider with custom timeout and cancellation
    /// </summary>
    public async Task RenameItem(string pathPart, string newName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("FileSystem/RenameItem", (object)new { pathPart = pathPart, newName = newName }, cancellationToken, timeout);
    }

    /// <summary>
    /// Create folder or file in the storage provider
    /// </summary>
    public async Task CreateItem(string pathPart)
    {
        // Only the path is sent, so whether a file or a folder is created is decided on the server
        // from that path.
        await Post("FileSystem/CreateItem", (object)pathPart);
    }

    /// <summary>
    /// Create folder or file in the storage provider with custom timeout and cancellation
    /// </summary>
    public async Task CreateItem(string pathPart, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("FileSystem/CreateItem", (object)pathPart, cancellationToken, timeout);
    }

    /// <summary>
    /// Check if a file exists
    /// </summary>
    public async Task<bool> ItemExist(string pathPart, string newItemName)
    {
        // The field is named newItemName, not newName as in RenameItem, and the server binds it by
        // that name.
        return await Post<bool>("FileSystem/ItemExist", (object)new { pathPart = pathPart, newItemName = newItemName });
    }

    /// <summary>
    /// Check if a file exists with custom timeout and cancellation
    /// </summary>
    public async Task<bool> ItemExist(string pathPart, string newItemName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("FileSystem/ItemExist", (object)new { pathPart = pathPart, newItemName = newItemName }, cancellationToken, timeout);
    }

    /// <summary>
    /// Get content details of a folder for DataTables server-side processing
    /// </summary>
    /// <param name="request">DataTables request parameters</param>
    /// <param name="pathPart">Folder path to get content details for</param>
    /// <returns>DataTables response with content details</returns>
    public async Task<DataTableResponse> ContentDetails(DataTableRequest request, string pathPart)
    {
        // The DataTables request is nested under "request" next to pathPart, so the server
        // receives one object with two members rather than the DataTables fields at the top level.
        var requestData = new
        {
            request = request,
            pathPart = pathPart
        };
        return await Post<DataTableResponse>("FileSystem/ContentDetails", (object)requestData);
    }

    /// <summary>
    /// Get content details of a folder for DataTables server-side processing with custom timeout and cancellation
    /// </summary>
    /// <param name="request">DataTables request parameters</param>
    /// <param name="pathPart">Folder path to get content details for</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <param name="timeout">Request timeout</param>
    /// <returns>DataTables response with content details</returns>
    public async Task<DataTableResponse> ContentDetails(DataTableRequest request, string pathPart, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        var requestData = new
        {
            request = request,
            pathPart = pathPart
        };
        return await Post<DataTableResponse>("FileSystem/ContentDetails", (object)requestData, cancellationToken, timeout);
    }

    /// <summary>
    /// Get the total size in bytes of a folder and all its contents
    /// </summary>
    public async Task<ItemSizeDto> ItemSize(string folderName)
    {
        // The parameter is named folderName but goes to the server as a bare string body, the same
        // way pathPart does elsewhere.
        return await Post<ItemSizeDto>("FileSystem/ItemSize", (object)folderName);
    }

    /// <summary>
    /// Get the total size in bytes of a folder and all its contents with custom timeout and cancellation
    /// </summary>
    public async Task<ItemSizeDto> ItemSize(string folderName, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<ItemSizeDto>("FileSystem/ItemSize", (object)folderName, cancellationToken, timeout);
    }

    /// <summary>
    /// Gets the permissions for current user on the target folder
    /// </summary>
    public async Task<FolderPermissionsDto> GetPermissions(string pathPart)
    {
        // Permissions are fetched per folder path, so callers need a fresh call after navigating
        // to another folder.
        return await Post<FolderPermissionsDto>("FileSystem/GetPermissions", (object)pathPart);
    }

    /// <summary>
    /// Gets the permissions for current user on the target folder with custom timeout and cancellation
    /// </summary>
    public async Task<FolderPermissionsDto> GetPermissions(string pathPart, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<FolderPermissionsDto>("FileSystem/GetPermissions", (object)pathPart, cancellationToken, timeout);
    }

    /// <summary>
    /// Checks if the users have access to the Cloud folder
    /// </summary>
    public async Task<bool> HasCloudFolderAccess()
    {
        // Posted with an empty body and no path; the answer depends only on the signed-in user.
        return await Post<bool>("FileSystem/HasCloudFolderAccess", (object)new { });
    }

    /// <summary>
    /// Checks if the users have access to the Cloud folder with custom timeout and cancellation
    /// </summary>
    public async Task<bool> HasCloudFolderAccess(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<bool>("FileSystem/HasCloudFolderAccess", (object)new { }, cancellationToken, timeout);
    }
}
