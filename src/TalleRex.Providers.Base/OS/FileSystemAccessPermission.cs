using TalleRex.Providers.Base.Common.Attributes;

namespace TalleRex.Providers.Base.OS
{
    /// <summary>
    /// One NTFS access rule of a path, read from the rules Get-Acl gives (IdentityReference is the
    /// account); FileSystemRights is the rights text, for example "ReadAndExecute, Synchronize".
    /// </summary>
    public class FileSystemAccessPermission
    {
        [PsObjectProperty("IdentityReference")]
        public string AccountName { get; set; }

        public string FileSystemRights { get; set; }

        public string AccessControlType { get; set; }

        public bool IsInherited { get; set; }
    }
}
