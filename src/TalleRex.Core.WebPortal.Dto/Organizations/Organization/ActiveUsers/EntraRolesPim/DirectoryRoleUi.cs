/*
 * Names one directory role by its template id, display name and description.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;

public class DirectoryRoleUi
{
    public string RoleTemplateId { get; set; }
    public string DisplayName { get; set; }
    public string Description { get; set; }
}
