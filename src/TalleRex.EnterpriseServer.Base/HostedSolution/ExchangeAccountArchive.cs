namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// An archive file kept for an account (a mailbox export or an eDiscovery result), on disk or in
/// Azure blob storage.
/// </summary>
public class ExchangeAccountArchive
{
    public int Id { get; set; }
    public int AccountId { get; set; }
    public string Name { get; set; }
    public string ArchivePath { get; set; }
    public DateTime Date { get; set; }
    public long? Size { get; set; }
    public bool IsAzureBlobLocation { get; set; }
    public bool IsMetadataUnavailable { get; set; }
    public ExchangeAccountArchiveType Type { get; set; }
}
