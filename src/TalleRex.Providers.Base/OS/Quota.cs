namespace TalleRex.Providers.Base.OS
{
    /// <summary>
    /// The FSRM quota of a folder: its limit and usage in MB (Usage -1 when FSRM gave none), the
    /// usage in bytes, how it is enforced, and the free space of the folder's drive.
    /// </summary>
    public class Quota
    {
        public int Size { get; set; }

        public QuotaType QuotaType { get; set; }

        public int Usage { get; set; }

        public long UsageInBytes { get; set; }

        public long DiskFreeSpaceInBytes { get; set; }
    }
}
