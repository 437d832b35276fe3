namespace TalleRex.Providers.Base.OS
{
    /// <summary>
    /// A folder and everything below it as a tree (one node per file or folder, with size and change
    /// time), which a caller compares with another tree to work out the FileSyncActions that make
    /// one folder like the other.
    /// </summary>
    public class FolderGraph
    {
        public string Name { get; set; }

        public string FullName { get; set; }

        public bool IsDirectory { get; set; }

        public long Size { get; set; }

        public DateTime Changed { get; set; }

        public List<FolderGraph> Children { get; set; } = new();
    }
}
