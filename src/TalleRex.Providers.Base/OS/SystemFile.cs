using System;
using TalleRex.Providers.Base.Web;

namespace TalleRex.Providers.Base.OS
{
    /// <summary>
    /// A file or folder of a server as the file manager and the cloud (shared) folders show it:
    /// its names and paths, size, dates, FSRM quota and share settings, and the WebDAV rules of a
    /// cloud folder.
    /// </summary>
    public class SystemFile
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string FullName { get; set; }

        public bool IsDirectory { get; set; }

        public bool IsEmpty { get; set; }

        public long Size { get; set; }

        public long SizeInBytes { get; set; }

        public string ByteDisplayer { get; set; }

        public DateTime Created { get; set; }

        public DateTime Changed { get; set; }

        public string Url { get; set; }

        public string Domain { get; set; }

        public string RelativeUrl { get; set; }

        public string UncPath { get; set; }

        public string UncRootPath { get; set; }

        public string DriveLetter { get; set; }

        public string DistinguishedName { get; set; }

        public string ResourceName { get; set; }

        public int PackageId { get; set; }

        public string PackageName { get; set; }

        public string HomeFolder { get; set; }

        public string WebSiteVirtDir { get; set; }

        public int FRSMQuotaMB { get; set; }

        public int AccountID { get; set; }

        public QuotaType FsrmQuotaType { get; set; }

        public int LimitPercent { get; set; }

        public string AdministratorEmail { get; set; }

        public bool FolderAbeStatus { get; set; }

        public bool FolderEncryptDataAccessStatus { get; set; }

        public string ExchangeShareAllow { get; set; }

        public string ExchangeShareDeny { get; set; }

        public WebDavFolderRule[] Rules { get; set; }

        public WebDavFolderRule Rule { get; set; }

        public string RuleName { get; set; }

        public string RuleUser { get; set; }

        public string RuleAccess { get; set; }
    }
}
