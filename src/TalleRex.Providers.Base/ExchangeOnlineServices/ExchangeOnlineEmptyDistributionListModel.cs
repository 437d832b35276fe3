namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A distribution group that has no members, with the properties its notification needs.
/// </summary>
public class ExchangeOnlineEmptyDistributionListModel
{
    public string DistinguishedName { get; set; }
    public string DisplayName { get; set; }
    public string PrimarySmtpAddress { get; set; }
    public bool RequireSenderAuthenticationEnabled { get; set; }
    public List<string> ManagedBy { get; set; }
}
