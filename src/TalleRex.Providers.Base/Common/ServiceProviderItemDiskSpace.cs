namespace TalleRex.Providers.Base.Common
{
    public class ServiceProviderItemDiskSpace
    {
        public int ItemId { get; set; }

        /// <summary>Used space in bytes.</summary>
        public long DiskSpace { get; set; }
    }
}
