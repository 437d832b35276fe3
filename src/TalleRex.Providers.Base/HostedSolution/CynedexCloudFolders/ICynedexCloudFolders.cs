using TalleRex.Providers.Base.Web;

namespace TalleRex.Providers.Base.HostedSolution.CynedexCloudFolders
{
    /// <summary>Cloud folders of organizations on a file server, shared over WebDAV sites.</summary>
    public interface ICynedexCloudFolders
    {
        /// <summary>Replaces the WebDAV rules of the folder; false when they could not be set.</summary>
        bool SetFolderWebDavRules(string organizationId, string folder, string storageDomain, WebDavFolderRule[] rules);

        WebDavFolderRule[] GetFolderWebDavRules(string organizationId, string folder, string storageDomain);

        bool CheckFileServicesInstallation();

        void MoveFolder(string oldPath, string newPath);

        bool SiteExists(string siteId);

        bool VirtualDirectoryExists(string siteId, string directory);

        void DeleteVirtualDirectory(string siteId, string directory);

        /// <summary>Removes every WebDAV rule of the folder.</summary>
        void DeleteAllWebDavRules(string organizationId, string folder, string storageDomain);
    }
}
