/*
 * Turns the signed-in user's browse, search and file requests into cloud-folder proxy calls and
 * returns the results as WebDavResource items. Listing and search results are converted item by
 * item. Each item's display name is taken from its href, and items whose name matches a configured
 * ignore pattern are then dropped. Create, delete and rename send the raw path on unchanged and
 * decide the target only by counting its trimmed segments. Every operation reads the current user
 * from the auth manager per call; some members dereference User directly and others use a
 * null-conditional login.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Providers.Base.OS;
using FileToIgnore = TalleRex.WebDav.Core.Config.WebConfigSections.Core.FileToIgnore;
using WebDavConfig = TalleRex.WebDav.Core.Config.WebConfigSections.Core.WebDavConfig;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Extensions;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    /// <summary>
    /// File and folder operations for the signed-in user. A one-segment path is an enterprise
    /// folder handled by org item id; deeper paths go through the user's login.
    /// </summary>
    public class WebDavManager : IScopedService
    {
        /// <summary>
        /// Holds the FilesToIgnore patterns that FilterResult applies to listing and search
        /// results.
        /// </summary>
        private readonly WebDavConfig _config;
        private readonly IProxyProvider _proxyProvider;
        private readonly ApiAuthManager _auth;

        public WebDavManager(
            IProxyProvider proxyProvider, 
            ApiAuthManager auth, 
            WebDavConfig config
        )
        {
            _proxyProvider = proxyProvider;
            _auth = auth;
            _config = config;
        }

        /// <summary>
        /// A null, empty or whitespace path lists the user's top-level folders without the ignore
        /// filter; any other path lists that folder's children and filters them.
        /// </summary>
        public async Task<IEnumerable<WebDavResource>> OpenFolder(string pathPart)
        {

            if (string.IsNullOrWhiteSpace(pathPart))
            {
                // Reads User without a null check, unlike the upload and file lookups further
                // down.
                var folders = await _proxyProvider.CynedexCloudFolders.GetUserFoldersAsync(_auth.User.Login, false);
                return folders.Select(x =>
                {
                    var resource = new WebDavResource();
                    // SetHref also works out BaseUri, which DisplayName later relies on.
                    resource.SetHref(new Uri(x.Url));
                    // Top-level folder Size is in megabytes, so 5 becomes 5242880 bytes; child
                    // items are already in bytes.
                    resource.ContentLength = x.Size * 1024 * 1024;
                    resource.IsDirectory = true;
                    return resource;
                });
            }
            else
            {
                // Browsing uses forward slashes while search below uses backslashes.
                pathPart = pathPart.Replace("\\", "/");
                var systemFiles = await _proxyProvider.CynedexCloudFolders.GetFolderChildItemsAsync(_auth.User.Login, pathPart);
                var result = systemFiles.Select(file =>
                {
                    var resource = new WebDavResource();
                    resource.SetHref(new Uri(file.Url));
                    resource.ContentLength = file.Size;
                    resource.LastModified = file.Changed;
                    resource.IsDirectory = file.IsDirectory;
                    return resource;
                });
                return FilterResult(result);
            }
        }

        /// <summary>
        /// The itemId comes from the caller and is passed straight to the search, while the folder
        /// list is still read for the signed-in login.
        /// </summary>
        public async Task<IEnumerable<WebDavResource>> SearchFiles(int itemId, string pathPart, string searchValue, string uesrPrincipalName, bool recursive)
        {
            // A null search value becomes the wildcard "*", so a missing term matches every name.
            searchValue = searchValue ?? "*";
            
            pathPart = (pathPart ?? string.Empty).Replace("/", "\\");

            if (string.IsNullOrWhiteSpace(pathPart))
            {
                var folders = await _proxyProvider.CynedexCloudFolders.GetUserFoldersAsync(_auth.User.Login, false);
                var folderNames = folders.Select(x => x.Name).ToList();
                // The empty name first lets the search include the root as well as each user
                // folder.
                folderNames.Insert(0, string.Empty);

                // One search call covers the root and every user folder instead of one call per
                // folder.
                var systemFiles = await _proxyProvider.CynedexCloudFolders.SearchFilesAsync(itemId, folderNames.ToArray(), searchValue, uesrPrincipalName, recursive);
                var result = systemFiles.Select(ConvertSystemFileToHierarchyItem);
                return FilterResult(result);
            }
            else
            {
                // A non-empty path searches only that folder, already converted to backslashes.
                var result = (await _proxyProvider.CynedexCloudFolders.SearchFilesAsync(itemId, new[] { pathPart }, searchValue, uesrPrincipalName, recursive)).Select(ConvertSystemFileToHierarchyItem);
                return FilterResult(result);
            }
        }

        /// <summary>
        /// Drops items whose display name matches any ignore pattern; each item is removed at most
        /// once.
        /// </summary>
        private IEnumerable<WebDavResource> FilterResult(IEnumerable<WebDavResource> items)
        {
            var resultItems = items.ToList();

            // Loops over a copy of the list so that removing from resultItems does not change the
            // collection being enumerated.
            foreach (var resource in resultItems.ToList())
            {
                foreach (var item in _config.FilesToIgnore)
                {
                    // Patterns are compiled per item and per rule, so cost grows with both counts.
                    var regex = new Regex(item.Regex);
                    // Leading and trailing slashes are trimmed so folder names match like file
                    // names.
                    var match = regex.Match(resource.DisplayName.Trim('/'));
                    if (match.Success && resultItems.Contains(resource))
                    {
                        resultItems.Remove(resource);
                        break;
                    }
                }
            }

            return resultItems;
        }

        private string GetUrl(string domain)
        {
            return "https://" + domain;
        }

        /// <summary>
        /// Builds the href from the file's domain, the organisation id (empty when null) and the
        /// relative URL with backslashes turned into slashes, so "Docs\a.txt" ends up as the
        /// "Docs/a.txt" part of the link.
        /// </summary>
        private WebDavResource ConvertSystemFileToHierarchyItem(SystemFile file)
        {
            var systemUrl = new Uri(GetUrl(file.Domain));
            var resource = new WebDavResource();
            resource.SetHref(systemUrl.Append(_auth.User.OrganizationId ?? "").Append(file.RelativeUrl.Replace("\\", "/")));
            resource.LastModified = file.Changed;
            resource.ContentLength = file.Size;
            resource.IsDirectory = file.IsDirectory;
            return resource;
        }

        /// <summary>
        /// With no signed-in user the null-conditional passes a null login to the proxy.
        /// </summary>
        public async Task UploadFile(string path, byte[] bytes)
        {
            await _proxyProvider.CynedexCloudFolders.UploadFileAsync(_auth.User?.Login, path, bytes);
        }

        public async Task<bool> FileExist(string filePath)
        {
            var result = await _proxyProvider.CynedexCloudFolders.FileExistAsync(_auth.User?.Login, filePath);
            return result;
        }

        public async Task<byte[]> GetFileBytes(string filePath)
        {
            var result = await _proxyProvider.CynedexCloudFolders.GetFileBytesAsync(_auth.User?.Login, filePath);
            return result;
        }

        public async Task<WebDavResource> GetResource(string filePath)
        {
            // Unlike GetSystemFile, a failed lookup here propagates to the caller.
            var systemFile = await _proxyProvider.CynedexCloudFolders.GetFileAsync(_auth.User?.Login, filePath);
            return ConvertSystemFileToHierarchyItem(systemFile);
        }

        public async Task DeleteResource(string path)
        {
            // "/Docs/" gives one part and acts on the enterprise folder itself, deleting it for
            // the whole organisation.
            var parts = path.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 1)
            {
                // The folder name is the trimmed segment, but for deeper paths the untrimmed path
                // below is passed on as received.
                await _proxyProvider.CynedexCloudFolders.DeleteEnterpriseFolderAsync(_auth.User.OrgItemId, parts[0]);
            }
            else
            {
                // Passes the whole path, slashes included, keyed by login rather than org item id.
                await _proxyProvider.CynedexCloudFolders.DeleteItemAsync(_auth.User.Login, path);
            }
        }

        public async Task MoveResource(string path, string newName)
        {
            // Renaming a one-segment path renames the enterprise folder; newName is passed as is.
            var parts = path.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 1)
            {
                await _proxyProvider.CynedexCloudFolders.RenameEnterpriseFolderAsync(_auth.User.OrgItemId, parts[0], newName);
            }
            else
            {
                // newName is forwarded unchanged for nested items as well.
                await _proxyProvider.CynedexCloudFolders.RenameItemAsync(_auth.User.Login, path, newName);
            }
        }

        public async Task CreateFolder(string path)
        {
            var parts = path.Trim('/').Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 1)
            {
                // New top-level folders are created with zero size and no quota.
                await _proxyProvider.CynedexCloudFolders.CreateEnterpriseFolderAsync(_auth.User.OrgItemId, parts[0], 0, QuotaType.NoQuota, false, "");
            }
            else
            {
                // Intermediate folders are not created here; the full path goes to the proxy in
                // one call.
                await _proxyProvider.CynedexCloudFolders.CreateSubFolderAsync(_auth.User.Login, path);
            }
        }

        public async Task<WebDavResource> GetSystemFile(string path)
        {
            // Any failure, including a missing file, returns null instead of throwing.
            try
            {
                var systemFile = await _proxyProvider.CynedexCloudFolders.GetFileAsync(_auth.User?.Login, path);
                return ConvertSystemFileToHierarchyItem(systemFile);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Holds a listing or search entry. BaseUri is set only through SetHref, and DisplayName is
        /// recomputed from Href on each read, so SetHref must be called before DisplayName is read.
        /// </summary>
        public class WebDavResource
        {
            public string DisplayName
            {
                get
                {
                    // Strips the base part and any trailing slash, then URL-decodes the last
                    // segment, so ".../My%20File.txt" shows as "My File.txt".
                    var path = Href.ToString().Trim('/').Replace(BaseUri.ToString().Trim('/'), "");
                    // Removes at most one trailing slash left after the base part is stripped.
                    path = Regex.Replace(path, @"\/$", "");
                    return System.Web.HttpUtility.UrlDecode(path.Split('/').Last());
                }
            }

            public Uri Href { get; private set; }
            public Uri BaseUri { get; private set; }

            public long ContentLength { get; set; }

            public DateTime LastModified { get; set; }
            public bool IsDirectory { get; set; }

            public void SetHref(Uri href)
            {
                Href = href;
                var hrefString = href.ToString().TrimEnd('/');
                // Removes as many trailing characters as the last segment is long, which keeps the
                // slash before it.
                var baseUrl = hrefString.Remove(hrefString.Length - hrefString.Split('/').Last().Length);
                BaseUri = new Uri(baseUrl);
            }
        }
    }


    /// <summary>
    /// Format strings that prefix an id with a letter, so formatting 5 with CLOUD_FOLDERS_ID_FORMAT
    /// gives "C5" and with SHAREPOINT_ONLINE_ID_FORMAT gives "S5".
    /// </summary>
    public class DriveMappingConsts
    {
        public const string CLOUD_FOLDERS_ID_FORMAT = "C{0}";

        public const string SHAREPOINT_ONLINE_ID_FORMAT = "S{0}";
    }
}
