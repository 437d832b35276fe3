namespace TalleRex.Providers.Base.HostedSolution.ElraLia
{
    /// <summary>The total size in bytes and the number of files of a folder tree.</summary>
    public class FolderStats
    {
        public long SizeInBytes { get; set; }

        public int FilesCount { get; set; }
    }
}
