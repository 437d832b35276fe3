namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// An organization in the archive wizard: who owns it, in which space, and how many wizard steps are done.
/// </summary>
public class ArchiveWizardOrg
{
    public int ItemId { get; set; }
    public string OrganizationId { get; set; }
    public string OrganizationName { get; set; }
    public int UserId { get; set; }
    public int PackageId { get; set; }
    public int StepsDone { get; set; }
    public string StepsDoneText { get; set; }
    public int StorageSpaceId { get; set; }
}
