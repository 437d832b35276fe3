namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>A cluster resource as Get-ClusterResource returns it.</summary>
    public class ClusterResource
    {
        public string Name { get; set; }

        public string OwnerGroup { get; set; }

        public string ResourceType { get; set; }

        public string State { get; set; }
    }
}
