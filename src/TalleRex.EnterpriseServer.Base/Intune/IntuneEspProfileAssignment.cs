namespace TalleRex.EnterpriseServer.Base.Intune;

/// <summary>
/// One group that an organization's ESP profile is assigned to.
/// </summary>
public class IntuneEspProfileAssignment
{
    public int Id { get; set; }
    public int EspOrganizationProfileId { get; set; }
    public string GroupId { get; set; }
}
