namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// Linked / unlinked / misconfigured extension counts of a tenant.
/// </summary>
public class PbxTenantExtensionStats
{
    public int LinkedCount { get; set; }
    public int UnlinkedCount { get; set; }
    public int UnlinkedMatchableCount { get; set; }
    public int MisconfiguredCount { get; set; }
    public bool LivePbxReachable { get; set; }
}
