using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

/// <summary>
/// A request, submitted through the automation integration, to create a user in an organization: its account name
/// at one of the organization's domains, its settings and what the create-user page's second step takes (the groups
/// by name, the offers by id).
/// </summary>
public class CreateActiveUserRequestData : ActiveUserRequestFields
{
    public string AccountName { get; set; }
    public string DomainName { get; set; }
    public ExchangeAccountType? AccountType { get; set; }
    public string[] OfferIds { get; set; }
    public int? DisclaimerId { get; set; }
    public int? EmailSignatureId { get; set; }
    public int? ReplySignatureId { get; set; }
    public string[] Groups { get; set; }
    public string[] Microsoft365Groups { get; set; }
    public int[] RdsCollections { get; set; }
    public DateTime? ActivationDate { get; set; }
}
