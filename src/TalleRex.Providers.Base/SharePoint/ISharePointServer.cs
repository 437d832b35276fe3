using TalleRex.Providers.Base.OS;

namespace TalleRex.Providers.Base.SharePoint
{
    /// <summary>
    /// SharePoint on a web server: sites extended over virtual servers, their backups, web part
    /// packages, and the users and groups of the server.
    /// </summary>
    public interface ISharePointServer
    {
        void ExtendVirtualServer(SharePointSite site);

        void UnextendVirtualServer(string url, bool deleteContent);

        /// <summary>Backs the site up to fileName and returns the path of the backup file.</summary>
        string BackupVirtualServer(string url, string fileName, bool zipBackup);

        void RestoreVirtualServer(string url, string fileName);

        byte[] GetTempFileBinaryChunk(string path, long offset, int length);

        /// <summary>Appends the chunk to the temp file and returns the file's path.</summary>
        string AppendTempFileBinaryChunk(string fileName, string path, byte[] chunk);

        string[] GetInstalledWebParts(string url);

        void InstallWebPartsPackage(string url, string packageName);

        void DeleteWebPartsPackage(string url, string packageName);

        bool UserExists(string username);

        string[] GetUsers();

        SystemUser GetUser(string username);

        void CreateUser(SystemUser user);

        void UpdateUser(SystemUser user);

        void ChangeUserPassword(string username, string password);

        void DeleteUser(string username);

        bool GroupExists(string groupName);

        string[] GetGroups();

        SystemGroup GetGroup(string groupName);

        void CreateGroup(SystemGroup group);

        void UpdateGroup(SystemGroup group);

        void DeleteGroup(string groupName);
    }
}
