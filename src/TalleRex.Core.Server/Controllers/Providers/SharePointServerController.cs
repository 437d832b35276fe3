/*
 * Exposes the provider's site, backup, temporary-file, web-part package, user and group operations
 * as HTTP actions that need an authenticated caller and accept only POST. Each action forwards its
 * bound arguments unchanged to an ISharePointServer and returns the provider's result unchanged.
 * The base class resolves the provider on the first action call, and a field caches it for the
 * rest of the controller instance. The controller adds no validation, translation or error
 * handling of its own, so exceptions from the provider propagate to the ASP.NET Core pipeline.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.SharePoint;
using System;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Every action requires an authenticated user. The route template yields paths made of the
    /// controller name without its Controller suffix, a slash, and the method name.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class SharePointServerController : ApiControllerBase
    {
        /// <summary>
        /// Stays null until Provider is first read, and then holds the resolved provider so later
        /// calls on this instance reuse it.
        /// </summary>
        private ISharePointServer _provider;
        public SharePointServerController(IServiceProvider serviceProvider) : base(serviceProvider) { }
        /// <summary>
        /// If GetProvider returns null, the field stays null and the next read calls GetProvider
        /// again, because ?? skips resolution only when a non-null value is cached.
        /// </summary>
        private ISharePointServer Provider => _provider ?? (_provider = GetProvider<ISharePointServer>());


        [HttpPost]
        public void ExtendVirtualServer(SharePointSite site)
        {
            Provider.ExtendVirtualServer(site);
        }

        [HttpPost]
        public void UnextendVirtualServer(string url, bool deleteContent)
        {
            Provider.UnextendVirtualServer(url, deleteContent);
        }

        /// <summary>
        /// The string the provider returns for the backup is passed back as the body, and zipBackup
        /// is forwarded without being read here.
        /// </summary>
        [HttpPost]
        public string BackupVirtualServer(string url, string fileName, bool zipBackup)
        {
            return Provider.BackupVirtualServer(url, fileName, zipBackup);
        }

        [HttpPost]
        public void RestoreVirtualServer(string url, string fileName)
        {
            Provider.RestoreVirtualServer(url, fileName);
        }

        /// <summary>
        /// offset and length reach the provider exactly as bound, with no range check in the
        /// controller. The byte array goes back as the response body, which a JSON formatter writes
        /// as a base64 string.
        /// </summary>
        [HttpPost]
        public byte[] GetTempFileBinaryChunk(string path, long offset, int length)
        {
            return Provider.GetTempFileBinaryChunk(path, offset, length);
        }

        /// <summary>
        /// The chunk arrives as a bound byte array and is forwarded as received, even when it is
        /// empty or null. The provider's string result is returned unchanged.
        /// </summary>
        [HttpPost]
        public string AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk)
        {
            return Provider.AppendTempFileBinaryChunk(fileName, path, chunk);
        }

        [HttpPost]
        public string[] GetInstalledWebParts(string url)
        {
            return Provider.GetInstalledWebParts(url);
        }

        [HttpPost]
        public void InstallWebPartsPackage(string url, string packageName)
        {
            Provider.InstallWebPartsPackage(url, packageName);
        }

        [HttpPost]
        public void DeleteWebPartsPackage(string url, string packageName)
        {
            Provider.DeleteWebPartsPackage(url, packageName);
        }

        [HttpPost]
        public bool UserExists(string username)
        {
            return Provider.UserExists(username);
        }

        [HttpPost]
        public string[] GetUsers()
        {
            return Provider.GetUsers();
        }

        /// <summary>
        /// Users and groups use the SystemUser and SystemGroup types from the provider base OS
        /// namespace, not types declared for this controller.
        /// </summary>
        [HttpPost]
        public TalleRex.Providers.Base.OS.SystemUser GetUser(string username)
        {
            // A null user from the provider is returned as is, and ASP.NET Core's default
            // formatters send that as 204 No Content rather than as an error.
            return Provider.GetUser(username);
        }

        [HttpPost]
        public void CreateUser(TalleRex.Providers.Base.OS.SystemUser user)
        {
            Provider.CreateUser(user);
        }

        [HttpPost]
        public void UpdateUser(TalleRex.Providers.Base.OS.SystemUser user)
        {
            Provider.UpdateUser(user);
        }

        [HttpPost]
        public void ChangeUserPassword(string username, string password)
        {
            // The password is forwarded as received; this controller neither stores nor alters it.
            Provider.ChangeUserPassword(username, password);
        }

        [HttpPost]
        public void DeleteUser(string username)
        {
            Provider.DeleteUser(username);
        }

        [HttpPost]
        public bool GroupExists(string groupName)
        {
            return Provider.GroupExists(groupName);
        }

        [HttpPost]
        public string[] GetGroups()
        {
            return Provider.GetGroups();
        }

        [HttpPost]
        public TalleRex.Providers.Base.OS.SystemGroup GetGroup(string groupName)
        {
            return Provider.GetGroup(groupName);
        }

        [HttpPost]
        public void CreateGroup(TalleRex.Providers.Base.OS.SystemGroup group)
        {
            Provider.CreateGroup(group);
        }

        [HttpPost]
        public void UpdateGroup(TalleRex.Providers.Base.OS.SystemGroup group)
        {
            Provider.UpdateGroup(group);
        }

        [HttpPost]
        public void DeleteGroup(string groupName)
        {
            Provider.DeleteGroup(groupName);
        }


    }
}
