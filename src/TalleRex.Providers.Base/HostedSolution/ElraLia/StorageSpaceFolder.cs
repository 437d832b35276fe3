namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>
    /// A folder created on a storage space, with who is told when it fills up and at which
    /// percentage of its quota.
    /// </summary>
    public class StorageSpaceFolder
    {
        public int Id { get; set; }
        public int StorageSpaceId { get; set; }
        public Guid StorageSpaceGuid { get; set; }
        public string AdministratorEmail { get; set; }
        public int? LimitPercent { get; set; }
    }
}
