namespace TalleRex.Providers.Base.OS
{
    /// <summary>One file or directory found by a recursive walk of a folder.</summary>
    public class FileCheckResult
    {
        public string FullName { get; set; }

        public bool IsDirectory { get; set; }
    }
}
