namespace TalleRex.EnterpriseServer.Base.Azure;

/// <summary>
/// An Entra group or role of an organization whose PIM activation needs authorization.
/// </summary>
public class PimAuthorizationRequiredItem
{
    public int OrgItemId { get; set; }
    public string AccessItemId { get; set; }
    public PimAccessItemType AccessItemType { get; set; }
}
