using TalleRex.EnterpriseServer.Base.Servers;

namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The privileged access (PAM) service of a hosted organization with its shadow groups.
/// </summary>
public class PAMServiceModel
{
    public int ServiceId { get; set; }
    public List<ServicePAMShadowGroup>? ShadowGroups { get; set; }
}
