namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: intune compliance agentless profile.
/// </summary>
public class IntuneComplianceAgentlessProfile : IntuneComplianceProfileBase
{
    public int OrgItemId { get; set; }
    public IntuneDeviceOwnershipType? Ownership { get; set; }
}
