using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices;

namespace TalleRex.Core.WebPortal.Server.Mapper;

/// <summary>
/// Holds the subscription whose state WebMapper.ToMosSubscriptionUi reads inside Safe. A suspended
/// subscription shows as Suspended; every other Partner Center state (active, enabled, warning,
/// unknown) still runs and shows as Active.
/// </summary>
internal sealed class MosSubscriptionStateCapture
{
    public MosSubscription src;

    public MosSubscriptionStateUi GetState() => ToUi(src.State);

    /// <summary>
    /// The rule itself, for callers that hold only a state (AzureSubscriptionsService's plan).
    /// </summary>
    public static MosSubscriptionStateUi ToUi(MosSubscriptionState state) => state == MosSubscriptionState.Suspended
        ? MosSubscriptionStateUi.Suspended
        : MosSubscriptionStateUi.Active;
}
