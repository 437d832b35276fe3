namespace TalleRex.Providers.Base.OS
{
    /// <summary>A cloud folder item in an error report: its path and what is wrong with it.</summary>
    public class CloudFilesReportItem
    {
        public string Name { get; set; }

        public string FullPath { get; set; }

        public string Error { get; set; }
    }
}
