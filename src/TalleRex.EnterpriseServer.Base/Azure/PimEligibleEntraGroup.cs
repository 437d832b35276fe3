namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// An Entra group that an organization's users may request PIM access to.
/// </summary>
public class PimEligibleEntraGroup
{
    public int Id { get; set; }
    public int OrgItemId { get; set; }
    public string GroupId { get; set; }
    public string GroupDisplayName { get; set; }
}
