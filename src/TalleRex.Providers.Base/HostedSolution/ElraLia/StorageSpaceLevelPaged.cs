namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>
    /// One page of storage space levels with the number of levels that match the filter.
    /// </summary>
    public class StorageSpaceLevelPaged
    {
        public int RecordsCount { get; set; }
        public StorageSpaceLevel[] Levels { get; set; }
    }
}
