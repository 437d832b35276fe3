namespace TalleRex.EnterpriseServer.Base.System;

/// <summary>
/// What a privileged access request asks for: shadow groups by id, Entra roles and Entra groups by their ids.
/// </summary>
public class PrivilegeIdentities
{
    public List<int> ShadowGroupsIds { get; set; }
    public string[] PimEntraRoleIds { get; set; }
    public string[] PimEntraGroupIds { get; set; }
}
