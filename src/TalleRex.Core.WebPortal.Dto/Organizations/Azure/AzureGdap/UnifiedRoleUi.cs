/*
 * Pairs a role definition id with its role name.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

public class UnifiedRoleUi 
{
    public string? RoleDefinitionId { get; set; }
    public string? RoleName { get; set; }
}
