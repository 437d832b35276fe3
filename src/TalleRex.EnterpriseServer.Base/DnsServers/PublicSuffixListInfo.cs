namespace TalleRex.EnterpriseServer.Base.DnsServers;

/// <summary>
/// State of the public suffix list in use: where it comes from, its version, and the rule counts
/// kept separately for ICANN, private and local rules.
/// </summary>
public class PublicSuffixListInfo
{
    public string SourceUrl { get; set; } = string.Empty;
    public string? Version { get; set; }
    public string? Commit { get; set; }
    public int IcannRuleCount { get; set; }
    public int PrivateRuleCount { get; set; }
    public int LocalRuleCount { get; set; }
    /// <summary>
    /// Null when no sync has been recorded.
    /// </summary>
    public DateTime? SyncedUtc { get; set; }
    public string? SyncedBy { get; set; }
    public bool IsEmbeddedSeed { get; set; }
    public bool CanSync { get; set; }
}
