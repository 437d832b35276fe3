using TalleRex.Providers.Base.OS;

namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>
    /// A storage space: a quota-limited folder on a storage volume of a file service, offered to
    /// the resource groups of its level.
    /// </summary>
    public class StorageSpace
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ServiceId { get; set; }
        public string ServiceName { get; set; }
        public int LevelId { get; set; }
        public int VolumeId { get; set; }
        public string VolumeName { get; set; }
        public string Path { get; set; }
        public bool IsUsed { get; set; }
        public bool IsDisabled { get; set; }
        public long FsrmQuotaSizeBytes { get; set; }
        public QuotaType FsrmQuotaType { get; set; }
        public long UsedSizeBytes { get; set; }
        public long DiskFreeSpaceInBytes { get; set; }
        public long ActuallyUsedInBytes { get; set; }
    }
}
