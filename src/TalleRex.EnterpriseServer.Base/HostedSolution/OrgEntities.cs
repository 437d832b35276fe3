using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The accounts of one organization, as id/name pairs, for pickers that span organizations.
/// </summary>
public class OrgEntities
{
    public int OrgItemId { get; set; }
    public string OrgItemName { get; set; }
    public IntKeyValue[] Entities { get; set; }
}
