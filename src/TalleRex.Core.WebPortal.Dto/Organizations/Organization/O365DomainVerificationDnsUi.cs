/*
 * A DNS record value and TTL, both kept as strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class O365DomainVerificationDnsUi
{
    public string? Value { get; set; }
    public string? Ttl { get; set; }
}
