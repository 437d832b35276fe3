namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>A storage tier as Get-StorageTier returns it; tiered volumes name theirs "&lt;volume&gt;-Performance"/"-Capacity".</summary>
    public class StorageTier
    {
        public string FriendlyName { get; set; }

        public string UniqueId { get; set; }

        public string ResiliencySettingName { get; set; }

        public string MediaType { get; set; }

        public long Size { get; set; }

        public long FootprintOnPool { get; set; }
    }
}
