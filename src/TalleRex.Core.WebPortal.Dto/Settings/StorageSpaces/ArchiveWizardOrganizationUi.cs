/*
 * Tracks an organization in an archive wizard by its ids, name, user, package and storage space,
 * with a steps-done count and its text.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

public sealed class ArchiveWizardOrganizationUi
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
