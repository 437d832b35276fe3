namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
<<<<<<< HEAD
/// A distribution group that has no members, with the properties its notification needs.
=======
/// A distribution group that has no members, with its address and owners.
>>>>>>> h/libs
/// </summary>
public class ExchangeOnlineEmptyDistributionListModel
{
    public string DistinguishedName { get; set; }
    public string DisplayName { get; set; }
    public string PrimarySmtpAddress { get; set; }
    public bool RequireSenderAuthenticationEnabled { get; set; }
<<<<<<< HEAD
    public List<string> ManagedBy { get; set; }
=======
    public string[] ManagedBy { get; set; }
>>>>>>> h/libs
}
