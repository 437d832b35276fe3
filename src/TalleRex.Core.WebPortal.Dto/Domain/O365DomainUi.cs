/*
 * A domain with its name, domain and type ids, org item id, MOS verification flag and
 * MosDomainType; DomainName uses default!, so it is null until set.
 */
namespace TalleRex.Core.WebPortal.Dto.Domain;

public class O365DomainUi
{
    public string   DomainName { get; set; } = default!;
    public int      DomainId { get; set; }
    public int      DomainTypeId { get; set; }
    public int      OrgItemId { get; set; }
    public bool     MosIsVerified { get; set; }
    public MosDomainType  MosDomainType { get; set; }
}
