namespace TalleRex.Core.WebPortal.Dto.Organizations.Rds;

/// <summary>
/// A user's session on an RDS host. SessionState is the provider's state without its prefix (e.g.
/// "STATE_ACTIVE" shows as "ACTIVE"); UnifiedSessionId and HostServer address the session for log-off
/// and messages.
/// </summary>
public class RdsUserSessionUi
{
    public string UserName { get; set; }
    public string SamAccountName { get; set; }
    public string DomainName { get; set; }
    public bool IsVip { get; set; }
    public string HostServer { get; set; }
    public string UnifiedSessionId { get; set; }
    public string SessionState { get; set; }
    public int ItemId { get; set; }
    public string CollectionName { get; set; }
}
