/*
 * Holds an organization's name and id plus a pre-created list of issues.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class ServiceOrganizationEntryUi
{
    public string Name { get; set; }
    public int Id { get; set; }

    public List<AclTestIssues> Issues { get; } = new();
}
