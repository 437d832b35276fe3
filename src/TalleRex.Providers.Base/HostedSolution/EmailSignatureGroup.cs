namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// A named group of accounts of an organization that share a set of email signatures.
/// </summary>
public class EmailSignatureGroup
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public int OrgItemId { get; set; }
    public EmailSignature[] EmailSignatures { get; set; }
    public TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineMailboxTableItem[] Accounts { get; set; }
}
