namespace TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery
{
    // The outcome of one time-boxed chunk of a PST search; the caller sums the deltas and calls again until IsComplete.
    public class PstSearchChunkResult
    {
        public int ItemsScannedDelta { get; set; }
        public int ItemsMatchedDelta { get; set; }
        public bool IsComplete { get; set; }
    }
}
