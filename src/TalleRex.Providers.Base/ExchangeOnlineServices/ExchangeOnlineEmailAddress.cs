namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// One address of a recipient's EmailAddresses and whether it is the primary one.
/// </summary>
public class ExchangeOnlineEmailAddress
{
    public string Identity { get; set; }
    public string EmailAddress { get; set; }
    public bool IsPrimary { get; set; }
}
