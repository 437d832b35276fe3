/*
 * Top-level domain info with an id, a 64-bit flag value, a name, an optional deletion time and an
 * optional product id.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class PolicyTopLevelDomainInfo
{
    public int Id { get; set; }
    public long Flag { get; set; }
    public string? Name { get; set; }
    public DateTime? DeletedAt { get; set; }
    public int? ProductId { get; set; }
}
