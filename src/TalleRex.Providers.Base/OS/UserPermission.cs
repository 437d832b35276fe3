namespace TalleRex.Providers.Base.OS
{
    /// <summary>The NTFS read/write access of one account on a folder.</summary>
    public class UserPermission
    {
        public string AccountName { get; set; }

        public string DisplayName { get; set; }

        public bool Read { get; set; }

        public bool Write { get; set; }
    }
}
