using TalleRex.Providers.Base.MicrosoftOnlineServices;

namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// A domain of a hosted organization: its accepted-domain type, DNS zone and Microsoft 365 state.
/// </summary>
public class OrganizationDomainName
{
    public int DomainId { get; set; }
    public int DomainTypeId { get; set; }
    public int ItemId { get; set; }
    public string DomainName { get; set; }
    public bool IsDefault { get; set; }
    public int RouteId { get; set; }
    public ExchangeAcceptedDomainType? DomainType { get; set; }
    public int ZoneItemID { get; set; }
    public MosDomainTypes? MosDomainType { get; set; }
    public bool MosIsVerified { get; set; }
    public bool IsUsedByHostedOrganization { get; set; }
}
