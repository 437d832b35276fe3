/*
 * Client-side proxy that implements the file manager controller interface by turning each call
 * into a POST to a route under Web/FileManager, so UI code can call that interface without knowing
 * about HTTP. Every operation comes as a pair: one overload sends only the request data, and the
 * other also forwards an optional cancellation token and timeout to the inherited Post helpers.
 * Arguments are packed into anonymous objects whose property names come from the parameter names.
 * The three package-only calls near the end are the exception and send the package id by itself.
 */
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Web
{
    /// <summary>
    /// Deriving from ProxyBase supplies the Post, Post&lt;T&gt; and PostNullable helpers used by
    /// every member. Implementing IFileManagerController ties the method set to the controller
    /// contract, so a member added to that interface will not compile until a matching
    /// implementation exists here.
    /// </summary>
    public class FileManagerProxy : ProxyBase<IFileManagerController>, IFileManagerController
    {
        /// <summary>
        /// Both dependencies are handed straight to the base constructor, and this class keeps no
        /// fields of its own.
        /// </summary>
        public FileManagerProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager)
        { }

        /// <summary>
        /// C# names the anonymous object's members packageId and path after the variables. Renaming
        /// a parameter here therefore changes the member name handed to Post, even though the
        /// method signature still compiles.
        /// </summary>
        public async Task<SystemFileUi[]> GetFiles(int packageId, string path)
            => await Post<SystemFileUi[]>("Web/FileManager/GetFiles", new { packageId, path });

        /// <summary>
        /// Sends the same request as the overload above. The token and the timeout may each be null
        /// and are passed through unchanged to Post.
        /// </summary>
        public async Task<SystemFileUi[]> GetFiles(int packageId, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SystemFileUi[]>("Web/FileManager/GetFiles", new { packageId, path }, cancellationToken, timeout);


        /// <summary>
        /// Sends the paging values alongside packageId and path. The proxy does not check them, so
        /// a zero or negative startRows or maxRows reaches the route as given.
        /// </summary>
        public async Task<SystemFileUi[]> GetFilesPaged(int packageId, string path, int startRows, int maxRows)
            => await Post<SystemFileUi[]>("Web/FileManager/GetFilesPaged", new { packageId, path, startRows, maxRows });

        public async Task<SystemFileUi[]> GetFilesPaged(int packageId, string path, int startRows, int maxRows, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<SystemFileUi[]>("Web/FileManager/GetFilesPaged", new { packageId, path, startRows, maxRows }, cancellationToken, timeout);


        /// <summary>
        /// Takes the same packageId and path as GetFilesPaged but no paging values, so it can be
        /// called once to size a pager before any pages are fetched.
        /// </summary>
        public async Task<int> GetFilesPagedCount(int packageId, string path)
            => await Post<int>("Web/FileManager/GetFilesPagedCount", new { packageId, path });

        public async Task<int> GetFilesPagedCount(int packageId, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<int>("Web/FileManager/GetFilesPagedCount", new { packageId, path }, cancellationToken, timeout);


        /// <summary>
        /// Operations with no result use the non-generic Post, so the caller learns only whether
        /// the awaited call completed or threw.
        /// </summary>
        public async Task CreateFile(int packageId, string path)
            => await Post("Web/FileManager/CreateFile", new { packageId, path });

        public async Task CreateFile(int packageId, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/CreateFile", new { packageId, path }, cancellationToken, timeout);


        /// <summary>
        /// The whole content string travels in one request body, unlike AppendFileBinaryChunk,
        /// which sends bytes in pieces.
        /// </summary>
        public async Task CreateFileWithContent(int packageId, string path, string content)
            => await Post("Web/FileManager/CreateFileWithContent", new { packageId, path, content });

        public async Task CreateFileWithContent(int packageId, string path, string content, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/CreateFileWithContent", new { packageId, path, content }, cancellationToken, timeout);


        public async Task CreateFolder(int packageId, string path)
            => await Post("Web/FileManager/CreateFolder", new { packageId, path });

        public async Task CreateFolder(int packageId, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/CreateFolder", new { packageId, path }, cancellationToken, timeout);


        /// <summary>
        /// Like CreateFolder, this sends only the package and target path and nothing describing
        /// the new item's contents.
        /// </summary>
        public async Task CreateAccessDatabase(int packageId, string path)
            => await Post("Web/FileManager/CreateAccessDatabase", new { packageId, path });

        public async Task CreateAccessDatabase(int packageId, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/CreateAccessDatabase", new { packageId, path }, cancellationToken, timeout);


        /// <summary>
        /// Takes an array so that several paths go out in one request. An empty array is still
        /// posted, because the proxy does not inspect it.
        /// </summary>
        public async Task Delete(int packageId, string[] paths)
            => await Post("Web/FileManager/Delete", new { packageId, paths });

        public async Task Delete(int packageId, string[] paths, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/Delete", new { packageId, paths }, cancellationToken, timeout);


        /// <summary>
        /// Both paths are plain strings, so swapping oldPath and newPath at a call site is not
        /// caught by the compiler and would be sent reversed.
        /// </summary>
        public async Task Rename(int packageId, string oldPath, string newPath)
            => await Post("Web/FileManager/Rename", new { packageId, oldPath, newPath });

        public async Task Rename(int packageId, string oldPath, string newPath, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/Rename", new { packageId, oldPath, newPath }, cancellationToken, timeout);


        /// <summary>
        /// Move and Zip send an array of files plus one destination path, while Copy below takes a
        /// single file, so copying several items needs one call per item.
        /// </summary>
        public async Task Move(int packageId, string[] files, string path)
            => await Post("Web/FileManager/Move", new { packageId, files, path });

        public async Task Move(int packageId, string[] files, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/Move", new { packageId, files, path }, cancellationToken, timeout);


        public async Task Copy(int packageId, string file, string path)
            => await Post("Web/FileManager/Copy", new { packageId, file, path });

        public async Task Copy(int packageId, string file, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/Copy", new { packageId, file, path }, cancellationToken, timeout);


        public async Task Zip(int packageId, string[] files, string path)
            => await Post("Web/FileManager/Zip", new { packageId, files, path });

        public async Task Zip(int packageId, string[] files, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/Zip", new { packageId, files, path }, cancellationToken, timeout);


        /// <summary>
        /// Unzip sends only the list of archives and no destination path.
        /// </summary>
        public async Task Unzip(int packageId, string[] files)
            => await Post("Web/FileManager/Unzip", new { packageId, files });

        public async Task Unzip(int packageId, string[] files, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/Unzip", new { packageId, files }, cancellationToken, timeout);


        /// <summary>
        /// Each call posts one chunk for the given path. To build a file from pieces, await each
        /// call before sending the next so the requests go out in order.
        /// </summary>
        public async Task AppendFileBinaryChunk(int packageId, string path, byte[] chunk)
            => await Post("Web/FileManager/AppendFileBinaryChunk", new { packageId, path, chunk });

        public async Task AppendFileBinaryChunk(int packageId, string path, byte[] chunk, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/AppendFileBinaryChunk", new { packageId, path, chunk }, cancellationToken, timeout);


        /// <summary>
        /// Returns through PostNullable rather than Post&lt;T&gt;, as GetFileContentForEdit and
        /// GetDiskSpaceQuota also do. Keep both overloads of a method on the same helper so that
        /// they return alike.
        /// </summary>
        public async Task<string> GetFileBinaryContentUsingEncoding(int packageId, string path, string encoding)
            => await PostNullable<string>("Web/FileManager/GetFileBinaryContentUsingEncoding", new { packageId, path, encoding });

        public async Task<string> GetFileBinaryContentUsingEncoding(int packageId, string path, string encoding, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<string>("Web/FileManager/GetFileBinaryContentUsingEncoding", new { packageId, path, encoding }, cancellationToken, timeout);


        public async Task<FileEditContentUi> GetFileContentForEdit(int packageId, string path)
            => await PostNullable<FileEditContentUi>("Web/FileManager/GetFileContentForEdit", new { packageId, path });

        public async Task<FileEditContentUi> GetFileContentForEdit(int packageId, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<FileEditContentUi>("Web/FileManager/GetFileContentForEdit", new { packageId, path }, cancellationToken, timeout);


        /// <summary>
        /// The encoding name is sent as a plain string next to the content without any check here.
        /// It mirrors GetFileBinaryContentUsingEncoding, so text read with one encoding can be
        /// written back with the same one.
        /// </summary>
        public async Task UpdateFileBinaryContentUsingEncoding(int packageId, string path, string content, string encoding)
            => await Post("Web/FileManager/UpdateFileBinaryContentUsingEncoding", new { packageId, path, content, encoding });

        public async Task UpdateFileBinaryContentUsingEncoding(int packageId, string path, string content, string encoding, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/UpdateFileBinaryContentUsingEncoding", new { packageId, path, content, encoding }, cancellationToken, timeout);


        /// <summary>
        /// Permissions come back through Post&lt;T&gt; as an array, not through PostNullable as the
        /// single-object reads do.
        /// </summary>
        public async Task<UserPermissionUi[]> GetFilePermissions(int packageId, string path)
            => await Post<UserPermissionUi[]>("Web/FileManager/GetFilePermissions", new { packageId, path });

        public async Task<UserPermissionUi[]> GetFilePermissions(int packageId, string path, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<UserPermissionUi[]>("Web/FileManager/GetFilePermissions", new { packageId, path }, cancellationToken, timeout);


        /// <summary>
        /// resetChildPermissions is posted as a flag together with the full permission array for
        /// the path, so the caller sends the complete set rather than single changes.
        /// </summary>
        public async Task SetPermissions(int packageId, string path, UserPermissionUi[] permissions, bool resetChildPermissions)
            => await Post("Web/FileManager/SetPermissions", new { packageId, path, permissions, resetChildPermissions });

        public async Task SetPermissions(int packageId, string path, UserPermissionUi[] permissions, bool resetChildPermissions, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/SetPermissions", new { packageId, path, permissions, resetChildPermissions }, cancellationToken, timeout);


        /// <summary>
        /// packageId is the request body itself rather than a member of an anonymous object as in
        /// the methods above. Wrapping it would change the shape of what Post receives.
        /// CalculateDiskSpace and ApplyEnableHardQuotaFeature follow the same pattern.
        /// </summary>
        public async Task<QuotaValueInfoUi> GetDiskSpaceQuota(int packageId)
            => await PostNullable<QuotaValueInfoUi>("Web/FileManager/GetDiskSpaceQuota", packageId);

        public async Task<QuotaValueInfoUi> GetDiskSpaceQuota(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<QuotaValueInfoUi>("Web/FileManager/GetDiskSpaceQuota", packageId, cancellationToken, timeout);


        public async Task CalculateDiskSpace(int packageId)
            => await Post("Web/FileManager/CalculateDiskSpace", packageId);

        public async Task CalculateDiskSpace(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/CalculateDiskSpace", packageId, cancellationToken, timeout);


        /// <summary>
        /// Uses Post&lt;bool&gt;, so the answer comes back as a value type rather than through
        /// PostNullable.
        /// </summary>
        public async Task<bool> IsScheduleEnabled(int packageId, string name)
            => await Post<bool>("Web/FileManager/IsScheduleEnabled", new { packageId, name });

        public async Task<bool> IsScheduleEnabled(int packageId, string name, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<bool>("Web/FileManager/IsScheduleEnabled", new { packageId, name }, cancellationToken, timeout);


        public async Task ApplyEnableHardQuotaFeature(int packageId)
            => await Post("Web/FileManager/ApplyEnableHardQuotaFeature", packageId);

        public async Task ApplyEnableHardQuotaFeature(int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Web/FileManager/ApplyEnableHardQuotaFeature", packageId, cancellationToken, timeout);
    }
}
