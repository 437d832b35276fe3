namespace TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

/// <summary>
/// A short form of an Office 365 offer, as listed by a filter on offer ids, product or SKU.
/// No caller reads its members yet: they come with the callers that use them.
/// </summary>
public class O365OfferLite
{
}
