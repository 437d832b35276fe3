namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// Outcome of one public suffix list sync; Success and Changed are separate, so a sync can succeed
/// without changing the list.
/// </summary>
public class PublicSuffixSyncResult
{
    public bool Success { get; set; }
    public bool Changed { get; set; }
    public string? VersionBefore { get; set; }
    public string? VersionAfter { get; set; }
    public string Message { get; set; } = string.Empty;
    public PublicSuffixListInfo Info { get; set; } = new();
}
