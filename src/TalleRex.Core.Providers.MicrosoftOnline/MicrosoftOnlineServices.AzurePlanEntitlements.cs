/*
 * Reads Partner Center Azure Plan entitlements and maps them to PartnerSubscription records,
 * resolves which subscription ids an organization uses, downloads billed daily usage through an
 * asynchronous BillingV2 export, and lists Azure resources across subscriptions. Entitlement
 * reads, cancels and reactivations all pass through ToPartnerSubscription, which takes its status
 * from GetEntitlementStatus. Usage export runs in a fixed order: request an operation location,
 * poll it until it leaves its in-progress states, download the result blobs, then parse each blob
 * line by line into records. Resource listing builds one ARM client per subscription id, merges
 * their results, and GetAzureResourcesPage sorts and slices that merged list.
 */
using System.Data;
using System.Globalization;
using Encoding = System.Text.Encoding;
using Convert = System.Convert;
using OperationResult = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.BillingV2.OperationResult;
using AzureLocation = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.AzureLocation;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.AzurePlan;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.PartnerCenterRestApi.BillingV2;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Core.Providers.MicrosoftOnline.Intune;
using TalleRex.Core.Providers.MicrosoftOnline.ProvisioningPackages;
using TalleRex.Core.Providers.MicrosoftOnline.SharePointOnline;
using TalleRex.Providers.Base.Exceptions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using Newtonsoft.Json;

namespace TalleRex.Core.Providers.MicrosoftOnline;

public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService,
                                               IExchangeOnlineServer, ITeamsService
{
    /// <summary>
    /// Stored ids win whenever at least one is present; only otherwise is the Azure Plan read live.
    /// Live entitlements with an empty id or Deleted status are dropped, and the stable OrderBy
    /// puts Active ones first because false sorts before true. For example, entitlements A
    /// (suspended), B (active) and C (deleted) yield [B, A]. An absent plan id, or an empty live
    /// list, throws instead of returning an empty array.
    /// </summary>
    private string[] ResolveSubscriptionIds(OrganizationO365Settings o365Settings)
    {
        string[]? stored = o365Settings.OrganizationAzureSettings.SubscriptionsIds;
        if(stored is {Length : > 0})
        {
            return stored;
        }

        string? azurePlanId = o365Settings.OrganizationAzureSettings.AzurePlanId;
        if(string.IsNullOrEmpty(azurePlanId))
        {
            throw new BasePanelException(
                "No Azure subscription resolved for this organization. No subscription is stored and no " +
                "Azure Plan is configured for this tenant, so ARM / subscription-scoped reads cannot proceed.");
        }

        string? tenantId = GetTenantId(o365Settings);
        // The null-coalescing fallback to an empty array sends a null result into the same
        // exception as an empty one.
        string[] live = GetAzurePlanSubscriptionsFullInfo(tenantId, azurePlanId)
                        ?.Where(s => !string.IsNullOrEmpty(s.Id) && s.Status != SubscriptionStatus.Deleted)
                        .OrderBy(s => s.Status != SubscriptionStatus.Active)
                        .Select(s => s.Id!)
                        .ToArray()
                        ?? [];

        if(live.Length == 0)
        {
            throw new BasePanelException(
                "No Azure subscription resolved for this organization. No subscription is stored and none " +
                "could be read live from the Azure Plan, so ARM / subscription-scoped reads cannot proceed.");
        }
        return live;
    }

    /// <summary>
    /// Both the organization's TenantId and the tenant application client id must be set, otherwise
    /// it throws. So a returned value is never null. The Guid is formatted with "D", giving the
    /// 36-character hyphenated form.
    /// </summary>
    private string? GetTenantId(OrganizationO365Settings o365Settings)
    {
        if(!o365Settings.TenantId.HasValue ||
           TalleRexTenantApplicationClientId == null)
        {
            throw new BasePanelException(AzureTenantIsNotConfiguredForOrganization);
        }

        return o365Settings.TenantId.Value.ToString("D", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Runs the same entitlement query as GetAzurePlanSubscriptionsFullInfo but keeps only each
    /// entitlement's Id.
    /// </summary>
    public string[] GetAzurePlanSubscriptions(string? customerId, string? subscriptionId)
    {
        return PartnerCenterRestApiClientAzurePlan.Value
               .GetAzureEntitlements(customerId, subscriptionId)
               .Select(entitlement => entitlement.Id)
               .ToArray();
    }

    public PartnerSubscription[] GetAzurePlanSubscriptionsFullInfo(string? customerId, string? azurePlanSubscriptionId)
    {
        return PartnerCenterRestApiClientAzurePlan.Value
               .GetAzureEntitlements(customerId, azurePlanSubscriptionId)
               .Select(ToPartnerSubscription)
               .ToArray();
    }

    /// <summary>
    /// Any failure is logged with all three ids and rethrown with `throw;`, which keeps the
    /// original stack trace. On success, the entitlement returned by Partner Center is mapped the
    /// same way as in the list methods.
    /// </summary>
    public async Task<PartnerSubscription> CancelAzurePlanEntitlement(string? customerId,
                                                                     string azurePlanSubscriptionId,
                                                                     string entitlementId)
    {
        try
        {
            return ToPartnerSubscription(await PartnerCenterRestApiClientAzurePlan.Value
                                                 .CancelAzureEntitlement(customerId, azurePlanSubscriptionId, entitlementId));
        }
        catch(Exception exception)
        {
            Log.WriteError($"CancelAzurePlanEntitlement. customerId={customerId}, " +
                           $"azurePlanId={azurePlanSubscriptionId}, entitlementId={entitlementId}", exception);
            throw;
        }
    }

    /// <summary>
    /// Mirrors CancelAzurePlanEntitlement: maps the returned entitlement, or logs the ids and
    /// rethrows unchanged.
    /// </summary>
    public async Task<PartnerSubscription> ReactivateAzurePlanEntitlement(string? customerId,
                                                                         string azurePlanSubscriptionId,
                                                                         string entitlementId)
    {
        try
        {
            return ToPartnerSubscription(await PartnerCenterRestApiClientAzurePlan.Value
                                                 .ReactivateAzureEntitlement(customerId, azurePlanSubscriptionId, entitlementId));
        }
        catch(Exception exception)
        {
            Log.WriteError($"ReactivateAzurePlanEntitlement. customerId={customerId}, " +
                           $"azurePlanId={azurePlanSubscriptionId}, entitlementId={entitlementId}", exception);
            throw;
        }
    }

    /// <summary>
    /// Status is carried twice: StatusStr keeps Partner Center's raw text, and Status holds the
    /// enum mapped from it.
    /// </summary>
    private static PartnerSubscription ToPartnerSubscription(AzurePlanEntitlement entitlement)
    {
        return new PartnerSubscription
               {
                   Id = entitlement.Id,
                   FriendlyName = entitlement.FriendlyName,
                   StatusStr = entitlement.Status,
                   Status = GetEntitlementStatus(entitlement)
               };
    }

    /// <summary>
    /// Only "deleted", "suspended" and "inactive" get their own enum values, and "inactive" maps to
    /// Updating. Every other status text falls through to Active.
    /// </summary>
    private static SubscriptionStatus GetEntitlementStatus(AzurePlanEntitlement entitlement)
    {
        if(entitlement.Status.EqualsCI("deleted"))
        {
            return SubscriptionStatus.Deleted;
        }
        if(entitlement.Status.EqualsCI("suspended"))
        {
            return SubscriptionStatus.Suspended;
        }

        if(entitlement.Status.EqualsCI("inactive"))
        {
            return SubscriptionStatus.Updating;
        }

        return SubscriptionStatus.Active;
    }

    /// <summary>
    /// A new BillingV2 client is built on each call from the application credentials and refresh
    /// token. Both early returns yield an empty array without downloading anything: one when the
    /// operation reports Failed, one when polling gets no RetryAfter hint. Exceptions are logged
    /// and rethrown, and the end marker is written in every case.
    /// </summary>
    public async Task<UtilizationRecordAzurePlan[]> GetAzurePlanUtilizationRecordsV2(string currency, AzurePlanInvoicePeriod period)
    {
        Log.WriteStart($"GetAzurePlanUtilizationRecordsV2, currency: {currency} AzurePlanInvoicePeriod: {period}");
        try
        {
            // Stays empty on every early return, so callers get an empty array rather than null.
            List<UtilizationRecordAzurePlan> result = [];
            PartnerCenterRestApiClientBillingV2 client = new(TalleRexApplicationDisplayName!, CSPartnerId!,
                                                             TalleRexApplicationClientId!,
                                                             TalleRexApplicationClientSecret!,
                                                             ApiAuthRefreshToken!, HttpClientFactory);
            Log.WriteInfo("Request OperationLocation");
            string operationLocation = await client.GetConsumptionItemsOperationLocation(currency, period);
            Log.WriteInfo($"OperationLocation: '{operationLocation}'");
            Log.WriteInfo("Request OperationStatus");
            OperationResult? operationStatus = await client.GetOperationStatus(operationLocation);
            // These three statuses mean the export is still in progress. The loop ends only when
            // the status leaves them or RetryAfter is absent.
            while(operationStatus.Status.EqualsCI("running") ||
                  operationStatus.Status.EqualsCI("notstarted") ||
                  operationStatus.Status.EqualsCI("processing"))
            {
                if(operationStatus.RetryAfter == null)
                {
                    return result.ToArray();
                }
                Log.WriteInfo($"Operation status: {operationStatus.Status}. Delay on {operationStatus.RetryAfter.Value.Seconds}s");
                // Waits according to the RetryAfter hint before polling the same operation
                // location again.
                await Task.Delay(operationStatus.RetryAfter.Value * 1000);
                operationStatus = await client.GetOperationStatus(operationLocation);
            }
            Log.WriteInfo($"OperationStatus: '{operationStatus.Status}'");
            if(operationStatus.Status.EqualsCI("failed"))
            {
                Log.WriteInfo($"Error: '{operationStatus.Error?.Message}'");
                return result.ToArray();
            }
            // Any terminal status other than "failed" is treated as finished, and its
            // ResourceLocation is used for the download.
            Log.WriteInfo($"ResourceLocation: '{operationStatus.ResourceLocation.RootDirectory}'");

            Log.WriteInfo($"Download Files to memory");
            // Blobs are processed in the order returned, and each one appends its records to the
            // shared result list.
            BillingBlobData[] blobs = await PartnerCenterRestApiClientBillingV2.DownloadBlobs(operationStatus.ResourceLocation);
            foreach (BillingBlobData blob in blobs)
            {
                ProcessUtilizationRecordsBlob(blob, result);
            }

            return result.ToArray();
        }
        catch(Exception exception)
        {
            Log.WriteError(exception);
            throw;
        }
        finally
        {
            Log.WriteEnd("GetAzurePlanUtilizationRecordsV2");
        }
    }

    /// <summary>
    /// Each blob is read as line-delimited JSON, one UsageData object per line, decoded by
    /// StreamReader's default UTF-8 handling. A line that deserializes to null is still passed on,
    /// and ConvertUsageData then reports it as "azureUtilizationRecord: null".
    /// </summary>
    private static void ProcessUtilizationRecordsBlob(BillingBlobData blob, ICollection<UtilizationRecordAzurePlan> result)
    {
        using MemoryStream stream = new(blob.FileData);
        using StreamReader reader = new(stream);
        while(!reader.EndOfStream)
        {
            string? line = reader.ReadLine();
            if(line != null)
            {
                UsageData? usageData = JsonConvert.DeserializeObject<UsageData>(line);
                result.Add(ConvertUsageData(usageData!));
            }
        }
    }

    /// <summary>
    /// Each usage line covers one day, so the end time is the usage date plus one day, and the time
    /// offset is 0. Quantity and pre-tax total are converted to double. A missing location becomes
    /// an empty string. The partner earned credit rate is the reported percentage divided by 100,
    /// with a missing percentage counted as 0.
    /// </summary>
    private static UtilizationRecordAzurePlan ConvertUsageData(UsageData usageData)
    {
        try
        {
            UtilizationRecordAzurePlan utilizationRecordAzurePlan = new()
            {
                PartnerId = usageData.PartnerId,
                CustomerId = usageData.CustomerId,
                CustomerName = usageData.CustomerName,
                UsageStartTimeUtc = usageData.UsageDate,
                UsageEndTimeUtc = usageData.UsageDate.AddDays(1),
                OriginTimeOffset = 0,
                ResourceId = usageData.MeterId,
                ResourceName = usageData.MeterName,
                ResourceCategory = usageData.MeterCategory,
                ResourceSubcategory = usageData.MeterSubCategory,
                Quantity = (double)usageData.Quantity,
                Unit = usageData.Unit,
                InfoFields = [],
                ResourceUri = usageData.ResourceUri,
                Location = usageData.ResourceLocation ?? "",
                PartNumber = "",
                OrderNumber = "",
                Tags = [],
                AttributesObjectType = "DailyRatedUsageLineItem",
                BillingTotal = (double)usageData.BillingPreTaxTotal,
                SubscriptionId = usageData.EntitlementId,
                EffectiveUnitPrice = usageData.EffectiveUnitPrice,
                Currency = usageData.BillingCurrency,
                RateOfPartnerEarnedCredit = (usageData.PartnerEarnedCreditPercentage ?? 0) / 100
            };
            return utilizationRecordAzurePlan;
        }
        catch(Exception exception)
        {
            // The failing record is serialized into the message so the bad line can be identified.
            // The original exception is kept as the inner exception.
            throw new BasePanelException(usageData == null ? "azureUtilizationRecord: null" : JsonConvert.SerializeObject(usageData), exception);
        }
    }

    /// <summary>
    /// Delegates to the Partner Center client, logging any failure before rethrowing it unchanged.
    /// </summary>
    public async Task<PartnerSubscription?> GetCustomerSubscription(string? customerId, string? subscriptionId)
    {
        try
        {
            return await _partnerCenterApiClient.Value.GetCustomerSubscription(customerId, subscriptionId);
        }
        catch(Exception exception)
        {
            Log.WriteError(exception);
            throw;
        }
    }

    /// <summary>
    /// A new subscription client is built on each call with the tenant application credentials. The
    /// rename runs inside RunWithProcessException.
    /// </summary>
    public void UpdateSubscriptionFriendlyName(string? customerId, string? subscriptionId, string newFriendlyName)
    {
        RunWithProcessException(() =>
        {
            AzureRestApiClientSubscription client = new(customerId, subscriptionId,
                                                        TalleRexTenantApplicationClientId,
                                                        TalleRexTenantApplicationClientSecret, HttpClientFactory);
            client.Rename(newFriendlyName);
        });
    }

    public async Task<PartnerBillingProfile> GetPartnerBillingProfile()
    {
        return await RunWithProcessException(() => _partnerCenterApiClient.Value.GetPartnerBillingProfile());
    }

    /// <summary>
    /// Failures propagate here, unlike GetCustomerBudget, so a failed write is not silently
    /// ignored.
    /// </summary>
    public virtual async Task SetCustomerBudget(Guid tenantId, decimal budget)
    {
        await PartnerCenterApiClientCustomers.Value.SetCustomerBudget(tenantId, budget);
    }

    /// <summary>
    /// A missing budget and any exception both return 0, so callers cannot tell a failed read from
    /// a zero budget.
    /// </summary>
    public virtual async Task<decimal> GetCustomerBudget(Guid tenantId)
    {
        try
        {
            return await PartnerCenterApiClientCustomers.Value.GetCustomerBudget(tenantId) ?? 0;
        }
        catch(Exception)
        {
            return 0;
        }
    }

    public async Task<string> GetAzurePlanCatalogItemId()
    {
        return await _partnerCenterApiClient.Value.GetAzurePlanCatalogItemId();
    }

    /// <summary>
    /// Each subscription client supplies its own location list, which turns resource location names
    /// into display names; an unmatched location gives a null display name. Types starting with
    /// microsoft.insights are skipped, compared case-insensitively. The lazy Select is materialized
    /// by AddRange inside the same iteration, so each query uses that iteration's locations.
    /// </summary>
    public AzureResource[] GetAzureResources(OrganizationO365Settings o365Settings)
    {
        IEnumerable<AzureRestApiClientBase> clients = GetAzureClients(o365Settings);
        List<AzureResource> azureResources = new();
        foreach(AzureRestApiClientBase client in clients)
        {
            AzureLocation[] locations = client.GetAzureLocations();
            IEnumerable<AzureResource> resources = client.GetResources("")
                                                         .Where(resource => !resource.Type.StartsWith("microsoft.insights", StringComparison.OrdinalIgnoreCase))
                                                         .Select(resource => new AzureResource
                                                                             {
                                                                                 Name = resource.Name,
                                                                                 Location = resource.Location,
                                                                                 GroupName = resource.Id.Split('/')[4],
                                                                                 LocationDisplayname = Array.Find(locations, location => location.Name == resource.Location)?.DisplayName,
                                                                                 Type = resource.Type,
                                                                                 Id = resource.Id,
                                                                                 SubscriptionId = resource.Id.Split('/')[2],
                                                                                 Tags = MapResourceTags(resource.Tags)
                                                                             });
            azureResources.AddRange(resources);
        }

        return azureResources.ToArray();
    }

    /// <summary>
    /// A null or empty tag dictionary yields an empty array; otherwise there is one tag per
    /// key/value entry.
    /// </summary>
    private static AzureResourceTag[] MapResourceTags(Dictionary<string, string>? tags)
    {
        if(tags == null || tags.Count == 0)
        {
            return [];
        }

        return tags.Select(tag => new AzureResourceTag
                                  {
                                      Name = tag.Key,
                                      Value = tag.Value
                                  })
                   .ToArray();
    }

    /// <summary>
    /// Every call fetches the full resource list, then sorts it by Id with ordinal comparison so
    /// page boundaries are repeatable. A page size of 0 or less becomes 200, and larger sizes are
    /// capped at 1000; a negative index becomes 0. For example, a size of 50 and index 3 skip 150
    /// and take 50. An index past the end gives empty Items while TotalCount still reports the full
    /// count.
    /// </summary>
    public AzureResourcesPage GetAzureResourcesPage(OrganizationO365Settings o365Settings, int pageSize, int pageIndex)
    {
        AzureResource[] resources = GetAzureResources(o365Settings) ?? [];
        int size = pageSize <= 0 ? 200 : Math.Min(pageSize, 1000);
        int index = pageIndex < 0 ? 0 : pageIndex;
        AzureResource[] page = resources.OrderBy(r => r.Id, StringComparer.Ordinal)
                                        .Skip(index * size)
                                        .Take(size)
                                        .ToArray();
        return new AzureResourcesPage
               {
                   Items = page,
                   TotalCount = resources.Length,
                   PageIndex = index,
                   PageSize = size
               };
    }

    /// <summary>
    /// Because this is an iterator, GetClientsParameters runs only when the sequence is first
    /// enumerated. It then yields one client per subscription id, all sharing one tenant id and the
    /// tenant application credentials.
    /// </summary>
    private IEnumerable<AzureRestApiClientBase> GetAzureClients(OrganizationO365Settings o365Settings)
    {
        GetClientsParameters(o365Settings, out string tenantId, out string[] subscriptionsIds);
        foreach(string subscriptionsId in subscriptionsIds)
        {
            AzureRestApiClientBase client = new(tenantId, subscriptionsId,
                                                TalleRexTenantApplicationClientId,
                                                TalleRexTenantApplicationClientSecret,
                                                HttpClientFactory);
            yield return client;
        }
    }

    /// <summary>
    /// Builds a single Key Vault client for the one subscription and resource group returned by
    /// GetClientParameters.
    /// </summary>
    private AzureRestApiClientKeyVault GetAzureRestApiClientKeyVault(OrganizationO365Settings o365Settings)
    {
        GetClientParameters(o365Settings, out string subscriptionId, out string resourceGroupName);
        AzureRestApiClientKeyVault client = new(subscriptionId, resourceGroupName,
                                                TalleRexTenantApplicationClientId,
                                                TalleRexTenantApplicationClientSecret,
                                                HttpClientFactory);
        return client;
    }
}
