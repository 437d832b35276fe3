namespace TalleRex.Providers.Base.HostedSolution
{
    // A mailbox folder read through EWS, recreated in a PST export.
    public class EwsFolder
    {
        public string FolderId { get; set; }
        public string ParentFolderId { get; set; }
        public string DisplayName { get; set; }
        public string FolderClass { get; set; }
    }
}
