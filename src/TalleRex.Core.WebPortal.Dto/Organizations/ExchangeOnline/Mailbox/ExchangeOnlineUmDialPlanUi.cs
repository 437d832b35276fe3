namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

/// <summary>
/// The unified messaging dial plan of a UM mailbox policy: extension length and the form of the SIP resource identifier.
/// </summary>
public class ExchangeOnlineUmDialPlanUi
{
    public string Name { get; set; }
    public int Digits { get; set; }
    public bool SipResourceIdentifierRequired { get; set; }
    public ExchangeOnlineUmDialPlanUriTypesUi UriType { get; set; }
}
