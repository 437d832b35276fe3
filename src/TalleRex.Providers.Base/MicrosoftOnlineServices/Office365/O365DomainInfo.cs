namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A domain of a Microsoft 365 tenant. Status is true once the domain is verified; RootDomain
/// is the domain's own name when it is a root domain, else null.
/// </summary>
public class O365DomainInfo
{
    public string Name { get; set; }
    public MosDomainTypes Authentication { get; set; }
    public bool IsDefault { get; set; }
    public bool IsInitial { get; set; }
    public bool Status { get; set; }
    public string RootDomain { get; set; }
}
