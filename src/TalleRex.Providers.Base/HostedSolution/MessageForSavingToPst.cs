namespace TalleRex.Providers.Base.HostedSolution
{
    // One exported mailbox item to add to a PST folder (MSG data, or vCard data for contacts).
    public class MessageForSavingToPst
    {
        public string MessageId { get; set; }
        public string FolderId { get; set; }
        public string FolderClass { get; set; }
        public string MessageClass { get; set; }
        public bool IsMapiMessage { get; set; }
        public byte[] Message { get; set; }
    }
}
