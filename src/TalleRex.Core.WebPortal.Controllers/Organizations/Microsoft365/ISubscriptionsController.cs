namespace TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;

    /// <summary>
    /// Actions of the WebPortal server's SubscriptionsController, called by the client through its proxy.
    /// </summary>
    public interface ISubscriptionsController
    {
        Task<MosSubscriptionUi[]> GetSoftwareSubscriptions(int orgItemId, int packageId);

        Task ActivateSoftwareSubscription(int orgItemId, string offerId);

        Task CancelSoftwareSubscription(int orgItemId, string offerId, Guid subscriptionId);

        Task EnableAutoRenewSoftwareSubscription(int orgItemId, string offerId, Guid subscriptionId);
    }
}
