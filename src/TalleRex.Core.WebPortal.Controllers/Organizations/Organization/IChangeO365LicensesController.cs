namespace TalleRex.Core.WebPortal.Controllers.Organizations.Organization
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
    using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
    using TalleRex.Core.WebPortal.Dto.Packages;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

    /// <summary>
    /// Actions of the WebPortal server's ChangeO365LicensesController, called by the client through its proxy.
    /// </summary>
    public interface IChangeO365LicensesController
    {
        Task<List<O365UserLicenseUi>> GetUsersLicenses(int itemId, string accountIds);

        Task<List<QuotaValueInfoUi>> GetOffersQuotas(int itemId);

        Task<List<MosSubscriptionUi>> GetOffersSubscriptions(int itemId);

        Task<ExchangeAccountUi> GetExchangeAccount(int itemId, int accountId);

        Task<List<O365OfferUi>> GetOffersForChange(string offerId);

        Task<int> ApplyChanges(int itemId, string[] actions);

        /// <summary>The change-service-plans page's switches, one "itemId|accountId|offerId|servicePlanId|enabled" per plan changed.</summary>
        Task<int> ApplyServicePlansChanges(int itemId, string[] actions);
    }
}
