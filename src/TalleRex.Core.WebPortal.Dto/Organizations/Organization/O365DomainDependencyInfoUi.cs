/*
 * One object that depends on a domain, named by id, type, display name and email or UPN.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class O365DomainDependencyInfoUi
{
    public string? Id { get; set; }
    public string? Type { get; set; }
    public string? DisplayName { get; set; }
    public string? EmailOrUpn { get; set; }
}
