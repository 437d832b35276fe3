/*
 * A single tab, GdapPolicy, at 0, which is also the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public enum AzureSecurityTabType
{
    GdapPolicy = 0
}
