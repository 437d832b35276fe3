/*
 * Wraps the unified roles granted; the array itself may be null.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

public class AccessDetailsUi
{
    public UnifiedRoleUi[]? UnifiedRoles { get; set; }
}
