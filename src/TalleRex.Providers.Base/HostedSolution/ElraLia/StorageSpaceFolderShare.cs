namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>An SMB share of a storage space folder: share name, local path and UNC path (\\fqdn\name).</summary>
    public class StorageSpaceFolderShare
    {
        public string Name { get; set; }

        public string Path { get; set; }

        public string UncPath { get; set; }
    }
}
