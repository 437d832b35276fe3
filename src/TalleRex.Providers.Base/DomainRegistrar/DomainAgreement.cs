namespace TalleRex.Providers.Base.DomainRegistrar;

/// <summary>A legal agreement the customer accepts for a registration, transfer or privacy order.</summary>
public class DomainAgreement
{
    public string AgreementKey { get; set; }
    public string Title { get; set; }
    public string Url { get; set; }
    public string Content { get; set; }
}
