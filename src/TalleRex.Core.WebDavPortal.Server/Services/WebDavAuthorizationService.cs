/*
 * Works out what the signed-in user may do on a WebDAV path. HasAccessAsync and
 * HasWriteAccessAsync first strip a leading organization id from the path, then call
 * GetPermissionsAsync. That method takes the path's first segment as the root folder and matches
 * the folder's permission entries against the user's account and security groups. It then adds
 * Office flags based on the user's licenses. Group lists and folder permission maps are cached
 * under keys built from the account id with a ten-minute sliding expiration, so changes made
 * elsewhere can stay unseen until an entry lapses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.WebDav.Core.Security.Authorization.Enums;

namespace TalleRex.Core.WebDavPortal.Server.Services
{
    public class WebDavAuthorizationService : IScopedService
    {
        private readonly Common.IProxyProvider _proxyProvider;
        private readonly IDistributedMemoryCache _cache;
        private readonly ApiAuthManager _authManager;

        public WebDavAuthorizationService(
            Common.IProxyProvider proxyProvider, 
            IDistributedMemoryCache cache,
            ApiAuthManager authManager)
        {
            _proxyProvider = proxyProvider;
            _cache = cache;
            _authManager = authManager;
        }

        /// <summary>
        /// With no user set, both ids fall back to 0, and that zero is still passed to the proxy
        /// calls and used in the cache keys.
        /// </summary>
        private int ItemId => _authManager.User?.OrgItemId ?? 0;
        private int AccountId => _authManager.User?.AccountId ?? 0;

        public async Task<bool> HasAccessAsync(string path)
        {
            // Read or Write on its own is enough for access; the Office and OWA flags never count
            // here.
            path = RemoveLeadingOrgId(path);
            var permissions = await GetPermissionsAsync(path);
            return permissions.HasFlag(WebDavPermissions.Read) || permissions.HasFlag(WebDavPermissions.Write);
        }

        public async Task<bool> HasWriteAccessAsync(string path)
        {
            path = RemoveLeadingOrgId(path);
            var permissions = await GetPermissionsAsync(path);
            return permissions.HasFlag(WebDavPermissions.Write);
        }

        public async Task<WebDavPermissions> GetPermissionsAsync(string path)
        {
            // An empty path is the organization root, for example "/org1" after the id is
            // stripped, and it yields only Read without any folder or license lookup.
            if (string.IsNullOrEmpty(path))
            {
                return WebDavPermissions.Read;
            }

            WebDavPermissions resultPermissions = WebDavPermissions.Empty;

            var rootFolder = GetRootFolder(path);
            
            var userGroups = await GetUserSecurityGroupsAsync();
            var permissions = await GetFolderEsPermissionsAsync(rootFolder);

            // Flags build up across every matching entry, and an Access text such as "ReadWrite"
            // contains both words and so sets both flags.
            foreach (var permission in permissions)
            {
                if (IsMatch(permission, userGroups))
                {
                    if (permission.Access.Contains("read", StringComparison.OrdinalIgnoreCase))
                    {
                        resultPermissions |= WebDavPermissions.Read;
                    }
                    if (permission.Access.Contains("write", StringComparison.OrdinalIgnoreCase))
                    {
                        resultPermissions |= WebDavPermissions.Write;
                    }
                }
            }

            // If any license has the Office365ProfessionalPlus or Office365Business resource
            // group, OfficeReadWrite is added, otherwise OfficeRead. If the license call throws,
            // OwaRead is added instead, and the folder-derived flags are kept either way.
            try
            {
                var licenses = await _proxyProvider.MicrosoftOnline.GetUserO365LicensesAsync(ItemId, AccountId, false, false);
                
                var isProPlus = false;
                foreach (var license in licenses)
                {
                    if (license.ResourceGroups?.Find(el => el.Name == "Office365ProfessionalPlus" || el.Name == "Office365Business") != null)
                    {
                        isProPlus = true;
                        break;
                    }
                }

                resultPermissions |= isProPlus ? WebDavPermissions.OfficeReadWrite : WebDavPermissions.OfficeRead;
            }
            catch
            {
                resultPermissions |= WebDavPermissions.OwaRead;
            }

            return resultPermissions;
        }

        /// <summary>
        /// A user entry matches only when its user account id equals the current AccountId. A group
        /// entry matches when any of the user's groups has its group account id, and an entry
        /// without the relevant id never matches.
        /// </summary>
        private bool IsMatch(TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission permission, IEnumerable<Providers.Base.HostedSolution.ExchangeAccount> userGroups)
        {
            if (!permission.IsGroup)
            {
                if (permission.UserAccointId.HasValue)
                {
                    return permission.UserAccointId.Value == AccountId;
                }
                return false;
            }
            else
            {
                if (permission.GroupAccountId.HasValue)
                {
                    return userGroups.Any(g => g.AccountId == permission.GroupAccountId.Value);
                }
            }
            return false;
        }

        private async Task<IEnumerable<Providers.Base.HostedSolution.ExchangeAccount>> GetUserSecurityGroupsAsync()
        {
            string cacheKey = $"WebDavAuthGroups_{AccountId}";
            // A cached null counts as a miss; a null result from the proxy is stored as an empty
            // array, so it is not fetched again until it expires.
            if (_cache.TryGetValue(cacheKey, out IEnumerable<Providers.Base.HostedSolution.ExchangeAccount> groups) && groups != null)
            {
                return groups;
            }

            var proxyGroups = await _proxyProvider.Organizations.GetSecurityGroupsByMemberAsync(ItemId, AccountId);
            groups = proxyGroups ?? Array.Empty<Providers.Base.HostedSolution.ExchangeAccount>();
            _cache.Set(cacheKey, groups, new MemoryCacheEntryOptions { SlidingExpiration = TimeSpan.FromMinutes(10) });

            return groups;
        }

        private async Task<IEnumerable<TalleRex.EnterpriseServer.Base.HostedSolution.ESPermission>> GetFolderEsPermissionsAsync(string rootFolderName)
        {
            // On a miss, the map for every folder is built at once: one paged call with page size
            // int.MaxValue, then one permission call per folder. Later lookups for any root folder
            // reuse that map.
            string cacheKey = $"WebDavAuthPerms_{AccountId}";
            if (!_cache.TryGetValue(cacheKey, out Dictionary<string, EnterpriseServer.Base.HostedSolution.ESPermission[]> allFolderPermissions) || allFolderPermissions == null)
            {
                allFolderPermissions = new Dictionary<string, EnterpriseServer.Base.HostedSolution.ESPermission[]>();
                var folders = await _proxyProvider.CynedexCloudFolders.GetEnterpriseFoldersPagedAsync(ItemId, false, false, AccountId, "", "", 0, int.MaxValue, false);
                if (folders?.PageItems != null)
                {
                    foreach (var folder in folders.PageItems)
                    {
                        var esp = await _proxyProvider.CynedexCloudFolders.GetEnterpriseFolderPermissionsAsync(ItemId, folder.Name);
                        allFolderPermissions[folder.Name] = esp?.Permissions?.ToArray() ?? Array.Empty<EnterpriseServer.Base.HostedSolution.ESPermission>();
                    }
                }
                _cache.Set(cacheKey, allFolderPermissions, new MemoryCacheEntryOptions { SlidingExpiration = TimeSpan.FromMinutes(10) });
            }

            // The lookup uses the dictionary's default case-sensitive comparer. A folder not in
            // the map yields no entries, which leaves only the license flags.
            if (allFolderPermissions.TryGetValue(rootFolderName, out var perms))
            {
                return perms;
            }
            return Array.Empty<EnterpriseServer.Base.HostedSolution.ESPermission>();
        }

        /// <summary>
        /// With orgId "org1", "/org1/Docs/a.txt" becomes "Docs/a.txt" and "org1" becomes "".
        /// "/other/x" is returned unchanged, leading slash included, because only a match returns
        /// the trimmed text.
        /// </summary>
        private string RemoveLeadingOrgId(string path)
        {
            var orgId = _authManager.User?.OrganizationId;
            if (string.IsNullOrEmpty(orgId))
            {
                return path;
            }

            var p = path.TrimStart('/');
            if (p.StartsWith(orgId + "/"))
            {
                return p.Substring(orgId.Length + 1);
            }
            else if (p == orgId)
            {
                return "";
            }
            return path;
        }

        /// <summary>
        /// The first non-empty segment is returned, so "Docs/a/b.txt" and "/Docs/" both give
        /// "Docs".
        /// </summary>
        private static string GetRootFolder(string path)
        {
            // A path made only of slashes has no segment and yields an empty folder name.
            return path.Split('/', StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
        }
    }
}
