/*
 * Exposes a package's files to the web portal file manager over HTTP. Each action checks its
 * arguments and forwards the call to the file service reached through _proxyProvider. When
 * ApiExceptionHelper reports the service's integer status as an error, the action turns it into an
 * exception. Listings and permissions come back as provider types that WebMapper maps to UI types,
 * and permissions are mapped back before saving. Downloads are assembled in memory, several files
 * being packed into a zip, while disk quota reads go through PackageQuotasService and schedule
 * checks go to the scheduler proxy.
 */
using TalleRex.Base;
using TalleRex.Base.Utilities;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Client.Pages.Web.FileManager;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Package;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using System.IO.Compression;
using System.Text;

namespace TalleRex.Core.WebPortal.Server.Controllers.Web
{
    /// <summary>
    /// Every action needs an authenticated user, and the [action] token puts the method name into
    /// each URL, so POST actions sit at api/Web/FileManager/{MethodName}.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Web/[controller]/[action]")]
    public class FileManagerController : ControllerBaseExt, IFileManagerController
    {
        const string ALLOWED_EDIT_EXTENSIONS = ".txt,.htm,.html,.cfc,.cfml,.cfm,.php,.pl,.sql,.cs,.vb,"
            + ".ascx,.aspx,.inc,.asp,.config,.xml,.xsl,.xslt,.xsd,.master,.htaccess,.htpasswd,.cshtml,.vbhtml,"
            + ".ini,.config";

        private readonly IProxyProvider _proxyProvider;
        private readonly PackageQuotasService _packageQuotasService;
        private readonly IStringLocalizer<FileManagerController> _loc;

        /// <summary>
        /// proxies is handed only to the base class, while proxyProvider is the instance this class
        /// keeps and uses for every file and scheduler call.
        /// </summary>
        public FileManagerController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
            IProxyProvider proxyProvider,
            PackageQuotasService packageQuotasService, IStringLocalizer<FileManagerController> loc) :
            base(proxies, authorizedUser)
        {
            _proxyProvider = proxyProvider;
            _packageQuotasService = packageQuotasService;
            _loc = loc;
        }

        [HttpPost]
        public async Task<SystemFileUi[]> GetFiles(int packageId, string path)
        {
            // The listing comes from the file service as provider SystemFile objects, which are
            // changed in place before mapping.
            var files = await _proxyProvider.Files.GetFilesAsync(packageId, path, true);
            foreach (var file in files)
            {
                // Each entry gets the requested folder joined with its own name, so the UI can
                // address the item relative to the package root rather than by bare name.
                file.UncPath = ModalsHelper.GetFullRelativePath(path, file.Name);
            }

            // Mapping to SystemFileUi happens after UncPath is set, so the mapped items carry that
            // value along.
            return WebMapper.ToArray<TalleRex.Providers.Base.OS.SystemFile, SystemFileUi>(files, WebMapper.ToSystemFileUi);
        }

        [HttpPost]
        public async Task<SystemFileUi[]> GetFilesPaged(int packageId, string path, int startRows, int maxRows)
        {
            // Unlike GetFiles, no UncPath is filled in here; startRows and maxRows go to the
            // service unchanged, and GetFilesPagedCount supplies the total a client needs to page
            // through the folder.
            var files =
                await _proxyProvider.Files.GetFilesPagedAsync(packageId, path, startRows, maxRows);

            return WebMapper.ToArray<TalleRex.Providers.Base.OS.SystemFile, SystemFileUi>(files, WebMapper.ToSystemFileUi);
        }

        [HttpPost]
        public async Task<int> GetFilesPagedCount(int packageId, string path)
        {
            // The same two checks open most write actions: a package id of zero or below and a
            // null or empty path are refused before any service call, with localized messages.
            if (packageId <= 0)
            {
                throw new ArgumentException(LocalizationHelper.Localize(this, "ArgumentExceptionPackageId"), nameof(packageId));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path), LocalizationHelper.Localize(this, "ArgumentExceptionPath"));
            }
            int result = await _proxyProvider.Files.GetFilesPagedCountAsync(packageId, path);

            // A negative count is an error code of the file service.
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
            return result;
        }

        [HttpPost]
        public async Task CreateFile(int packageId, string path)
        {
            if (packageId <= 0)
            {
                throw new ArgumentException(LocalizationHelper.Localize(this, "ArgumentExceptionPackageId"), nameof(packageId));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path), LocalizationHelper.Localize(this,"ArgumentExceptionPath"));
            }

            // The service returns an integer status rather than throwing, so the result has to be
            // tested here or a failed create would look like success to the client.
            int result = await _proxyProvider.Files.CreateFileAsync(packageId, path);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task CreateFileWithContent(int packageId, string path, string content)
        {
            if (packageId <= 0)
            {
                throw new ArgumentException(LocalizationHelper.Localize(this, "ArgumentExceptionPackageId"), nameof(packageId));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path), LocalizationHelper.Localize(this, "ArgumentExceptionPath"));
            }

            //create file
            int resultCreate = await _proxyProvider.Files.CreateFileAsync(packageId, path);
            if (ApiExceptionHelper.IsError(resultCreate))
            {
                throw ApiExceptionHelper.CreateApiException(resultCreate);
            }

            //set content
            if (string.IsNullOrEmpty(content))
            {
                // Null or empty content stops after the create step, leaving an empty file, so
                // this call never writes zero bytes through the update path.
                return;
            }
            // Encoding.UTF8.GetBytes emits no byte order mark, so the file holds bare UTF-8; if
            // this update fails, the file created above stays in place and only the content write
            // is reported as failed.
            byte[] contentBytes = Encoding.UTF8.GetBytes(content);
            int resultUpdate = await _proxyProvider.Files.UpdateFileBinaryContentAsync(packageId, path, contentBytes);
            if (ApiExceptionHelper.IsError(resultUpdate))
            {
                throw ApiExceptionHelper.CreateApiException(resultUpdate);
            }
        }

        [HttpPost]
        public async Task CreateFolder(int packageId, string path)
        {
            if (packageId <= 0)
            {
                throw new ArgumentException(LocalizationHelper.Localize(this, "ArgumentExceptionPackageId"), nameof(packageId));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path), LocalizationHelper.Localize(this, "ArgumentExceptionPath"));
            }
            
            int result = await _proxyProvider.Files.CreateFolderAsync(packageId, path);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task CreateAccessDatabase(int packageId, string path)
        {
            if (packageId <= 0)
            {
                throw new ArgumentException(LocalizationHelper.Localize(this, "ArgumentExceptionPackageId"), nameof(packageId));
            }
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentNullException(nameof(path), LocalizationHelper.Localize(this, "ArgumentExceptionPath"));
            }

            // Follows the same validate, call, check status pattern as CreateFile and
            // CreateFolder, differing only in the service method.
            int result = await _proxyProvider.Files.CreateAccessDatabaseAsync(packageId, path);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task Delete(int packageId, string[] paths)
        {
            if (packageId <= 0)
            {
                throw new ArgumentException(LocalizationHelper.Localize(this, "ArgumentExceptionPackageId"), nameof(packageId));
            }
            // paths must hold at least one entry; a null array makes Any itself throw
            // ArgumentNullException before this check can produce the localized message.
            if (!paths.Any())
            {
                throw new ArgumentNullException(nameof(paths), LocalizationHelper.Localize(this, "ArgumentExceptionPath"));
            }

            int result = await _proxyProvider.Files.DeleteFilesAsync(packageId, paths);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task Rename(int packageId, string oldPath, string newPath)
        {
            if (packageId <= 0)
            {
                throw new ArgumentException(LocalizationHelper.Localize(this, "ArgumentExceptionPackageId"), nameof(packageId));
            }
            if (string.IsNullOrEmpty(oldPath))
            {
                // These two checks throw without a localized message, unlike the package id check
                // above.
                throw new ArgumentNullException(nameof(oldPath));
            }
            if (string.IsNullOrEmpty(newPath))
            {
                throw new ArgumentNullException(nameof(newPath));
            }

            int result = await _proxyProvider.Files.RenameFileAsync(packageId, oldPath, newPath);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task Move(int packageId, string[] files, string path)
        {
            // Any bad argument here is reported as a single localized ApiException rather than an
            // argument exception naming the parameter.
            if (packageId <= 0 || string.IsNullOrEmpty(path) || !files.Any())
            {
                throw new ApiException(_loc["InvalidParameters"]);
            }

            int result = await _proxyProvider.Files.MoveFilesAsync(packageId, files, path);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task Copy(int packageId, string file, string path)
        {
            if (packageId <= 0 || string.IsNullOrEmpty(file) || string.IsNullOrEmpty(path))
            {
                throw new ApiException(_loc["InvalidParameters"]);
            }

            // The single file is wrapped in a one-item array because the service copies a list of
            // files into the target path.
            int result = await _proxyProvider.Files.CopyFilesAsync(packageId, [file], path);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task Zip(int packageId, string[] files, string path)
        {
            // Invalid input ends quietly with no call to the file service and nothing reported
            // back to the client.
            if (packageId <= 0 || string.IsNullOrEmpty(path) || !files.Any())
            {
                return;
            }

            await _proxyProvider.Files.ZipFilesTaskAsync(packageId, files, path);
        }

        [HttpPost]
        public async Task Unzip(int packageId, string[] files)
        {
            // As in Zip, a bad package id or an empty file list returns without calling the
            // service.
            if (packageId <= 0 || !files.Any())
            {
                return;
            }

            await _proxyProvider.Files.UnzipFilesTaskAsync(packageId, files);
        }

        [HttpPost]
        public async Task AppendFileBinaryChunk(int packageId, string path, [FromBody] byte[] chunk)
        {
            // packageId and path come from the query while the raw chunk is the request body; the
            // client sends chunks one after another, because each call appends to the end of
            // whatever the file already holds.
            int result = await _proxyProvider.Files.AppendFileBinaryChunkAsync(packageId, path, chunk);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        /// <summary>
        /// The attribute template is added after the class route, giving
        /// api/Web/FileManager/DownloadFile/{packageId}/{path} for a GET that a browser link can
        /// open directly.
        /// </summary>
        [HttpGet("{packageId}/{path}")]
        public async Task<IActionResult> DownloadFile([FromRoute] int packageId, string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                throw new ArgumentException(LocalizationHelper.Localize(this, "ArgumentExceptionPath"), nameof(path));
            }
            // The chunk reader is passed as a delegate so FileUtils can pull the file piece by
            // piece into one MemoryStream; a null result is treated as a missing file.
            MemoryStream file = await FileUtils.GetFileMemoryStream(packageId, path, _proxyProvider.Files.GetFileBinaryChunkAsync);
            if (file == null)
            {
                return NotFound();
            }
            // Only the last path segment becomes the download name, and any backslash still left
            // in it is removed.
            string fileName = Path.GetFileName(path).Replace(@"\", string.Empty);

            // The octet-stream type makes browsers save the bytes instead of trying to display
            // them.
            return File(file, "application/octet-stream", fileName);
        }

        [HttpGet("{packageId}")]
        public async Task<IActionResult> DownloadFiles([FromRoute] int packageId, [FromQuery] string[] paths)
        {
            // At least one path is required; the paths come from repeated query-string values.
            if (!paths.Any()) 
            {
                throw new ArgumentException(LocalizationHelper.Localize(this, "ArgumentExceptionPaths"), nameof(paths));
            }
            
            // The whole archive is built in this MemoryStream, so memory use grows with the
            // combined size of the requested files.
            MemoryStream stream = new MemoryStream();
            TalleRex.Providers.Base.OS.SystemFileData[] files = await _proxyProvider.Files.GetFilesByPathsAsync(packageId, paths);

            // leaveOpen is true so disposing the archive, which writes the zip's central
            // directory, does not also close the stream that is returned below.
            using (System.IO.Compression.ZipArchive archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
            {
                foreach (TalleRex.Providers.Base.OS.SystemFileData file in files)
                {
                    // Each entry is named by the file's Path as the service returns it, so the
                    // folder layout inside the zip follows those paths; Fastest trades compression
                    // ratio for speed.
                    var entry = archive.CreateEntry(file.Path, CompressionLevel.Fastest);
                    await using var zipStream = entry.Open();
                    using MemoryStream fileDataStream = new MemoryStream(file.Data);
                    fileDataStream.Position = 0;
                    await fileDataStream.CopyToAsync(zipStream);
                }
            }
            // Rewinding is needed because the stream position sits at the end after writing, and
            // the response reads from the current position.
            stream.Position = 0;

            // The download is named "archive" with no extension, and the returned FileStreamResult
            // takes over disposing the stream.
            return File(stream, "application/zip", "archive");
        }

        [HttpPost]
        public async Task<string> GetFileBinaryContentUsingEncoding(int packageId, string path, string encoding)
        {
            var content = await _proxyProvider.Files.GetFileBinaryContentUsingEncodingAsync(packageId, path, encoding);
            // The same encoding name is used both to read the bytes and to decode them into text;
            // a null service result passes through as null.
            return content != null ? FileContentEncodingHelper.Decode(content, encoding) : null;
        }

        [HttpPost]
        public async Task<FileEditContentUi> GetFileContentForEdit(int packageId, string path)
        {
            if (packageId <= 0 || string.IsNullOrEmpty(path))
            {
                throw new ApiException(_loc["InvalidParameters"]);
            }
            // The raw bytes are fetched without any encoding so it can be detected from the
            // content itself.
            var content = await _proxyProvider.Files.GetFileBinaryContentAsync(packageId, path);
            if (content == null)
            {
                return null;
            }
            // The detected encoding is returned next to the text so a client can pass the same
            // value back to UpdateFileBinaryContentUsingEncoding and save the file as it was read.
            var encoding = FileContentEncodingHelper.DetectEncoding(content);
            return new FileEditContentUi
            {
                Encoding = encoding,
                Content = FileContentEncodingHelper.Decode(content, encoding)
            };
        }

        public async Task UpdateFileBinaryContentUsingEncoding(int packageId, string path, string content, string encoding)
        {
            // Empty content is refused here, so this path cannot clear a file to zero length.
            if (packageId <= 0 || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(content) || string.IsNullOrEmpty(encoding))
            {
                throw new ApiException(_loc["InvalidParameters"]);
            }
            // The text is turned back into bytes locally with the chosen encoding, and the
            // encoding name is also sent so the service knows how the bytes were produced.
            var encodedContent = FileContentEncodingHelper.Encode(content, encoding);
            int result = await _proxyProvider.Files.UpdateFileBinaryContentUsingEncodingAsync(packageId, path, encodedContent, encoding);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task<UserPermissionUi[]> GetFilePermissions(int packageId, string path)
        {
            var permissions = await _proxyProvider.Files.GetFilePermissionsAsync(packageId, path);
            return WebMapper.ToArray<TalleRex.Providers.Base.OS.UserPermission, UserPermissionUi>(permissions, WebMapper.ToUserPermissionUi);
        }

        [HttpPost]
        public async Task SetPermissions(int packageId, string path, UserPermissionUi[] permissions, bool resetChildPermissions)
        {
            // The UI permission list is converted to provider UserPermission objects before
            // saving; resetChildPermissions is passed through untouched for the service to apply.
            var permissionsInfo = WebMapper.ToArray<UserPermissionUi, TalleRex.Providers.Base.OS.UserPermission>(permissions, WebMapper.ToUserPermission);
            int result = await _proxyProvider.Files.SetFilePermissionsAsync(packageId, path, permissionsInfo, resetChildPermissions);
            // This method compares the status with zero directly instead of calling
            // ApiExceptionHelper.IsError.
            if (result < 0)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task<QuotaValueInfoUi> GetDiskSpaceQuota(int packageId)
        {
            // A missing or non-positive package id yields null instead of an error, so callers
            // must handle a null quota.
            if (packageId <= 0)
            {
                return null;
            }
            // The quota is looked up by the fixed name "OS.Diskspace" in the package's quotas.
            return await _packageQuotasService.GetQuota(packageId, "OS.Diskspace");
        }

        [HttpPost]
        public async Task CalculateDiskSpace(int packageId)
        {
            if (packageId <= 0)
            {
                // The exception message is just the parameter name, not a localized text.
                throw new ApiException("packageId");
            }
            int result = await _proxyProvider.Files.CalculatePackageDiskspaceAsync(packageId);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }

        [HttpPost]
        public async Task<bool> IsScheduleEnabled(int packageId, string name)
        {
            // This is the only action that uses the scheduler proxy instead of the file service,
            // and its answer is passed straight through.
            return await _proxyProvider.Scheduler.IsScheduleEnabledAsync(packageId, name);
        }

        [HttpPost]
        public async Task ApplyEnableHardQuotaFeature(int packageId)
        {
            // No argument checks happen here; any validation of packageId is left to the file
            // service, whose status is checked as elsewhere.
            int result = await _proxyProvider.Files.ApplyEnableHardQuotaFeatureAsync(packageId);
            if (ApiExceptionHelper.IsError(result))
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
    }
}
