namespace TalleRex.EnterpriseServer.Base.Intune;

/// <summary>
/// An app of the catalogue as published to one organization: its Intune app id and the groups it
/// is assigned to (required, and Company Portal).
/// </summary>
public class IntuneAppOrg
{
    public int Id { get; set; }
    public int OrgItemId { get; set; }
    public int IntuneAppId { get; set; }
    public Guid AppId { get; set; }
    public Guid AssignedGroupId { get; set; }
    public Guid CompanyPortalGroupId { get; set; }
    public DateTimeOffset LastUpdated { get; set; }
}
