namespace TalleRex.Providers.Base.HostedSolution
{
    // A folder from an EWS folder sync, by its id.
    public class EwsFolderChange
    {
        public string FolderId { get; set; }
        public EwsFolder Folder { get; set; }
    }
}
