/*
 * Three tenant modes numbered 0 to 2; CreateNewTenant is the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;

public enum NewTenantMode
{
	CreateNewTenant = 0,
	AttachExistingTenant = 1,
	AttachExternalTenant = 2
}
