namespace TalleRex.Providers.Base.OS
{
    /// <summary>One entry of an SMB share's access list, as Get-SmbShareAccess returns it.</summary>
    public class ShareAccessPermission
    {
        public string AccountName { get; set; }

        public ShareAccessRight AccessRight { get; set; }

        public string AccessControlType { get; set; }
    }
}
