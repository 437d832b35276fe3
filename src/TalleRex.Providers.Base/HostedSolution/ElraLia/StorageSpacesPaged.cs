namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>
    /// One page of storage spaces with the number of spaces that match the filter.
    /// </summary>
    public class StorageSpacesPaged
    {
        public int RecordsCount { get; set; }
        public StorageSpace[] Spaces { get; set; }
    }
}
