namespace TalleRex.Providers.Base.OS
{
    /// <summary>A file's path and its whole content, as GetFilesByPaths returns them (the file manager zips them up under Path).</summary>
    public class SystemFileData
    {
        public string Path { get; set; }

        public byte[] Data { get; set; }
    }
}
