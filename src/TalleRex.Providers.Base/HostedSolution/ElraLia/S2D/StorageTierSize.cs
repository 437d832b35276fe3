namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>The sizes a storage tier supports, as Get-StorageTierSupportedSize returns them.</summary>
    public class StorageTierSize
    {
        public long TierSizeMin { get; set; }

        public long TierSizeMax { get; set; }

        public long TierSizeDivisor { get; set; }
    }
}
