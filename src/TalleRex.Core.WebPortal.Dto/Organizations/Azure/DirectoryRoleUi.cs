/*
 * Describes a directory role by its template id, display name and description.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure
{
    public class DirectoryRoleUi
    {
        public string RoleTemplateId { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
    }
}
