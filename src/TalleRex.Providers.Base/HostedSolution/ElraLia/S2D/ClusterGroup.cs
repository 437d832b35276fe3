namespace TalleRex.Providers.Base.HostedSolution.ElraLia.S2D
{
    /// <summary>A cluster group as Get-ClusterGroup returns it; GroupType "FileServer" marks a file server role.</summary>
    public class ClusterGroup
    {
        public string Name { get; set; }

        public string GroupType { get; set; }

        public string OwnerNode { get; set; }

        public string State { get; set; }
    }
}
