/*
 * An id-and-name pair for one MFA method type.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

public class SecurityComplianceMfaMethodTypeUi
{
    public int Id { get; set; }
    public string? Name { get; set; }
}
