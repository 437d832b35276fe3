namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>A storage pool as Get-StoragePool returns it.</summary>
    public class StoragePool
    {
        public string FriendlyName { get; set; }

        public string UniqueId { get; set; }

        public string HealthStatus { get; set; }

        public long Size { get; set; }

        public long AllocatedSize { get; set; }
    }
}
