namespace TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

    /// <summary>
    /// Actions of the WebPortal server's AzureCspOfferController, called by the client through its proxy.
    /// </summary>
    public interface IAzureCspOfferController
    {
        Task<AzureCspOfferUi[]> GetAzureOffers();

        Task<AzureCspOfferUi?> GetAzureOfferById(string offerId);

        Task UpdateAzureOffer(AzureCspOfferUi offer, string? previousOfferId);
    }
}
