using System;

namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The unified messaging dial plan of a UM mailbox policy: extension length and the form of the SIP resource identifier.
/// </summary>
public class ExchangeOnlineUmDialPlan
{
    public string OrganizationId { get; set; }
    public string Name { get; set; }
    public int Digits { get; set; }
    public bool SipResourceIdentifierRequired { get; set; }
    public ExchangeOnlineUmDialPlanUriTypes UriType { get; set; }
    public DateTime? WhenChangedUtc { get; set; }
}
