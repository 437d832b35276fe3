/*
 * Exposes file browsing and editing over HTTP for the signed-in portal user. Apart from the icon
 * stub, each action first reads the current user from the auth manager, checks any incoming path
 * or name with PackagePathResolver, and asks the authorization service for read or write access
 * before calling WebDavManager to list, search, read, upload, move, create or delete resources. An
 * empty path means the user's root, which is built from the folders the proxy provider assigns to
 * the user's login rather than from WebDAV. Resource hrefs are turned into relative paths by
 * cutting off the host and the organization segment, and ContentDetails adds DataTables-style
 * sorting and paging on top. Most actions signal refusal with UnauthorizedAccessException, while
 * the download and upload actions return Unauthorized or Forbid results.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Storage;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using TalleRex.EnterpriseServer.Code.Files;
using TalleRex.WebDav.Core.Config.WebConfigSections.Core;
using TalleRex.WebDav.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace TalleRex.Core.WebDavPortal.Server.Controllers
{
	/// <summary>
	/// Actions are routed as api/FileSystem/ActionName, and [Authorize] turns away unauthenticated
	/// callers before any action body runs.
	/// </summary>
	[ApiController]
	[Authorize]
    [Route("api/[controller]/[action]")]
    public class FileSystemController : ControllerBase,IFileSystemController
    {
        private readonly WebDavManager _webDavManager;
        private readonly AccessTokenManager _tokenManager;
        private readonly IProxyProvider _proxyProvider;
        /// <summary>
        /// Source of the current user; every action except GetFileIcons reads its User first and
        /// refuses the request when it is null.
        /// </summary>
        private readonly ApiAuthManager _authManager;
        private readonly WebDavConfig _config;
        private readonly WebDavAuthorizationService _authorizationService;

		public FileSystemController(WebDavManager webDavManager, 
            AccessTokenManager tokenManager, 
            IProxyProvider proxyProvider,
            ApiAuthManager authManager,
            WebDavConfig config,
            WebDavAuthorizationService authorizationService)
        {
			_webDavManager = webDavManager;
			_tokenManager = tokenManager;
            _proxyProvider = proxyProvider;
            _authManager = authManager;
            _config = config;
            _authorizationService = authorizationService;
        }

        // Rejects any non-empty path that is not a plain relative path.
        private static void RequirePlainPath(string pathPart)
        {
            if (!string.IsNullOrEmpty(pathPart) && !PackagePathResolver.IsPlainRelativePath(pathPart))
                throw new UnauthorizedAccessException("Access denied.");
        }

        /// <summary>
        /// Null is passed on as an empty string, so the name check itself never receives null.
        /// </summary>
        private static void RequirePlainName(string name)
        {
            if (!PackagePathResolver.IsPlainName(name ?? string.Empty))
                throw new UnauthorizedAccessException("Access denied.");
        }

        [HttpPost]
        public async Task<FileItemDto[]> ListFolder(string pathPart)
        {
            var user = _authManager.User ?? throw new UnauthorizedAccessException();
            RequirePlainPath(pathPart);

            // With a path, the caller's read access is checked and the WebDAV folder is listed;
            // with no path, the user's assigned root folders are returned and no per-path check is
            // made.
            if (!string.IsNullOrEmpty(pathPart))
            {
                if (!await _authorizationService.HasAccessAsync(pathPart))
                    throw new UnauthorizedAccessException("Access denied.");

                var resources = await _webDavManager.OpenFolder(pathPart);
                return resources.Select(r => new FileItemDto
                {
                    Name = r.DisplayName,
                    Href = ToRelativePath(r.Href, user.OrganizationId),
                    Size = r.ContentLength,
                    LastModified = r.LastModified,
                    IsFolder = r.IsDirectory
                }).ToArray();
            }
            else
            {
                // Root entries are not WebDAV resources, so they get Size 0 and DateTime.MinValue
                // as placeholders, and their Href is the bare folder name, which the client can
                // send back as pathPart.
                var folders = await _proxyProvider.CynedexCloudFolders.GetUserFoldersAsync(user.Login, false);
                return folders.Select(f => new FileItemDto
                {
                    Name = f.Name,
                    Href = f.Name,
                    Size = 0,
                    LastModified = DateTime.MinValue,
                    IsFolder = true,
                    DriveLetter = f.DriveLetter
                }).ToArray();
            }
        }

        [HttpPost]
        public async Task<bool> HasCloudFolderAccess()
        {
            var currentUser = _authManager.User ?? throw new UnauthorizedAccessException();
            // Passes the result straight through, letting the client decide whether to show the
            // cloud-folder view at all.
            var hasAccess = await _proxyProvider.CynedexCloudFolders.HasAnyFolderAssignedAsync(currentUser.Login);
            return hasAccess;
        }

        [HttpPost]
        public async Task<FileItemDto[]> SearchFiles(string searchValue, string pathPart)
        {
            var user = _authManager.User ?? throw new UnauthorizedAccessException();
            RequirePlainPath(pathPart);

            // An empty pathPart skips the folder access check and hands an empty scope to the
            // search.
            if (!string.IsNullOrEmpty(pathPart) && !await _authorizationService.HasAccessAsync(pathPart))
                throw new UnauthorizedAccessException("Access denied.");

            var resources = await _webDavManager.SearchFiles(user.OrgItemId, pathPart, searchValue, user.Login, true);
            return resources.Select(r => new FileItemDto
            {
                Name = r.DisplayName,
                Href = ToRelativePath(r.Href, user.OrganizationId),
                Size = r.ContentLength,
                LastModified = r.LastModified,
                IsFolder = r.IsDirectory
            }).ToArray();
        }

        [HttpGet]
        public async Task<IActionResult> DownloadFile(string pathPart)
        {
            var user = _authManager.User;
            if (user == null)
                return Unauthorized();

            // Reject anything that is not a plain filesystem path.
            if (string.IsNullOrEmpty(pathPart) || !PackagePathResolver.IsPlainRelativePath(pathPart))
                return Forbid();

            if (!await _authorizationService.HasAccessAsync(pathPart))
                return Forbid();

            // The download name is the last path segment, so "Docs/sub/a.txt" is served as
            // "a.txt"; the whole file is loaded into memory before the response is written.
            var fileName = pathPart.Split('/').Last();
            var bytes = await _webDavManager.GetFileBytes(pathPart);
            return File(bytes, "application/octet-stream", fileName);
        }

        [HttpPost]
        [RequestSizeLimit(500 * 1024 * 1024)] // 500 MB
        public async Task<IActionResult> UploadFiles(string pathPart)
        {
            var auth = _authManager.User;
            if (auth == null)
                return Unauthorized();

            // Reject anything that is not a plain filesystem path.
            if (string.IsNullOrEmpty(pathPart) || !PackagePathResolver.IsPlainRelativePath(pathPart))
                return Forbid();

            // Write access is checked once on the target folder and then applies to every file in
            // the batch.
            var hasWrite = await _authorizationService.HasWriteAccessAsync(pathPart);
            if (!hasWrite)
                return Forbid();

            var results = new List<UploadResultDto>();

            // A file name must be a plain name too; reject the whole batch if
            // any entry is bogus rather than uploading the siblings silently.
            if (Request.Form.Files.Any(file => file != null && !PackagePathResolver.IsPlainName(file.FileName)))
                return Forbid();

            // Each file is buffered fully in memory before upload; with pathPart "Docs/" and a
            // file "r.pdf", the trim-and-join gives "Docs/r.pdf".
            foreach (var file in Request.Form.Files)
            {
                if (file != null)
                {
                    using (var ms = new System.IO.MemoryStream())
                    {
                        await file.CopyToAsync(ms);
                        var targetPath = pathPart.TrimEnd('/') + "/" + file.FileName;
                        await _webDavManager.UploadFile(targetPath, ms.ToArray());
                        // Size and Type come from the multipart part as the client sent it, not
                        // from what WebDAV stored.
                        results.Add(new UploadResultDto
                        {
                            Name = file.FileName,
                            Size = file.Length,
                            Type = file.ContentType
                        });
                    }
                }
            }

            return Ok(new { Files = results });
        }

        [HttpPost]
        public async Task<DeleteResultDto> DeleteFiles(string[] filePaths)
        {
            var user = _authManager.User ?? throw new UnauthorizedAccessException();

            // Reject any path that is not a plain filesystem path and
            // check write permission on each target's parent folder.
            foreach (var item in filePaths)
            {
                // All paths are validated before anything is deleted, so one rejected entry stops
                // the whole request with nothing removed.
                if (string.IsNullOrEmpty(item) || !PackagePathResolver.IsPlainRelativePath(item))
                    throw new UnauthorizedAccessException("Write access denied.");

                // The parent is every segment but the last: "Docs/sub/a.txt" gives "Docs/sub",
                // while a top-level "a.txt" gives an empty string.
                var parentFolder = string.Join('/', item.Split('/').SkipLast(1));
                var hasWrite = await _authorizationService.HasWriteAccessAsync(parentFolder);
                if (!hasWrite)
                    throw new UnauthorizedAccessException("Write access denied.");
            }

            var deleted = new List<string>();
            var errors = new List<string>();

            // Unlike validation, a failure here does not stop the loop: each path lands in either
            // the deleted list or the error list with its exception message.
            foreach (var path in filePaths)
            {
                try
                {
                    await _webDavManager.DeleteResource(path);
                    deleted.Add(path);
                }
                catch (Exception ex)
                {
                    errors.Add(path + ": " + ex.Message);
                }
            }

            return new DeleteResultDto
            {
                DeletedFiles = deleted.ToArray(),
                Errors = errors.ToArray()
            };
        }

        [HttpPost]
        public async Task RenameItem(string pathPart, string newName)
        {
            var user = _authManager.User ?? throw new UnauthorizedAccessException();

            RequirePlainPath(pathPart);
            RequirePlainName(newName);

            // Write access is checked on the item's own path, not on its parent folder as
            // DeleteFiles does.
            var hasWrite = await _authorizationService.HasWriteAccessAsync(pathPart);
            if (!hasWrite)
                throw new UnauthorizedAccessException("Write access denied.");

            await _webDavManager.MoveResource(pathPart, newName);
        }

        [HttpPost]
        public async Task CreateItem(string pathPart)
        {
            var auth = _authManager.User ?? throw new UnauthorizedAccessException();
            RequirePlainPath(pathPart);

            var hasWrite = await _authorizationService.HasWriteAccessAsync(pathPart);
            if (!hasWrite)
                throw new UnauthorizedAccessException("Write access denied.");

            // The choice rests only on whether the last segment has an extension: "Docs/new"
            // becomes a folder and "Docs/new.txt" an empty file, so a name like "v1.2" is also
            // created as a file.
            var lastPart = System.IO.Path.GetExtension(pathPart);
            if (string.IsNullOrEmpty(lastPart))
            {
                await _webDavManager.CreateFolder(pathPart);
            }
            else
            {
                await _webDavManager.UploadFile(pathPart, new byte[0]);
            }
        }

        [HttpPost]
        public async Task<bool> ItemExist(string pathPart, string newItemName)
        {
            if (_authManager.User == null)
                throw new UnauthorizedAccessException();

            RequirePlainPath(pathPart);
            // Leading and trailing slashes are trimmed before the name check, and the same trimmed
            // name is joined below, so "Docs/" with "/a.txt/" tests "Docs/a.txt".
            RequirePlainName(newItemName?.Trim('/'));

            // Unlike ListFolder, an empty pathPart is refused here, so existence can only be
            // tested inside a folder.
            if (string.IsNullOrEmpty(pathPart) || !await _authorizationService.HasAccessAsync(pathPart))
                throw new UnauthorizedAccessException("Access denied.");

            return await _webDavManager.FileExist(pathPart.TrimEnd('/') + "/" + newItemName.Trim('/'));
        }

        [HttpPost]
        public async Task<DataTableResponse> ContentDetails(DataTableRequest request, string pathPart)
        {
            var user = _authManager.User ?? throw new UnauthorizedAccessException();
            RequirePlainPath(pathPart);

            if (!string.IsNullOrEmpty(pathPart) && !await _authorizationService.HasAccessAsync(pathPart))
                throw new UnauthorizedAccessException("Access denied.");

            IEnumerable<WebDavManager.WebDavResource> resources;

            // A non-empty search takes precedence over folder listing, and with neither a search
            // nor a path, the root folders are paged and returned without sorting.
            if (!string.IsNullOrEmpty(request.Search))
            {
                resources = await _webDavManager.SearchFiles(user.OrgItemId, pathPart, request.Search, user.Login, true);
            }
            else if (!string.IsNullOrEmpty(pathPart))
            {
                resources = await _webDavManager.OpenFolder(pathPart);
            }
            else
            {
                var folders = await _proxyProvider.CynedexCloudFolders.GetUserFoldersAsync(user.Login, false);
                var folderItems = folders.Select(f => new FileItemDto
                {
                    Name = f.Name,
                    Href = f.Name,
                    Size = 0,
                    LastModified = DateTime.MinValue,
                    IsFolder = true,
                    DriveLetter = f.DriveLetter
                }).ToList();

                return new DataTableResponse
                {
                    Draw = request.Draw,
                    RecordsTotal = folderItems.Count,
                    RecordsFiltered = folderItems.Count,
                    Data = folderItems.Skip(request.Start).Take(request.Length > 0 ? request.Length : folderItems.Count).ToArray()
                };
            }

            var mapped = resources.Select(r => new FileItemDto
            {
                Name = r.DisplayName,
                Href = !string.IsNullOrEmpty(request.Search) ? ToRelativePath(r.Href, user.OrganizationId) : !string.IsNullOrEmpty(pathPart) ? pathPart.TrimEnd('/') + "/" + r.DisplayName : r.DisplayName,
                Size = r.ContentLength,
                LastModified = r.LastModified,
                IsFolder = r.IsDirectory
            }).ToList();

            // Without a sort column, items keep the order the WebDAV call returned them in, and
            // folders are not moved first.
            IEnumerable<FileItemDto> orderedMapped = mapped;
            if (!string.IsNullOrEmpty(request.SortColumn))
            {
                // Folders always come first regardless of asc/desc direction.
                var folders = mapped.Where(i => i.IsFolder);
                var files = mapped.Where(i => !i.IsFolder);

                folders = ApplySort(folders, request.SortColumn, request.SortDescending);
                files = ApplySort(files, request.SortColumn, request.SortDescending);

                orderedMapped = folders.Concat(files);
            }

            // Filtering happens in the search call itself, so the filtered and total counts are
            // always the same here.
            var total = mapped.Count;
            var data = orderedMapped.Skip(request.Start).Take(request.Length > 0 ? request.Length : total).ToArray();

            return new DataTableResponse
            {
                Draw = request.Draw,
                RecordsTotal = total,
                RecordsFiltered = total,
                Data = data
            };
        }

        /// <summary>
        /// Column names match ignoring case; an unknown column leaves the items in their given
        /// order.
        /// </summary>
        private static IEnumerable<FileItemDto> ApplySort(IEnumerable<FileItemDto> items, string column, bool descending)
        {
            return column.ToLowerInvariant() switch
            {
                "name" => descending ? items.OrderByDescending(i => i.Name) : items.OrderBy(i => i.Name),
                "size" => descending ? items.OrderByDescending(i => i.Size) : items.OrderBy(i => i.Size),
                "lastmodified" => descending ? items.OrderByDescending(i => i.LastModified) : items.OrderBy(i => i.LastModified),
                _ => items
            };
        }

        /// <summary>
        /// Turns an absolute resource URI into a path relative to the organization root, returning
        /// an empty string for a null href.
        /// </summary>
        private static string ToRelativePath(Uri href, string organizationId)
        {
            if (href == null)
                return "";

			var hrefString = href.ToString();
			
            // Find where the host ends, keep only path after host
            var idxHostEnds = hrefString.IndexOf(href.Authority, StringComparison.Ordinal) + href.Authority.Length;
            var path = hrefString.Substring(idxHostEnds);

            // The first whole path segment equal to the organization id is removed, ignoring case,
            // so "/org1/a/b.txt" becomes "/a/b.txt" and then "a/b.txt".
            if (!string.IsNullOrEmpty(organizationId))
            {
                var segment = "/" + organizationId;
                var idx = path.IndexOf(segment, StringComparison.OrdinalIgnoreCase);
                // A match that is followed by anything other than "/" is only a name prefix and
                // the search moves on: with org "org1", "/org12/org1/a" skips "/org12" and becomes
                // "/org12/a"; a match at the very end of the path is accepted.
                while (idx >= 0 && idx + segment.Length < path.Length && path[idx + segment.Length] != '/')
                    idx = path.IndexOf(segment, idx + 1, StringComparison.OrdinalIgnoreCase);
                if (idx >= 0)
                    path = path.Remove(idx, segment.Length);
            }

            return path.TrimStart('/');
        }

        [HttpPost]
        public async Task<ItemSizeDto> ItemSize(string folderName)
        {
            if (_authManager.User == null)
                throw new UnauthorizedAccessException();

            if (string.IsNullOrEmpty(folderName) || !PackagePathResolver.IsPlainRelativePath(folderName))
                throw new UnauthorizedAccessException("Access denied.");

            if (!await _authorizationService.HasAccessAsync(folderName))
                throw new UnauthorizedAccessException("Access denied.");

            try
            {
                // Reports the resource's ContentLength as a string; a missing resource and any
                // exception both produce the same "Not Available" result with Success false.
                var file = await _webDavManager.GetSystemFile(folderName);

                if (file == null)
                    return new ItemSizeDto { Usage = "Not Available", Success = false };

                return new ItemSizeDto { Usage = file.ContentLength.ToString(), Success = true };
            }
            catch
            {
                return new ItemSizeDto { Usage = "Not Available", Success = false };
            }
        }

        [HttpPost]
        public async Task<FolderPermissionsDto> GetPermissions(string pathPart)
        {
            if (_authManager.User == null)
                throw new UnauthorizedAccessException();

            RequirePlainPath(pathPart);

            // A null path is treated as the root, and each flag is tested on its own, so a path
            // can be writable without being editable in OWA.
            var permissions = await _authorizationService.GetPermissionsAsync(pathPart ?? "");

            return new FolderPermissionsDto
            {
                CanRead = permissions.HasFlag(WebDav.Core.Security.Authorization.Enums.WebDavPermissions.Read),
                CanWrite = permissions.HasFlag(WebDav.Core.Security.Authorization.Enums.WebDavPermissions.Write),
                CanOwaEdit = permissions.HasFlag(WebDav.Core.Security.Authorization.Enums.WebDavPermissions.OwaEdit)
            };
        }
		
        [HttpPost]
        public Task<FileIconConfigDto> GetFileIcons()
        {
            // Returns an empty icon configuration at once with no I/O, so the client falls back to
            // its own icons.
            return Task.FromResult(new FileIconConfigDto
            {
                Icons = Array.Empty<FileIconEntry>(),
                DefaultPath = null,
                FolderPath = null,
                PersonalFolderPath = null
            });
        }
			
    }
}
