/*
 * An authenticated ASP.NET Core API controller for Microsoft Online, Azure and Office 365
 * operations, where each action is an HTTP POST. Most actions pass their arguments to
 * `Proxies.MicrosoftOnline` or `Proxies.Organizations` from the base `ControllerBaseExt`, await
 * the result, and turn it into UI DTOs with `WebMapper`, either per element through
 * `WebMapper.ToArray` or singly. A few actions add their own logic. `GetO365Offers` filters,
 * counts, sorts and pages the whole offer list in memory. `IsMsolServiceConfigured` checks a peer
 * permission first. The alert-template writers collapse enum selections into strings before the
 * proxy call. The only state held is the injected `PeerRoleService` plus what the base class
 * provides, and the actions need no particular call order.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.AlertTemplates;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.O365Offers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.Prices;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.WebPortal.Server.Controllers.MicrosoftOnline;

/// <summary>
/// The `[controller]` token becomes "MicrosoftOnlineShared", so each action answers at
/// api/MicrosoftOnline/MicrosoftOnlineShared/{ActionName}. With `[ApiController]`, complex
/// parameters such as `O365OfferFilter` bind from the request body by default, and simple ones such
/// as `orgItemId` bind from the query string.
/// </summary>
[Authorize]
[ApiController]
[Route("api/MicrosoftOnline/[controller]/[action]")]
public class MicrosoftOnlineSharedController(
    IProxyProvider proxyProvider,
    AuthorizedUserProvider authorizedUser,
    PeerRoleService peerRoleService)
    : ControllerBaseExt(proxyProvider, authorizedUser), IMicrosoftOnlineSharedController
{
    /// <summary>
    /// Used only by `IsMsolServiceConfigured`, to check for the View permission before the proxy is
    /// asked.
    /// </summary>
    private readonly PeerRoleService _peerRoleService = peerRoleService;

    [HttpPost]
    public async Task<AzureResourceGroupUi[]> GetAzureResourceGroups(int orgItemId)
    {
        var c = await Proxies.MicrosoftOnline.GetAzureResourceGroupsAsync(orgItemId);

        // `ToArray` applies `ToAzureResourceGroupUi` to each proxy element, and most other
        // endpoints here use the same pattern.
        return WebMapper.ToArray(c, WebMapper.ToAzureResourceGroupUi);
    }

    [HttpPost]
    public async Task<AzureLocationUi[]> GetAzureDomainServiceLocations(int orgItemId)
    {
        var c = await Proxies.MicrosoftOnline.GetAzureDomainServiceLocationsAsync(orgItemId);

        return WebMapper.ToArray(c, WebMapper.ToAzureLocationUi);
    }

    [HttpPost]
    public async Task<bool> IsO365SettingsSetUp(int orgItemId)
    {
        // `MosHelper` is called synchronously, and `Task.FromResult` only wraps the finished flag,
        // so this action does no asynchronous work.
        var flag = MosHelper.IsO365SettingsSetUp(Proxies, orgItemId);

        return await Task.FromResult(flag);
    }

    [HttpPost]
    public async Task<bool> IsO365SubscriptionExists(int orgItemId)
    {
        // This overload's return value is discarded, so the endpoint reports only the `exists` out
        // value, whatever the settings check itself returns.
        MosHelper.IsO365SettingsSetUp(Proxies, orgItemId, out var exists);

        return await Task.FromResult(exists);
    }

    [HttpPost]
    public async Task<string> GetOnMicrosoftComDomain(int orgItemId)
    {
        var domain = await Proxies.Organizations.GetOrganizationOnMicrosoftComDomainAsync(orgItemId);

        // Only `DomainName` is returned; the rest of the domain object stays on the server.
        return domain.DomainName;
    }

    [HttpPost]
    public async Task<AzureWorkspaceSimplifyUi[]> GetAzureWorkspacesSimplify(int orgItemId)
    {
        var c = await Proxies.MicrosoftOnline.GetAzureWorkspacesSimplifyAsync(orgItemId);

        return WebMapper.ToArray(c, WebMapper.ToAzureWorkspaceSimplifyUi);
    }

    [HttpPost]
    public async Task<AzureWorkspaceSimplifyUi[]> GetAzureWorkspacesBySubscriptionSimplify(int orgItemId, string subscriptionId)
    {
        // Any exception from the proxy or the mapping is swallowed and an empty array is returned.
        // A caller therefore cannot tell a failed lookup from a subscription that has no
        // workspaces.
        try
        {
            var c = await Proxies.MicrosoftOnline.GetAzureWorkspacesBySubscriptionSimplifyAsync(orgItemId, subscriptionId);

            return WebMapper.ToArray(c, WebMapper.ToAzureWorkspaceSimplifyUi);
        }
        catch (Exception)
        {
            return [];
        }
    }

    [HttpPost]
    public async Task<AzureSubscriptionUi[]> GetAzureSubscriptions(int orgItemId)
    {
        var c = await Proxies.MicrosoftOnline.GetAzureSubsciptionsAsync(orgItemId);

        return WebMapper.ToArray(c, WebMapper.ToAzureSubscriptionUi);
    }

    [HttpPost]
    public async Task ImportSoftwareOffers(byte[] softwareCsvData)
    {
        await Proxies.MicrosoftOnline.ImportSoftwareOffersAsync(softwareCsvData);
    }

    [HttpPost]
    public async Task<bool> HasMicrosoftOnlineService(int orgItemId)
    {
        return await Proxies.MicrosoftOnline.HasMicrosoftOnlineServiceAsync(orgItemId);
    }

    [HttpPost]
    public async Task<bool> IsMsolServiceConfigured()
    {
        // Without the View permission the proxy is never called and false is returned. False can
        // thus mean either "not configured" or "not permitted".
        var hasPerm = await _peerRoleService.HasPerm(PeerPerm.View);

        if (!hasPerm)
            return false;

        return await Proxies.MicrosoftOnline.IsMsolServiceConfiguredAsync();
    }

    [HttpPost]
    public async Task<MicrosoftProductUi[]> GetMicrosoftProducts()
    {
        var o = await Proxies.MicrosoftOnline.GetMicrosoftProductsAsync();

        return WebMapper.ToArray(o, WebMapper.ToMicrosoftProductUi);
    }

    [HttpPost]
    public async Task ImportMicrosoftProductsFromInternet()
    {
        await Proxies.MicrosoftOnline.ImportMicrosoftProductsFromInternetAsync();
    }

    [HttpPost]
    public async Task<MicrosoftServicePlanUi[]> GetProductServicePlans(string productId)
    {
        var c = await Proxies.MicrosoftOnline.GetProductServicePlansAsync(productId);

        // The proxy returns wrapper items; `Select` pulls out each `MicrosoftServicePlan` before
        // mapping, so the wrappers' other data is dropped.
        return WebMapper.ToArray(c.Select(x => x.MicrosoftServicePlan), WebMapper.ToMicrosoftServicePlanUi);
    }

    [HttpPost]
    public async Task<O365OfferRow[]> GetHostingPlanAddonsOffers()
    {
        var result = await Proxies.MicrosoftOnline.GetHostingPlanAddonsOffersAsync();

        return WebMapper.ToArray(result, WebMapper.ToO365OfferRow);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<O365OfferRow>> GetO365Offers(O365OfferFilter o365OfferFilter)
    {
        // Every offer is loaded and then filtered here rather than in the service. Typing it as
        // `IEnumerable` lets the later `Where` calls chain lazily.
        IEnumerable<Providers.Base.MicrosoftOnlineServices.Office365.O365Offer> result = await Proxies.MicrosoftOnline.GetO365OffersAsync();

        // With a value but no column, an offer matches when the value appears in either
        // `DisplayName` or `UnitType`. Case is ignored because both sides are upper-cased, and a
        // null `UnitType` counts as an empty string. For example, "e3" matches a `DisplayName`
        // "Office 365 E3". A column name other than the two handled below leaves the list without
        // a text filter.
        if (o365OfferFilter.FilterColumn == null && o365OfferFilter.FilterValue != null)
        {
            result = result.Where(x =>
                x.DisplayName.ToUpperInvariant().Contains(o365OfferFilter.FilterValue.ToUpperInvariant(), StringComparison.InvariantCulture)
                || (x.UnitType ?? "").ToUpperInvariant().Contains(o365OfferFilter.FilterValue.ToUpperInvariant(), StringComparison.InvariantCulture));
        }
        else if (o365OfferFilter is { FilterColumn: "DisplayNameWithExternalExtra", FilterValue: not null })
        {
            // The "DisplayNameWithExternalExtra" column filters on `DisplayName` alone.
            result = result.Where(x => x.DisplayName.ToUpperInvariant().Contains(o365OfferFilter.FilterValue.ToUpperInvariant(), StringComparison.InvariantCulture));
        }
        else if (o365OfferFilter is { FilterColumn: "UnitType", FilterValue: not null })
        {
            // The "UnitType" column filters on `UnitType` alone, with null again treated as empty.
            result = result.Where(x => (x.UnitType ?? "").ToUpperInvariant().Contains(o365OfferFilter.FilterValue.ToUpperInvariant(), StringComparison.InvariantCulture));
        }

        // `None` means no group filter. Otherwise the enum member name must equal a group's `Name`
        // exactly; InvariantCulture comparison is case-sensitive, so "Exchange" would not match
        // "exchange".
        if (o365OfferFilter.ResourceGroup != O365ResourceGroupsUi.None)
        {
            result = result.Where(x => x.ResourceGroups.Exists(a => a.Name.Equals(o365OfferFilter.ResourceGroup.ToString(), StringComparison.InvariantCulture)));
        }

        if (o365OfferFilter.NotAvailableOnly)
        {
            // Keeps only offers flagged as not available for purchase; this is applied on top of
            // the text and group filters.
            result = result.Where(x => x.IsNotAvailableForPurchase);
        }

        if (o365OfferFilter.InUseOnly)
        {
            // The in-use list is fetched only when this flag is set. Offers are then matched on
            // `OfferId` with case-sensitive equality.
            var offersInUse = await Proxies.MicrosoftOnline.GetO365OffersInUseAsync();

            result = result.Where(x => Array.Exists(offersInUse, inUse => inUse.OfferId.Equals(x.OfferId, StringComparison.InvariantCulture)));
        }

        // `Total` counts all filtered offers before paging, while `Data` holds one page sorted by
        // `DisplayName`, starting at `StartRow()` and at most `PageSize` long. For example, 45
        // matches with `PageSize` 20 give Total 45 and up to 20 rows. The lazy query is enumerated
        // twice, once for `Count` and once for the page, so the filters run twice.
        return new TablePagedDataUi<O365OfferRow>
        {
            Total = result.Count(),
            Data = WebMapper.ToArray(result.OrderBy(x => x.DisplayName)
                                           .Skip(o365OfferFilter.StartRow())
                                           .Take(o365OfferFilter.PageSize), WebMapper.ToO365OfferRow)
        };
    }

    [HttpPost]
    public async Task<O365OfferWithPrerequisites> GetO365OfferWithAllPrerequisiteOffers(string offerId)
    {
        var offer = await Proxies.MicrosoftOnline.GetO365OfferWithAllPrerequisiteOffersAsync(offerId);

        return WebMapper.ToO365OfferWithPrerequisites(offer);
    }

    [HttpPost]
    public async Task<O365OfferEditUi> GetO365OfferByIdWithPrices(string offerId)
    {
        var offer = await Proxies.MicrosoftOnline.GetO365OfferByIdWithPricesAsync(offerId);

        return WebMapper.ToO365OfferEditUi(offer);
    }

    [HttpPost]
    public async Task<O365ResourceGroupUi[]> GetAllO365ResourceGroups()
    {
        var groups = await Proxies.MicrosoftOnline.GetAllO365ResourceGroupsAsync();

        return WebMapper.ToArray(groups, WebMapper.ToO365ResourceGroupUi);
    }

    [HttpPost]
    public async Task<O365OfferReferenceUi[]> GetOfferReferences(string offerId)
    {
        var offers = await Proxies.MicrosoftOnline.GetOfferReferencesAsync(offerId);

        return WebMapper.ToArray(offers, WebMapper.ToO365OfferReferenceUi);
    }

    [HttpPost]
    public async Task<HostingPlanInfoUi[]> GetHostingPlansForO365Offer(string offerId)
    {
        var hostingPlans = await Proxies.MicrosoftOnline.GetHostingPlansForO365OfferAsync(offerId);

        return WebMapper.ToArray(hostingPlans, WebMapper.ToHostingPlanInfoUi);
    }

    [HttpPost]
    public async Task AddO365Offer(O365OfferEditUi offer)
    {
        // The UI edit model is mapped back to the provider offer type before it is sent.
        // `UpdateO365Offer` below uses the same mapping.
        await Proxies.MicrosoftOnline.AddO365OfferAsync(WebMapper.ToO365Offer(offer));
    }

    [HttpPost]
    public async Task UpdateO365Offer(O365OfferEditUi offer)
    {
        await Proxies.MicrosoftOnline.UpdateO365OfferAsync(WebMapper.ToO365Offer(offer));
    }

    [HttpPost]
    public async Task AddOfferReferences(string offerId, string[] offersToUpgrade)
    {
        // `offersToUpgrade` is passed through unchanged, together with the source offer's id.
        await Proxies.MicrosoftOnline.AddOfferReferencesAsync(offerId, offersToUpgrade);
    }

    [HttpPost]
    public async Task<O365OfferReferenceUi[]> GetServiceLevelOfferUpgrades(string offerId)
    {
        var offers = await Proxies.MicrosoftOnline.GetServiceLevelOfferUpgradesAsync(offerId);

        return WebMapper.ToArray(offers, WebMapper.ToO365OfferReferenceUi);
    }

    [HttpPost]
    public async Task AddServiceLevelOfferUpgrades(string offerId, string[] offersToUpgrade)
    {
        await Proxies.MicrosoftOnline.AddServiceLevelOfferUpgradesAsync(offerId, offersToUpgrade);
    }

    [HttpPost]
    public async Task DeleteO365Offer(string offerId)
    {
        await Proxies.MicrosoftOnline.DeleteO365OfferAsync(offerId);
    }

    [HttpPost]
    public async Task<byte[]> GetO365OffersExcelData(O365OfferFilter filter)
    {
        // Unlike `GetO365Offers`, the filter is mapped to the service's own filter type here, and
        // the service builds the spreadsheet bytes.
        return await Proxies.MicrosoftOnline.GetO365OffersExcelDataAsync(WebMapper.ToO365OffersFilter(filter));
    }

    [HttpPost]
    public async Task<TablePagedDataUi<MeterRow>> GetAzureRateCadrMetersPaged(MeterFilter filter)
    {
        // A null filter throws `ArgumentNullException` before any proxy call.
        ArgumentNullException.ThrowIfNull(filter);

        // An empty or null `FilterColumn` becomes null. Otherwise the `MeterRow` property name is
        // translated to its database column by `MapPropertyToDb`, and the result is passed as the
        // first argument next to `FilterValue`.
        var sortColumn = string.IsNullOrEmpty(filter.FilterColumn)
                            ? null
                            : TablePagedFilterHelper.MapPropertyToDb<MeterRow>([filter.FilterColumn]);

        // Paging and ordering happen in the service. `OrderBy` is translated through
        // `MapOrderToDb` only when present, and null is passed otherwise.
        var page = await Proxies.MicrosoftOnline.GetAzureRateCadrMetersPagedAsync(
            sortColumn, filter.FilterValue, filter.CurrencyRegionExpression,
            filter.PageSize, filter.PageIndex,
            filter.OrderBy == null ? null : TablePagedFilterHelper.MapOrderToDb<MeterRow>(filter.OrderBy));

        // `RecordsCount` is the service's total count, while `Meters` holds only the requested
        // page.
        return new TablePagedDataUi<MeterRow>
        {
            Total = page.RecordsCount,
            Data = WebMapper.ToArray(page.Meters, WebMapper.ToMeterRow)
        };
    }

    [HttpPost]
    public async Task<KeyValueUi[]> GetAzureRateCards()
    {
        var rateCards = await Proxies.MicrosoftOnline.GetAzureRateCardsAsync();

        return WebMapper.ToArray(rateCards, WebMapper.ToKeyValueUi);
    }

    [HttpPost]
    public async Task<RateUi[]> GetAzureRateCardMeteRates(long meterId)
    {
        // `meterId` is a long, and the rates for that single meter are mapped one by one to
        // `RateUi`.
        var result = await Proxies.MicrosoftOnline.GetAzureRateCardMeteRatesAsync(meterId);

        return WebMapper.ToArray(result, WebMapper.ToRateUi);
    }

    [HttpPost]
    public async Task<PublishingResultUi> CheckPublishingOfAzureAlertTemplate(int userId, int organizationItemId, int templateId, bool onlyActiveUsers)
    {
        var result = await Proxies.MicrosoftOnline.CheckPublishingOfAzureAlertTemplateAsync(userId, organizationItemId, templateId, onlyActiveUsers);

        return WebMapper.ToPublishingResultUi(result);
    }

    [HttpPost]
    public async Task<TablePagedDataUi<AlertTemplateRow>> GetAzureAlertTemplatesPaged(AlertTemplatesFilter filter)
    {
        // Unlike the meter endpoint, the filter column and order are passed raw, without any
        // property-to-column mapping. Here `PageIndex` comes before `PageSize` in the argument
        // order.
        ArgumentNullException.ThrowIfNull(filter);

        var page = await Proxies.MicrosoftOnline.GetAzureAlertTemplatesPagedAsync(
            filter.UserId,
            filter.ItemId,
            filter.FilterColumn,
            filter.FilterValue,
            filter.OrderBy,
            filter.PageIndex,
            filter.PageSize);

        return new TablePagedDataUi<AlertTemplateRow>
        {
            Total = page.RecordsCount,
            Data = WebMapper.ToArray(page.AlertTemplatesPage, WebMapper.ToAlertTemplateRow)
        };
    }

    [HttpPost]
    public async Task DeleteAzureAlertTemplate(int userId, int id)
    {
        await Proxies.MicrosoftOnline.DeleteAzureAlertTemplateAsync(userId, id);
    }

    [HttpPost]
    public async Task CreateOrUpdateAzureAlertRules(int organizationItemId, string resourceGroup, string locationForNewResourceGroup, int templateId)
    {
        // Passes `locationForNewResourceGroup` along with `resourceGroup` to the service.
        await Proxies.MicrosoftOnline.CreateOrUpdateAzureAlertRulesAsync(organizationItemId, resourceGroup, locationForNewResourceGroup, templateId);
    }

    [HttpPost]
    public async Task<string[]> SyncAlertRulesFromAzure(int organizationItemId)
    {
        var result = await Proxies.MicrosoftOnline.SyncAlertRulesFromAzureAsync(organizationItemId);

        // A failed sync becomes an exception built from the result by `ApiExceptionHelper`. On
        // success, null `InfoMessages` yields an empty array instead of null.
        if (!result.IsSuccess)
            throw ApiExceptionHelper.CreateApiException(result);

        return result.InfoMessages?.ToArray() ?? [];
    }

    [HttpPost]
    public async Task<AzureLocationUi[]> GetAzureLocations(int organizationItemId, string provideNameSpace, string resourceTypeName)
    {
        var locations = await Proxies.MicrosoftOnline.GetAzureLocationsAsync(organizationItemId, provideNameSpace, resourceTypeName);

        return WebMapper.ToArray(locations, WebMapper.ToAzureLocationUi);
    }

    [HttpPost]
    public async Task<string[]> GetAzureTenants(int userId)
    {
        // The tenant strings are returned as-is, with no mapping step.
        return await Proxies.MicrosoftOnline.GetAzureTenantsAsync(userId);
    }

    [HttpPost]
    public async Task<string[]> GetAllAzureResourcesTypesOfTenants(int userId, int tenant)
    {
        return await Proxies.MicrosoftOnline.GetAllAzureResourcesTypesOfTenantsAsync(userId, tenant);
    }

    [HttpPost]
    public async Task<ActivityLogOperationUi[]> GetAzureActivityLogOperations(int userId, string resourceType)
    {
        var result = await Proxies.MicrosoftOnline.GetAzureActivityLogOperationsAsync(userId, resourceType);

        return WebMapper.ToArray(result, WebMapper.ToActivityLogOperationUi);
    }

    [HttpPost]
    public async Task<MetricDefinitionUi[]> GetAzureMetricDefinitions(int userId, int tenant, string resourceType)
    {
        var result = await Proxies.MicrosoftOnline.GetAzureMetricDefinitionsAsync(userId, tenant, resourceType);

        return WebMapper.ToArray(result, WebMapper.ToMetricDefinitionUi);
    }

    [HttpPost]
    public async Task<AlertTemplateUi> GetAzureAlertTemplate(int templateId)
    {
        var result = await Proxies.MicrosoftOnline.GetAzureAlertTemplateAsync(templateId);

        return WebMapper.ToAlertTemplateUi(result);
    }

    [HttpPost]
    public async Task<SavedSearchUi[]> GetAzureSavedSearches(int userId)
    {
        var result = await Proxies.MicrosoftOnline.GetAzureSavedSearchesAsync(userId);

        return WebMapper.ToArray(result, WebMapper.ToSavedSearchUi);
    }

    [HttpPost]
    public async Task<AlertTemplateUi> GetAzureActivityLogAlertTemplate(int templateId)
    {
        var result = await Proxies.MicrosoftOnline.GetAzureActivityLogAlertTemplateAsync(templateId);

        return WebMapper.ToAlertTemplateUi(result);
    }

    [HttpPost]
    public async Task<AlertTemplateUi> GetAzureMetricAlertTemplate(int templateId)
    {
        var result = await Proxies.MicrosoftOnline.GetAzureMetricAlertTemplateAsync(templateId);

        return WebMapper.ToAlertTemplateUi(result);
    }

    [HttpPost]
    public async Task<AlertTemplateUi> GetAzureLogAlertActionTemplate(int templateId)
    {
        var result = await Proxies.MicrosoftOnline.GetAzureLogAlertActionTemplateAsync(templateId);

        return WebMapper.ToAlertTemplateUi(result);
    }

    [HttpPost]
    public async Task<AlertTemplateUi> GetAzureAlertTemplateByName(int userId, string name)
    {
        var result = await Proxies.MicrosoftOnline.GetAzureAlertTemplateByNameAsync(userId, name);

        return WebMapper.ToAlertTemplateUi(result);
    }

    /// <summary>
    /// Collapses a multi-select of enum values into the string the service expects. Null, an empty
    /// array, or any occurrence of `all` gives the name of `all`. Otherwise the distinct member
    /// names are joined with ";". For example, [A, B, A] gives "A;B", and [A, All] gives "All".
    /// </summary>
    private static string JoinAlertConditionValues<T>(T[]? values, T all) where T : struct, Enum =>
        values is null || values.Length == 0 || Array.Exists(values, v => v.Equals(all))
            ? all.ToString()
            : string.Join(";", values.Distinct().Select(v => v.ToString()));

    [HttpPost]
    public async Task AddOrUpdateAzureActivityLogAlertTemplate(AlertTemplateUi template)
    {
        // A null template throws before any proxy call. The same guard appears in the metric and
        // log alert writers below.
        ArgumentNullException.ThrowIfNull(template);

        // `Category` is sent by its enum name, while `Levels` and `Statuses` are collapsed through
        // `JoinAlertConditionValues` with their respective `All` members.
        await Proxies.MicrosoftOnline.AddOrUpdateAzureActivityLogAlertTemplateAsync(
            template.UserId,
            template.Id,
            template.Enabled,
            template.DisablingOnCustomerLevel,
            template.ResourceType,
            template.Name,
            template.Description,
            template.EmailAddresses,
            template.SearchQuery,
            template.SavedSearchId,
            template.Category.ToString(),
            template.OperationName,
            JoinAlertConditionValues(template.Levels, ActivityLogEventLevelUi.All),
            JoinAlertConditionValues(template.Statuses, ActivityLogStatusUi.All),
            template.Caller);
    }

    [HttpPost]
    public async Task AddOrUpdateAzureMetricAlertTemplate(AlertTemplateUi template)
    {
        ArgumentNullException.ThrowIfNull(template);

        // Severity is sent as the enum's integer value but `EvaluationFrequency` by its name. Each
        // entry in `Criterias` is mapped to the service's criteria object.
        await Proxies.MicrosoftOnline.AddOrUpdateAzureMetricAlertTemplateAsync(
            template.UserId,
            template.Id,
            template.Enabled,
            template.DisablingOnCustomerLevel,
            template.ResourceType,
            template.Name,
            template.Description,
            template.EmailAddresses,
            template.SearchQuery,
            template.SavedSearchId,
            (int)template.MetricAlertSeverity,
            template.EvaluationFrequency.ToString(),
            template.WindowSize,
            WebMapper.ToArray(template.Criterias, WebMapper.ToMetricCriteriaObject)
        );
    }

    [HttpPost]
    public async Task AddOrUpdateAzureLogAlertActionTemplate(AlertTemplateUi template)
    {
        ArgumentNullException.ThrowIfNull(template);

        // `ThresholdOperator` and `LogAlertSeverity` are sent by enum name, and the remaining
        // timing and threshold fields pass through unchanged.
        await Proxies.MicrosoftOnline.AddOrUpdateAzureLogAlertActionTemplateAsync(
            template.UserId,
            template.Id,
            template.Enabled,
            template.DisablingOnCustomerLevel,
            template.Name,
            template.Description,
            template.EmailAddresses,
            template.SearchQuery,
            template.SavedSearchId,
            template.ThresholdOperator.ToString(),
            template.ThresholdValue,
            template.CustomEmailSubject,
            template.LogAlertSeverity.ToString(),
            template.Interval,
            template.QueryTimeSpan,
            template.TimeAggregation,
            template.MetricMeasureColumn,
            template.NumberOfEvaluationPeriods,
            template.MinFailingPeriodsToAlert
        );
    }

    [HttpPost]
    public async Task SetMinAzureBillingDate(int packageId, DateTime minAzureBillingDate)
    {
        // Forwards the package id and date unchanged to the service.
        await Proxies.MicrosoftOnline.SetMinAzureBillingDateAsync(packageId, minAzureBillingDate);
    }

    [HttpPost]
    public async Task<IntuneWindowsAutopilotProfileUi[]> GetWindowsAutopilotProfiles(int orgItemId)
    {
        // The proxy is called with includeAssignments set to true.
        var profiles = await Proxies.MicrosoftOnline.GetWindowsAutopilotProfilesAsync(orgItemId, includeAssignments: true);

        // Each profile, including the assignments requested above, is mapped to
        // `IntuneWindowsAutopilotProfileUi`.
        return WebMapper.ToArray(profiles, WebMapper.ToIntuneWindowsAutopilotProfileUi);
    }
}
