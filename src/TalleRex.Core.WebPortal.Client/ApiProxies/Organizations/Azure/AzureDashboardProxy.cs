/*
 * Forwards each Azure dashboard call to the server as a POST on a route under
 * "Organizations/Azure/AzureDashboard/", named after the method, and returns the typed result that
 * the inherited Post or PostNullable helper produces. Each operation comes as a pair of overloads
 * that share a route and a request shape. The second overload adds an optional cancellation token
 * and timeout. Beyond what the base class holds, the proxy keeps no state, so calls need no set
 * order. Data moves one way: parameters go into a request object, and the response comes back as
 * the interface's result type.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared.File;
using Microsoft.AspNetCore.Components;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Azure;


/// <summary>
/// Implements IAzureDashboardController directly, so code written against that interface can use
/// this client proxy in place of the controller. Every interface member becomes one HTTP call.
/// </summary>
public class AzureDashboardProxy : ProxyBase<IAzureDashboardController>, IAzureDashboardController
{
    /// <summary>
    /// Hands the HTTP client factory and navigation manager to ProxyBase. The class adds no fields
    /// of its own, so everything the calls need comes from the base.
    /// </summary>
    public AzureDashboardProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) {  }

    /// <summary>
    /// The anonymous request object takes its property names from the parameter names. Renaming a
    /// parameter therefore renames the property sent in the request body, even though the C# call
    /// sites still compile.
    /// </summary>
    public virtual async Task<AzureResourcesDataChartUi> GetAzureCostByResourcesData(int orgItemId, int billingYear, int billingMonth, int currentDay, string resourceCategory, string resourceGroup, bool isSystemLevelMode, string[] resourceGroups, string subscriptions) =>
        await Post<AzureResourcesDataChartUi>("Organizations/Azure/AzureDashboard/GetAzureCostByResourcesData", request: new { orgItemId, billingYear, billingMonth, currentDay, resourceCategory, resourceGroup, isSystemLevelMode, resourceGroups, subscriptions });

    /// <summary>
    /// Same route and request object as the overload above, plus a cancellation token and timeout
    /// passed through to Post. When a route or request shape changes, both overloads must change
    /// together.
    /// </summary>
    public virtual async Task<AzureResourcesDataChartUi> GetAzureCostByResourcesData(int orgItemId, int billingYear, int billingMonth, int currentDay, string resourceCategory, string resourceGroup, bool isSystemLevelMode, string[] resourceGroups, string subscriptions, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<AzureResourcesDataChartUi>("Organizations/Azure/AzureDashboard/GetAzureCostByResourcesData", request: new { orgItemId, billingYear, billingMonth, currentDay, resourceCategory, resourceGroup, isSystemLevelMode, resourceGroups, subscriptions }, cancellationToken, timeout);


    /// <summary>
    /// workDate is sent as a full DateTime. The proxy does not trim the value to a date or convert
    /// it.
    /// </summary>
    public virtual async Task<FileInfoForDownload> GetConsumptionReportForDownload(int packageId, int orgItemId, DateTime workDate) =>
        await Post<FileInfoForDownload>("Organizations/Azure/AzureDashboard/GetConsumptionReportForDownload", request: new { packageId, orgItemId, workDate });

    public virtual async Task<FileInfoForDownload> GetConsumptionReportForDownload(int packageId, int orgItemId, DateTime workDate, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<FileInfoForDownload>("Organizations/Azure/AzureDashboard/GetConsumptionReportForDownload", request: new { packageId, orgItemId, workDate }, cancellationToken, timeout);


    /// <summary>
    /// The range is given as two separate year/month pairs. The proxy does not check that the start
    /// comes before the end, and it passes the numeric result through untouched.
    /// </summary>
    public virtual async Task<int> GenerateConsumptionReport(int orgItemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo) =>
        await Post<int>("Organizations/Azure/AzureDashboard/GenerateConsumptionReport", request: new { orgItemId, billingYearFrom, billingMonthFrom, billingYearTo, billingMonthTo });

    public virtual async Task<int> GenerateConsumptionReport(int orgItemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<int>("Organizations/Azure/AzureDashboard/GenerateConsumptionReport", request: new { orgItemId, billingYearFrom, billingMonthFrom, billingYearTo, billingMonthTo }, cancellationToken, timeout);


    /// <summary>
    /// Unlike the other calls, this one uses PostNullable and passes the bare orgItemId through the
    /// arg parameter rather than wrapping it in an object. The null-capable DateTime? result type
    /// allows a response that carries no timestamp.
    /// </summary>
    public virtual async Task<DateTime?> GetAzureUtilizationLastTimeRecords(int orgItemId) =>
        await PostNullable<DateTime?>("Organizations/Azure/AzureDashboard/GetAzureUtilizationLastTimeRecords", arg: orgItemId);

    public virtual async Task<DateTime?> GetAzureUtilizationLastTimeRecords(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await PostNullable<DateTime?>("Organizations/Azure/AzureDashboard/GetAzureUtilizationLastTimeRecords", arg: orgItemId, cancellationToken, timeout);


    /// <summary>
    /// The request carries the year, month and current day alongside the scope filters.
    /// resourceGroups is sent as an array, while subscriptions is a single string, forwarded
    /// exactly as given.
    /// </summary>
    public virtual async Task<BurnRateDataUi> GetAzureBurnRateData(int orgItemId, int billingYear, int billingMonth, int currentDay, bool isSystemLevelMode, string[] resourceGroups, string subscriptions) =>
        await Post<BurnRateDataUi>("Organizations/Azure/AzureDashboard/GetAzureBurnRateData", request: new { orgItemId, billingYear, billingMonth, currentDay, isSystemLevelMode, resourceGroups, subscriptions });

    public virtual async Task<BurnRateDataUi> GetAzureBurnRateData(int orgItemId, int billingYear, int billingMonth, int currentDay, bool isSystemLevelMode, string[] resourceGroups, string subscriptions, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<BurnRateDataUi>("Organizations/Azure/AzureDashboard/GetAzureBurnRateData", request: new { orgItemId, billingYear, billingMonth, currentDay, isSystemLevelMode, resourceGroups, subscriptions }, cancellationToken, timeout);


    /// <summary>
    /// The flag here is named isAdminReport, not isSystemLevelMode as in the calls above. Because
    /// request property names follow parameter names, the two flags reach the server under
    /// different names.
    /// </summary>
    public virtual async Task<PerDayStackDataUi> GetAzurePerDayPerResourceData(int orgItemId, int billingYear, int billingMonth, int currentDay, bool isAdminReport, string[] resourceGroups, string subscriptions) =>
        await Post<PerDayStackDataUi>("Organizations/Azure/AzureDashboard/GetAzurePerDayPerResourceData", request: new { orgItemId, billingYear, billingMonth, currentDay, isAdminReport, resourceGroups, subscriptions });

    public virtual async Task<PerDayStackDataUi> GetAzurePerDayPerResourceData(int orgItemId, int billingYear, int billingMonth, int currentDay, bool isAdminReport, string[] resourceGroups, string subscriptions, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<PerDayStackDataUi>("Organizations/Azure/AzureDashboard/GetAzurePerDayPerResourceData", request: new { orgItemId, billingYear, billingMonth, currentDay, isAdminReport, resourceGroups, subscriptions }, cancellationToken, timeout);


    /// <summary>
    /// This is the only dashboard call without an orgItemId: it sends just the year, month and
    /// current day.
    /// </summary>
    public virtual async Task<PerDayStackDataUi> GetAzurePerDayPerOrganizationData(int billingYear, int billingMonth, int currentDay) =>
        await Post<PerDayStackDataUi>("Organizations/Azure/AzureDashboard/GetAzurePerDayPerOrganizationData", request: new { billingYear, billingMonth, currentDay });

    public virtual async Task<PerDayStackDataUi> GetAzurePerDayPerOrganizationData(int billingYear, int billingMonth, int currentDay, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<PerDayStackDataUi>("Organizations/Azure/AzureDashboard/GetAzurePerDayPerOrganizationData", request: new { billingYear, billingMonth, currentDay }, cancellationToken, timeout);


    /// <summary>
    /// date is a string passed through without parsing. Whatever format the caller uses is what the
    /// server receives.
    /// </summary>
    public virtual async Task<ConsumedReportItemUi[]> GetAzureConsumedReports(int orgItemId, string date, bool isAdmin) =>
        await Post<ConsumedReportItemUi[]>("Organizations/Azure/AzureDashboard/GetAzureConsumedReports", request: new { orgItemId, date, isAdmin });

    public virtual async Task<ConsumedReportItemUi[]> GetAzureConsumedReports(int orgItemId, string date, bool isAdmin, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<ConsumedReportItemUi[]>("Organizations/Azure/AzureDashboard/GetAzureConsumedReports", request: new { orgItemId, date, isAdmin }, cancellationToken, timeout);


    /// <summary>
    /// Only packageId and the includeOrgWithEmptySettings flag are sent.
    /// </summary>
    public virtual async Task<OrgUi[]> GetAllHostedOrganizations(int packageId, bool includeOrgWithEmptySettings) =>
        await Post<OrgUi[]>("Organizations/Azure/AzureDashboard/GetAllHostedOrganizations", request: new { packageId, includeOrgWithEmptySettings });

    public virtual async Task<OrgUi[]> GetAllHostedOrganizations(int packageId, bool includeOrgWithEmptySettings, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<OrgUi[]>("Organizations/Azure/AzureDashboard/GetAllHostedOrganizations", request: new { packageId, includeOrgWithEmptySettings }, cancellationToken, timeout);


    /// <summary>
    /// The bare userId is passed as the request instead of an anonymous object, so the body is the
    /// number itself, not an object with a userId property. A server-side change to expect a
    /// wrapped value would need a matching change here.
    /// </summary>
    public virtual async Task<OrganizationUi[]> GetCloudFolderOrganizations(int userId) =>
        await Post<OrganizationUi[]>("Organizations/Azure/AzureDashboard/GetCloudFolderOrganizations", request: userId);

    public virtual async Task<OrganizationUi[]> GetCloudFolderOrganizations(int userId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<OrganizationUi[]>("Organizations/Azure/AzureDashboard/GetCloudFolderOrganizations", request: userId, cancellationToken, timeout);
}
