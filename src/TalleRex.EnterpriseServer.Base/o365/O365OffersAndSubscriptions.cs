using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;

namespace TalleRex.EnterpriseServer.Base.o365;

/// <summary>
/// The Office 365 offers of a tenant's licences bought elsewhere, with the tenant's subscriptions.
/// </summary>
public class O365OffersAndSubscriptions
{
    public O365Offer[] Offers { get; set; }
    public MosSubscription[] Subscriptions { get; set; }
}
