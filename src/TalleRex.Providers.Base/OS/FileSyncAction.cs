namespace TalleRex.Providers.Base.OS
{
    /// <summary>One step of a folder synchronisation, as OperatingSystem/ExecuteSyncActions runs them in order.</summary>
    public class FileSyncAction
    {
        public FileSyncActionType ActionType { get; set; }

        /// <summary>The file copied from (Copy only).</summary>
        public string SourcePath { get; set; }

        public string DestinationPath { get; set; }
    }
}
