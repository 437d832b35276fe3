/*
 * Manages an organization's Azure plan and its subscriptions through the proxy layer, and keeps
 * the plan id and subscription ids in the organization's O365 settings. The plan id is read from
 * settings or, if absent, taken from the first existing Azure subscription and written back; it is
 * then cached per organization with a 30 second sliding expiry. Subscription lists are cached the
 * same way under a per-organization key, which CreateSubscriptionInAzurePlan removes after it adds
 * a subscription. Plan creation and ordering both apply the effective user's default Azure policy
 * budget and then sync it, and other methods build the subscription view model, read or replace
 * security contact emails, and start or cancel friendly-name renaming.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Exceptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Base;
using TalleRex.Base.Access;
using TalleRex.Base.Common;
using TalleRex.Base.Extensions;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.ResultObjects;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using static TalleRex.Providers.Base.HostedSolution.OrganizationAzureSettings;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Azure;

public class AzureSubscriptionsService : IScopedService
{
    /// <summary>
    /// Appended to the billing profile's company name to build subscription friendly names: company
    /// "X" gives "X Microsoft Azure".
    /// </summary>
    private const string SubscriptionFriendlyNameSuffix = " Microsoft Azure";

    private readonly IProxyProvider _proxies;
    private readonly CacheService _cacheService;
    private readonly IStringLocalizer<AzureSubscriptionsService> _localize;
    private readonly AuthorizedUserProvider _authorizedUserProvider;
    private readonly PeerRoleService _peerRoleService;

    public AzureSubscriptionsService(IProxyProvider proxies,
        CacheService cacheService,
        IStringLocalizer<AzureSubscriptionsService> localize,
        AuthorizedUserProvider authorizedUserProvider,
        PeerRoleService peerRoleService)
    {
        _proxies = proxies;
        _cacheService = cacheService;
        _localize = localize;
        _authorizedUserProvider = authorizedUserProvider;
        _peerRoleService = peerRoleService;
    }

    /// <summary>
    /// The settings read runs on every call, before the cache is consulted, and is passed to the
    /// discovery overload. Repeated calls within 30 seconds keep the per-organization entry alive.
    /// </summary>
    public async Task<string> GetAzurePlanId(int orgItemId)
    {
        OrganizationO365Settings settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

        string result = await _cacheService.GetOrCreateAsync($"AzurePlanId_{orgItemId}", async () =>
        {
            string id = await GetAzurePlanId(orgItemId, settings);

            return id;
        },
        new MemoryCacheEntryOptions() { SlidingExpiration = TimeSpan.FromSeconds(30) });

        return result;
    }

    /// <summary>
    /// If settings already hold a plan id it is returned as is. Otherwise the first existing Azure
    /// subscription's id, formatted as a hyphenated GUID, becomes the plan id, or null if there are
    /// none. Settings are saved twice: once with the plan id, then again with the ids of that
    /// plan's subscriptions. With a null plan id the stored list becomes empty and null is
    /// returned, so the next call that misses the cache tries discovery again.
    /// </summary>
    private async Task<string> GetAzurePlanId(int orgItemId, OrganizationO365Settings settings)
    {
        if (string.IsNullOrEmpty(settings.OrganizationAzureSettings?.AzurePlanId))
        {
            var subscriptions = await _proxies.MicrosoftOnline.GetExistingAzureSubscriptionsAsync(orgItemId);
            var azurePlanId = subscriptions?.FirstOrDefault()?.Id.ToString("D", CultureInfo.InvariantCulture);

            // Creates the Azure section when absent so the plan id and subscription ids have
            // somewhere to be stored.
            settings.OrganizationAzureSettings ??= new();
            settings.OrganizationAzureSettings.AzurePlanId = azurePlanId;

            await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);

            var azureSubscriptionSettings = settings.OrganizationAzureSettings;

            // This call reads settings again and may save its own copy of the id list. The save
            // that follows then writes from the local settings object.
            var result = await GetAzurePlanSubscriptions(orgItemId, azurePlanId);
            azureSubscriptionSettings.SubscriptionsIds = result.Select(s => s.Id).ToArray();
            await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);

            return azurePlanId;
        }

        return settings.OrganizationAzureSettings?.AzurePlanId;
    }

    /// <summary>
    /// A null plan id returns an empty array without any proxy call. The stored subscription ids
    /// are rewritten only when their count differs from the fetched list. A changed list with the
    /// same count is left as stored.
    /// </summary>
    public async Task<PartnerSubscriptionUi[]> GetAzurePlanSubscriptions(int orgItemId, string azurePlanId)
    {
        if (azurePlanId is null)
            return Array.Empty<PartnerSubscriptionUi>();

        PartnerSubscription[] subscriptions = await GetPartnerSubscriptionsCashed(orgItemId, azurePlanId);
        OrganizationO365Settings settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

        if (settings.OrganizationAzureSettings is not null &&
            settings.OrganizationAzureSettings.SubscriptionsIds.Length != subscriptions.Length)
        {
            settings.OrganizationAzureSettings.SubscriptionsIds = subscriptions.Select(s => s.Id).ToArray();
            await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);
        }

        // Each PartnerSubscription is mapped to its UI form through
        // WebMapper.ToPartnerSubscriptionUi.
        return subscriptions.ToArray<PartnerSubscription, PartnerSubscriptionUi>(WebMapper.ToPartnerSubscriptionUi);
    }

    /// <summary>
    /// The cache key holds only the organization id, for example "PartnerSubscriptionUi_42" for
    /// organization 42. A call with a different azurePlanId for the same organization within the 30
    /// second window gets the already cached list.
    /// </summary>
    private async Task<PartnerSubscription[]> GetPartnerSubscriptionsCashed(int orgItemId, string azurePlanId)
    {
        string cashKey = $"{nameof(PartnerSubscriptionUi)}_{orgItemId}";
        var cacheOptions = new MemoryCacheEntryOptions() { SlidingExpiration = TimeSpan.FromSeconds(30) };

        PartnerSubscription[] subscriptions = await _cacheService.GetOrCreateAsync(cashKey, async () =>
        {
            var s = await _proxies.MicrosoftOnline.GetCustomerAzurePlanSubscriptionsByIdAsync(orgItemId, azurePlanId);
            return s;
        }, cacheOptions);

        return subscriptions;
    }

    /// <summary>
    /// Combines stored Azure settings, the cached plan subscriptions, the customer's Azure
    /// subscription, the package's billing profile and the caller's permission into one model. The
    /// second GetAzurePlanId call in the initializer goes through the same 30 second cache as the
    /// first.
    /// </summary>
    public async Task<AzureSubscriptionModel> GetAzureSubscriptionModel(int orgItemId, string subscriptionId, int packageId)
    {
        var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

        string azurePlanId = await GetAzurePlanId(orgItemId);
        PartnerSubscription[] subscriptions = await GetPartnerSubscriptionsCashed(orgItemId, azurePlanId);

        // The match ignores case. If no subscription matches, FriendlyName and StatusStr stay
        // null.
        PartnerSubscription partnerSubscription = subscriptions.ToList().Find(s => s.Id.EqualsCI(subscriptionId));
        PartnerSubscription customerAzureSub = await _proxies.MicrosoftOnline.GetCustomerAzureSubscriptionAsync(orgItemId);
        PartnerBillingProfile partnerBillingProfile = await _proxies.MicrosoftOnline.GetPartnerBillingProfileAsync(packageId);

        var subscriptionModel = new AzureSubscriptionModel
        {
            AzurePlanId = await GetAzurePlanId(orgItemId),
            SubscriptionId = subscriptionId,
            State = MosSubscriptionStateCapture.ToUi(settings.OrganizationAzureSettings.MosSubscriptionState),
            FriendlyName = partnerSubscription?.FriendlyName,
            StatusStr = partnerSubscription?.StatusStr,
            CreatedDate = customerAzureSub.EffectiveStartDate,
            SuspendedDate = settings.OrganizationAzureSettings.SuspendDateTime,
            Budget = settings.OrganizationAzureSettings.Budget,
            CompanyName = partnerBillingProfile.CompanyName,
            BillingCurrency = partnerBillingProfile.BillingCurrency,
            CanOpenAzureSettings = await _peerRoleService.HasPerm(PeerPerm.ORG_AZURE_SETTINGS),
        };

        return subscriptionModel;
    }

    /// <summary>
    /// Returns the policy's contact emails joined with commas, for example "a@x,b@x". Returns null
    /// when no security policy comes back.
    /// </summary>
    public async Task<string> GetSecurityContactEmails(int orgItemId, string subscriptionId)
    {
        OrganizationO365Settings settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
        var securityProfile = await _proxies.MicrosoftOnline.GetSecurityPolicyAsync(orgItemId, subscriptionId, settings.TenantId.ToString());

        var result = securityProfile is not null ? string.Join(",", securityProfile.Properties.SecurityContactConfiguration.SecurityContactEmails) : null;

        return result;
    }

    /// <summary>
    /// Success gives null. A failure with error codes gives the non-empty codes joined by "; ", so
    /// ["A", "", "B"] becomes "A; B". A null result, or null codes, gives an empty string.
    /// </summary>
    internal static string GetBudgetSyncError(ResultObject result)
    {
        if (result != null && result.IsSuccess)
            return null;

        if (result?.ErrorCodes != null)
            return string.Join("; ", result.ErrorCodes.Where(c => !string.IsNullOrEmpty(c)));

        return String.Empty;
    }

    /// <summary>
    /// Wraps any failure in an ApiException with the localized MOS_SYNC_AZURE_BUDGET message and
    /// keeps the original exception as the inner one.
    /// </summary>
    private async Task SyncAzureCustomerBudget(int orgItemId)
    {
        try
        {
            await _proxies.MicrosoftOnline.SyncAzureCustomerBudgetAsync(orgItemId);
        }
        catch (Exception ex)
        {
            throw new ApiException(_localize["MOS_SYNC_AZURE_BUDGET"], ex);
        }
    }

    public async Task UpdateSecurityProfilePolicy(int orgItemId, string subscriptionId, AzureSubscriptionModel model)
    {
        var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);

        // Splits on commas and trims each entry, so " a@x , b@x" gives ["a@x", "b@x"]. A null
        // model or a null email string gives null, and no update is sent.
        string[] securityContactEmails = model?.SecurityContactEmails?.Split(',').Select(e => e.Trim()).ToArray();

        if (securityContactEmails != null && securityContactEmails.Any())
            await _proxies.MicrosoftOnline.UpdateSecurityPolicySecurityContactEmailsAsync(orgItemId, subscriptionId, securityContactEmails, settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Uses the first available Azure offer, or null if none, and adds or attaches a subscription
    /// for the effective user. On success the user's Azure policy default budget is stored in the
    /// organization settings, and then the budget sync runs. On failure it throws with the first
    /// error code, or a fixed message when there is none.
    /// </summary>
    public async Task CreateAzurePlanWithSubscription(int orgItemId)
    {
        var offers = await _proxies.MicrosoftOnline.GetAzureOffersAsync();
        string azureOfferId = offers.FirstOrDefault()?.OfferId;

        int userId = (await _authorizedUserProvider.GetEffectiveUser()).Id;
        ResultObject result = await _proxies.MicrosoftOnline.AddOrAttachAzureSubscriptionAsync(orgItemId, azureOfferId, userId, null);

        if (result.IsSuccess)
        {
            // to always set our default budget for new orgs
            UserSettings value = await _proxies.Users.GetUserSettingsAsync(userId, UserSettings.AZURE_POLICY);
            int defaultBudget = (int)new EnterpriseServer.Base.Azure.AzurePolicy(value).DefaultBudget;

            var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            settings.OrganizationAzureSettings.Budget = defaultBudget;

            await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);
            await SyncAzureCustomerBudget(orgItemId);
        }
        else
        {
            throw new ApiException(result.ErrorCodes.FirstOrDefault() ?? "Error when create Azure Plan");
        }
    }

    /// <summary>
    /// Unlike CreateAzurePlanWithSubscription, the default budget is saved only when the Azure
    /// settings section exists. The budget sync runs either way.
    /// </summary>
    public async Task OrderNewAzurePlan(int orgItemId)
    {
        int userId = (await _authorizedUserProvider.GetEffectiveUser()).Id;
        ResultObject result = await _proxies.MicrosoftOnline.OrderNewAzurePlanAsync(orgItemId, userId);

        if (result.IsSuccess)
        {
            // to always set our default budget for new orgs
            UserSettings value = await _proxies.Users.GetUserSettingsAsync(userId, UserSettings.AZURE_POLICY);
            int defaultBudget = (int)new EnterpriseServer.Base.Azure.AzurePolicy(value).DefaultBudget;

            var settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            if (settings.OrganizationAzureSettings is not null)
            {
                settings.OrganizationAzureSettings.Budget = defaultBudget;
                await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);
            }

            await SyncAzureCustomerBudget(orgItemId);
        }
        else
        {
            throw new ApiException(result.ErrorCodes.FirstOrDefault() ?? "Error when ordering a new Azure Plan");
        }
    }

    /// <summary>
    /// The new name is built from the package's billing company name and passed to a rename task.
    /// The settings flag cleared by CancelSubscriptionRenaming is a separate value.
    /// </summary>
    public async Task UpdateSubscriptionFriendlyName(int orgItemId, string subscriptionId, int packageId)
    {
        PartnerBillingProfile billingProfile = await _proxies.MicrosoftOnline.GetPartnerBillingProfileAsync(packageId);
        string friendlyName = billingProfile.CompanyName + SubscriptionFriendlyNameSuffix;
        await _proxies.MicrosoftOnline.RunChangeAzureSubscriptionFriendlyNameTaskAsync(orgItemId, friendlyName);
    }

    /// <summary>
    /// Only resets the in-progress flag in settings. No call is made to the rename task itself.
    /// </summary>
    public async Task CancelSubscriptionRenaming(int orgItemId)
    {
        OrganizationO365Settings settings = await _proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
        settings.ChangingAzureSubscriptionFriendlyNameInProgress = false;
        await _proxies.Organizations.UpdateOrganizationO365SettingsAsync(orgItemId, settings);
    }

    /// <summary>
    /// The subscription list may come from the 30 second cache. The friendly-name check is an
    /// exact, case-sensitive string comparison.
    /// </summary>
    public async Task CreateSubscriptionInAzurePlan(int orgItemId, string azurePlanId, int packageId)
    {
        var subscriptions = await GetAzurePlanSubscriptions(orgItemId, azurePlanId);

        PartnerBillingProfile billingProfile = await _proxies.MicrosoftOnline.GetPartnerBillingProfileAsync(packageId);
        string friendlyName = billingProfile.CompanyName + SubscriptionFriendlyNameSuffix;

        // Counts up until the name is free. If "X Microsoft Azure" and "X Microsoft Azure 1"
        // exist, the loop tries "X Microsoft Azure 1" and then settles on "X Microsoft Azure 2".
        int i = 1;
        while (subscriptions.Any(s => s.FriendlyName == friendlyName))
        {
            friendlyName = $"{billingProfile.CompanyName}{SubscriptionFriendlyNameSuffix} {i}";
            i++;
        }

        // A new random GUID is generated for each call and passed as the offer id.
        string offerId = Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture);
        await _proxies.MicrosoftOnline.CreateSubscriptionInAzurePlanAsync(orgItemId, friendlyName, offerId);

        // clear cache for reload after create
        string cashKey = $"{nameof(PartnerSubscriptionUi)}_{orgItemId}";
        // The same key as GetPartnerSubscriptionsCashed, so the next listing fetches fresh data.
        // The count change then makes GetAzurePlanSubscriptions update the stored subscription
        // ids.
        await _cacheService.RemoveAsync(cashKey);
    }
}
