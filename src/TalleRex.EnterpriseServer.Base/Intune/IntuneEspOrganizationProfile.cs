namespace TalleRex.EnterpriseServer.Base.Intune;

/// <summary>
/// An organization's copy of an ESP profile in Intune, identified by its Graph id, with its group assignments.
/// </summary>
public class IntuneEspOrganizationProfile
{
    public int Id { get; set; }
    public int EspProfileId { get; set; }
    public string GraphId { get; set; }
    public int? OrgItemId { get; set; }
    public List<IntuneEspProfileAssignment> IntuneEspProfileAssignment { get; set; }
}
