namespace TalleRex.EnterpriseServer.Base.PBX;

/// <summary>
/// An Exchange organization that can be linked to a PBX tenant.
/// </summary>
public class PbxAvailableOrg
{
    public int OrgItemId { get; set; }
    public string? Name { get; set; }
}
