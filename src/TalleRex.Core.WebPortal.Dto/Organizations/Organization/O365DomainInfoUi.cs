/*
 * Carries a single bool status for a domain.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class O365DomainInfoUi
{
    public bool Status { get; set; }
}
