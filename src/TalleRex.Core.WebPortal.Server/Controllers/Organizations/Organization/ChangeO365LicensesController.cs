/*
 * Exposes endpoints that let an authenticated user review and change Microsoft 365 licenses for
 * accounts of an organization identified by itemId, relaying every call to backend services
 * through the injected proxy provider. The read endpoints gather per-account licenses, the offers
 * the organization may assign, its subscriptions, an Exchange account and the offers a given offer
 * can be switched to. The two Apply endpoints hand a list of action strings to a backend task and
 * return its integer result. No state is kept between requests, so the endpoints can be called in
 * any order.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Helpers;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/[controller]/[action]")]
public class ChangeO365LicensesController : ControllerBase, IChangeO365LicensesController
{
	/// <summary>
	/// Gateway to the MicrosoftOnline, Organizations and ExchangeServer backend proxies used by
	/// every endpoint.
	/// </summary>
	private readonly IProxyProvider Proxies;
	private readonly AuthorizedUserProvider _authorizedUser;
	private readonly ILogger<ChangeO365LicensesController> _logger;

	public ChangeO365LicensesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, ILogger<ChangeO365LicensesController> logger)
	{
		Proxies = proxies;
		_authorizedUser = authorizedUser;
		_logger = logger;
	}

	[HttpPost]
	public async Task<List<O365UserLicenseUi>> GetUsersLicenses(int itemId, string accountIds)
	{
		List<O365UserLicenseUi> result = new List<O365UserLicenseUi>();
		// The id list is parsed lazily inside the loop, so an empty or non-numeric entry (for
		// example "5,,7") makes int.Parse throw a FormatException partway through.
		IEnumerable<int> ids = accountIds.Split(',', StringSplitOptions.None)
			.Select(int.Parse);
		foreach (var accountId in ids)
		{
			var licenses = await Proxies.MicrosoftOnline.GetUserO365LicensesAsync(itemId, accountId, false, false);
			result.AddRange(licenses.ToArray(WebMapper.ToO365UserLicenseUi));

			// An account with no licenses still gets one entry carrying only its AccountId, so
			// every requested account appears in the result.
			if (!licenses.Any())
			{
				result.Add(new O365UserLicenseUi { AccountId = accountId });
			}
		}

		return result;
	}

	[HttpPost]
	public async Task<List<QuotaValueInfoUi>> GetOffersQuotas(int itemId)
	{
		var org = await Proxies.Organizations.GetOrganizationAsync(itemId);
		var organizationStatistics = await Proxies.Organizations.GetOrganizationStatisticsByOrganizationAsync(itemId);

		var softwareQuotas = await Proxies.MicrosoftOnline.GetPackageSoftwareQuotasAsync(org.PackageId);

		TalleRex.EnterpriseServer.Base.o365.O365OffersAndSubscriptions? offersAndSubscriptions;
		// If the tenant offer lookup fails, empty offers and subscriptions are used instead,
		// leaving only database-allocated offers; any of those with no lite data then end up not
		// allowed.
		try
		{
			offersAndSubscriptions = await Proxies.MicrosoftOnline.GetExternalLicensesOffersForTenantAsync(itemId);
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, "GetExternalLicensesOffersForTenant failed for itemId={ItemId}; falling back to DB-allocated offers only.", itemId);
			offersAndSubscriptions = new TalleRex.EnterpriseServer.Base.o365.O365OffersAndSubscriptions
			{
				Offers = Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365Offer>(),
				Subscriptions = Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription>()
			};
		}

		// Database-allocated offers are kept only when no package software quota has the same
		// quota name.
		var quotas = organizationStatistics.O365Offers
			.ToList(WebMapper.ToQuotaValueInfoUi)
			.Where(q => softwareQuotas.All(s => s.QuotaName != q.QuotaName))
			.ToList();

		// Tenant offers are added under the name "Mos.O." plus the offer id, for example
		// "Mos.O.X1", so the loop below can strip the prefix back to "X1".
		quotas = quotas.Union(offersAndSubscriptions.Offers.Select(o => new QuotaValueInfoUi()
		{
			QuotaName = "Mos.O." + o.OfferId,
			QuotaDescription = o.DisplayName + o.DisplayNameExtraSuffix,
			MosQuotaNamePrefix = "Mos.O."
		})).ToList();

		foreach (var q in quotas)
		{
			var offerId = q.QuotaName.Replace("Mos.O.", "");
			var offer = await Proxies.MicrosoftOnline.GetO365OfferLiteDataAsync(offerId);
			// Without lite data, an offer is allowed only when the tenant already has a
			// subscription to it, compared case-insensitively.
			if (offer == null)
			{
				q.Allowed = offersAndSubscriptions.Subscriptions.Any(s => s.OfferId.Equals(offerId, StringComparison.InvariantCultureIgnoreCase));
			}
			else
			{
				// With lite data, an offer is allowed when it is purchasable or the tenant already
				// subscribes to it.
				q.Allowed = !offer.IsNotAvailableForPurchase || offersAndSubscriptions.Subscriptions.Any(s =>
					s.OfferId.Equals(offer.OfferId, StringComparison.InvariantCultureIgnoreCase));
			}
		}

		return quotas.Where(q => q.Allowed).ToList();
	}

	[HttpPost]
	public async Task<List<MosSubscriptionUi>> GetOffersSubscriptions(int itemId)
	{
		TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[] subscriptions;
		try
		{
			subscriptions = await Proxies.MicrosoftOnline.GetMosSubscriptionsSimplifyAsync(itemId, true);
		}
		catch (Exception ex)
		{
			_logger.LogWarning(ex, "GetMosSubscriptionsSimplify failed for itemId={ItemId}; returning no subscriptions.", itemId);
			subscriptions = Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription>();
		}

		return subscriptions.ToList().ToList(WebMapper.ToMosSubscriptionUi);
	}

	[HttpPost]
	public async Task<ExchangeAccountUi> GetExchangeAccount(int itemId, int accountId)
	{
		var result = await Proxies.ExchangeServer.GetAccountAsync(itemId, accountId);

		return WebMapper.ToExchangeAccountUi(result);
	}

	[HttpPost]
	public async Task<List<O365OfferUi>> GetOffersForChange(string offerId)
	{
		var references = await Proxies.MicrosoftOnline.GetOfferReferencesAsync(offerId);
		// The offers are fetched one at a time, and each lookup is awaited by blocking on its
		// Result before the next starts.
		var offers = references.Select(r => Proxies.MicrosoftOnline.GetO365OfferByIdAsync(r.OfferId).Result).ToList();

		return offers.ToList(WebMapper.ToO365OfferUi);
	}

	[HttpPost]
	public async Task<int> ApplyChanges(int itemId, string[] actions)
	{
		var user = await _authorizedUser.GetUser();

		var result = await Proxies.MicrosoftOnline.RunChangeO365LicensesTaskAsync(itemId, actions, user);
		// A result that IsError flags becomes a thrown API exception. Any other value is returned
		// to the client as the task result.
		if (result.IsError())
		{
			throw result.CreateApiException();
		}

		return result;
	}

	[HttpPost]
	public async Task<int> ApplyServicePlansChanges(int itemId, string[] actions)
	{
		var result = await Proxies.MicrosoftOnline.RunChangeO365ServicePlansTaskAsync(itemId, actions);
		if (result.IsError())
		{
			throw result.CreateApiException();
		}

		return result;
	}
}
