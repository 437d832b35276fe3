namespace TalleRex.EnterpriseServer.Base.Intune;

/// <summary>
/// An Intune app deployed to an organization, with the Entra groups it is assigned through.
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
