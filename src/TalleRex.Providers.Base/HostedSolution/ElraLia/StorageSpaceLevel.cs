namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>
    /// A storage space level: a named tier that storage spaces belong to.
    /// </summary>
    public class StorageSpaceLevel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }
}
