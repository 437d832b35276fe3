namespace TalleRex.Providers.Base.Core
{
    /// <summary>
    /// An installer log file: its name and text.
    /// </summary>
    public class InstallerLogEntry
    {
        public string Name { get; set; }
        public string Content { get; set; }
    }
}
