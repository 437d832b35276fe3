/*
 * Client-side implementation of IChangeO365LicensesController that turns each interface call into
 * a call to the inherited Post helper of ProxyBase. Each route string has the form
 * Organizations/Organization/ChangeO365Licenses/ followed by the method name. Most operations come
 * in pairs: the short form sends only the arguments, and the long form also passes a nullable
 * CancellationToken and TimeSpan timeout unchanged to Post. A single scalar argument such as
 * itemId or offerId is posted as the bare value. Several arguments are wrapped in one anonymous
 * object. The proxy keeps no state of its own.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
    /// <summary>
    /// Serves as both a typed proxy over the controller interface and an implementation of that
    /// interface, so callers can depend on IChangeO365LicensesController without knowing whether
    /// the call crosses HTTP.
    /// </summary>
    public class ChangeO365LicensesProxy : ProxyBase<IChangeO365LicensesController>, IChangeO365LicensesController
    {
        /// <summary>
        /// Both dependencies go straight to the base constructor; this class stores nothing itself.
        /// </summary>
        public ChangeO365LicensesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
            : base(httpClientFactory, navigationManager) { }


		/// <summary>
		/// itemId and accountIds become members of one anonymous object whose member names are
		/// inferred from the parameter names, so renaming a parameter changes the names Post
		/// receives. accountIds is passed as one string, untouched here.
		/// </summary>
		public async Task<List<O365UserLicenseUi>> GetUsersLicenses(int itemId, string accountIds)
		{
							return await Post<List<O365UserLicenseUi>>("Organizations/Organization/ChangeO365Licenses/GetUsersLicenses", new {itemId, accountIds});
				}

		public async Task<List<O365UserLicenseUi>> GetUsersLicenses(int itemId, string accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							return await Post<List<O365UserLicenseUi>>("Organizations/Organization/ChangeO365Licenses/GetUsersLicenses", new {itemId, accountIds}, cancellationToken, timeout);
				}



		/// <summary>
		/// Differs from GetOffersSubscriptions only in route and result type; both post the bare
		/// itemId rather than a wrapping object.
		/// </summary>
		public async Task<List<QuotaValueInfoUi>> GetOffersQuotas(int itemId)
		{
							return await Post<List<QuotaValueInfoUi>>("Organizations/Organization/ChangeO365Licenses/GetOffersQuotas", itemId);
				}

		public async Task<List<QuotaValueInfoUi>> GetOffersQuotas(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							return await Post<List<QuotaValueInfoUi>>("Organizations/Organization/ChangeO365Licenses/GetOffersQuotas", itemId, cancellationToken, timeout);
				}



		public async Task<List<MosSubscriptionUi>> GetOffersSubscriptions(int itemId)
		{
							return await Post<List<MosSubscriptionUi>>("Organizations/Organization/ChangeO365Licenses/GetOffersSubscriptions", itemId);
				}

		public async Task<List<MosSubscriptionUi>> GetOffersSubscriptions(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							return await Post<List<MosSubscriptionUi>>("Organizations/Organization/ChangeO365Licenses/GetOffersSubscriptions", itemId, cancellationToken, timeout);
				}



		/// <summary>
		/// Takes a single accountId, unlike GetUsersLicenses, which takes the accountIds string.
		/// </summary>
		public async Task<ExchangeAccountUi> GetExchangeAccount(int itemId, int accountId)
		{
							return await Post<ExchangeAccountUi>("Organizations/Organization/ChangeO365Licenses/GetExchangeAccount", new {itemId, accountId});
				}

		public async Task<ExchangeAccountUi> GetExchangeAccount(int itemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							return await Post<ExchangeAccountUi>("Organizations/Organization/ChangeO365Licenses/GetExchangeAccount", new {itemId, accountId}, cancellationToken, timeout);
				}



		/// <summary>
		/// Keyed by an offer id string instead of itemId; the string is posted as-is, with no
		/// wrapping object.
		/// </summary>
		public async Task<List<O365OfferUi>> GetOffersForChange(string offerId)
		{
							return await Post<List<O365OfferUi>>("Organizations/Organization/ChangeO365Licenses/GetOffersForChange", offerId);
				}

		public async Task<List<O365OfferUi>> GetOffersForChange(string offerId, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							return await Post<List<O365OfferUi>>("Organizations/Organization/ChangeO365Licenses/GetOffersForChange", offerId, cancellationToken, timeout);
				}



		/// <summary>
		/// The actions array reference is placed in the anonymous object as given, and the int
		/// comes back from Post&lt;int&gt;.
		/// </summary>
		public async Task<int> ApplyChanges(int itemId, string[] actions)
		{
							return await Post<int>("Organizations/Organization/ChangeO365Licenses/ApplyChanges", new {itemId, actions});
				}

		public async Task<int> ApplyChanges(int itemId, string[] actions, CancellationToken? cancellationToken, TimeSpan? timeout)
		{
							return await Post<int>("Organizations/Organization/ChangeO365Licenses/ApplyChanges", new {itemId, actions}, cancellationToken, timeout);
				}


		/// <summary>
		/// Exposes only the form without a cancellation token and timeout, so this proxy offers no
		/// overload that bounds its duration.
		/// </summary>
		public async Task<int> ApplyServicePlansChanges(int itemId, string[] actions)
		{
							return await Post<int>("Organizations/Organization/ChangeO365Licenses/ApplyServicePlansChanges", new {itemId, actions});
				}


    }
}
