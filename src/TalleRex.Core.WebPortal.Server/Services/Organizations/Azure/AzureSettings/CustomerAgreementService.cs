/*
 * Reads and changes the Microsoft cloud customer agreement state of an organization and fills a
 * CustomerAgreementModel for display. BindCustomerAgreement combines the organization's O365
 * settings, the acceptance record and the package owner's cloud-agreement policy. The send and
 * reset operations first call the Microsoft Online proxy, then rebind the same model object, so
 * callers get the refreshed state.
 */
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using TalleRex.EnterpriseServer.Base.Users;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Azure.AzureSettings;

public class CustomerAgreementService : IScopedService
{
	private readonly IProxyProvider _proxies;
	private readonly CacheService _cacheService;

	public CustomerAgreementService(IProxyProvider proxies, CacheService cacheService)
	{
		_proxies = proxies;
		_cacheService = cacheService;
	}

	public async Task<CustomerAgreementModel> BindCustomerAgreement(int orgItemId, int packageId, CustomerAgreementModel model)
	{
		// The organization item id serves as the organization id for every lookup below.
		var orgId = orgItemId;

		// Settings are cached per organization id for five seconds, so repeated binds
		// within that window reuse one lookup and may show settings up to that age.
		var orgSettingsTask = _cacheService.GetOrCreateAsync($"{"OrganizationO365Settings"}_{orgId}", async () =>
		{
			var res = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgId);
			return res;
		}, new MemoryCacheEntryOptions
		{
			AbsoluteExpirationRelativeToNow = TimeSpan.FromSeconds(5)
		});

		var settings = await orgSettingsTask;

		// A null IsExternalTenant counts as not external. Example: with a tenant id set, no
		// agreement yet and external null, SendAgreementVisible is true and
		// CustomerAgreementAccepted is false; an external tenant makes both false.
		var isExternalTenant = settings.IsExternalTenant.HasValue && settings.IsExternalTenant.Value;

		var customerAgreementAccepted = await _proxies.MicrosoftOnline.CheckCustomerAgreementsExistanseAsync(orgId);
		model.SendAgreementVisible = (settings.TenantId.HasValue && !customerAgreementAccepted && !isExternalTenant);
		model.CustomerAgreementAccepted = (settings.TenantId.HasValue & customerAgreementAccepted && !isExternalTenant);

		// The recipient email and agreement policy come from the package owner. The email is set
		// before the early returns, so it is filled even when nothing has been accepted.
		var package = await _proxies.Packages.GetPackageAsync(packageId);
		var customer = await _proxies.Users.GetUserByIdAsync(package.UserId);
		var settingsUser = await _proxies.Users.GetUserSettingsAsync(package.UserId, UserSettings.CLOUD_AGREEMENT_POLICY);

		var policyUi = WebMapper.ToAgreementPolicyUi(settingsUser);
		model.EmailForSendCustomerAgreement = customer.Email;

		if (!customerAgreementAccepted)
			return model;

		var cloudAgreement = await _proxies.MicrosoftOnline.GetCloudAgreementAcceptanceForOrganizationAsync(orgId);

		if (cloudAgreement is null)
			return model;

		// The display string uses the current culture, while DateAgreed keeps the raw value for
		// comparison.
		if (cloudAgreement.DateAgreedUtc != null) model.CustomerAgreementDate = cloudAgreement.DateAgreedUtc.Value.ToString(CultureInfo.CurrentCulture);
		model.CustomerAgreementDisplayName = cloudAgreement.FirstName + " " + cloudAgreement.LastName;
		model.CustomerAgreementEmail = cloudAgreement.Email;
		model.CustomerAgreementPhone = cloudAgreement.Phone;
		model.CustomerAgreementIp = "from IP: " + cloudAgreement.Ip;
		model.DateAgreed = cloudAgreement.DateAgreedUtc;
		// Overdue only when both dates exist and the agreement predates the policy's minimum
		// signatures date; a missing date on either side gives false.
		model.AgreementOverdue = cloudAgreement.DateAgreedUtc != null && policyUi.MinimumSignaturesDate != null && cloudAgreement.DateAgreedUtc.Value < policyUi.MinimumSignaturesDate;

		return model;
	}

	public async Task<CustomerAgreementModel> SendCustomerAgreement(int orgItemId, string portalUrl, CustomerAgreementModel model, int packageId)
	{
		// Sends to the address already in the model, which the following rebind sets back to the
		// package owner's email.
		await _proxies.MicrosoftOnline.SendMSCloudAgreementMessagesAsync(orgItemId, portalUrl, model.EmailForSendCustomerAgreement);
		var res = await BindCustomerAgreement(orgItemId, packageId, model);
		return res;
	}

	public async Task<CustomerAgreementModel> ResetCustomerAgreement(int orgItemId, CustomerAgreementModel model, int packageId)
	{
		await _proxies.MicrosoftOnline.ResetCloudAgreementAcceptanceAsync(orgItemId);
		var res = await BindCustomerAgreement(orgItemId, packageId, model);
		return res;
	}

	public async Task<CloudAgreementModel> GetCloudAgreementModel(string acceptanceId)
	{
		// Looks up the agreement by acceptance id alone through the MicrosoftOnlineOpen proxy,
		// with no organization or package context.
		var res = await _proxies.MicrosoftOnlineOpen.GetMSCloudAgreementModelAsync(acceptanceId);
		return res;
	}
}
