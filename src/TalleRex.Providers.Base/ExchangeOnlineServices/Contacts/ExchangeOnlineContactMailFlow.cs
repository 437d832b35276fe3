namespace TalleRex.Providers.Base.ExchangeOnlineServices.Contacts;

/// <summary>
/// The delivery restrictions of a mail contact. AllAcceptAccountsAllowed says that no accept list
/// restricts who may send to it.
/// </summary>
public class ExchangeOnlineContactMailFlow : ExchangeOnlineMailFlow
{
    public bool AllAcceptAccountsAllowed { get; set; }
}
