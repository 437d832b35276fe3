/*
 * Ties an organization item to its package and owning user. The name strings start empty rather
 * than null, while OrganizationId stays nullable.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class HostedOrgUi
{
    public int OrgItemId { get; set; }
    public string Name { get; set; } = string.Empty;
    public string? OrganizationId { get; set; }
    public int PackageId { get; set; }
    public string PackageName { get; set; } = string.Empty;
    public int UserId { get; set; }
    public string UserName { get; set; } = string.Empty;
    public bool IsDefault { get; set; }
}
