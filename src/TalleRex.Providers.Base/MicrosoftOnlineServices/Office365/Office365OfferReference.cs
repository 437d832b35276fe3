namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A link from an Office 365 offer to its parent offer (a prerequisite or an upgrade).
/// </summary>
public class Office365OfferReference
{
    public string OfferId { get; set; }
    public string ParentOfferId { get; set; }
}
