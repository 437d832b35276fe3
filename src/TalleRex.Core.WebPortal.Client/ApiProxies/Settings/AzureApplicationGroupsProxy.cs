/*
 * Implements IAzureConsentApprovalsController on the client by turning each interface call into a
 * POST to a path under Settings/AzureApplicationGroups. The actual sending is left to the Post and
 * PostNullable helpers inherited from ProxyBase. Every operation comes in two overloads: a short
 * one, and one that also takes a nullable cancellation token and timeout and passes both on
 * unchanged. Each request carries one payload: the lone argument itself, an anonymous object
 * grouping several arguments, or an empty anonymous object when there is nothing to send. The
 * class declares no fields; the injected IHttpClientFactory and NavigationManager go straight to
 * the ProxyBase constructor.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// The class is not abstract and implements the same interface it passes to ProxyBase, so the
/// compiler requires a method here for every interface member. Adding a member to
/// IAzureApplicationGroupsController breaks the build until a matching proxy method is written.
/// </summary>
public class AzureApplicationGroupsProxy(
    IHttpClientFactory httpClientFactory,
    NavigationManager navigationManager)
    : ProxyBase<IAzureApplicationGroupsController>(httpClientFactory, navigationManager),
        IAzureApplicationGroupsController
{
    public async Task<TablePagedDataUi<AzureApplicationGroupUi>> GetApplicationGroupsPaged(
        TableSearchPagedFilter filter)
    {
        // The route is a string literal and is not derived from the method name. Renaming this
        // method or the server action means editing the path by hand.
        return await Post<TablePagedDataUi<AzureApplicationGroupUi>>(
            "Settings/AzureApplicationGroups/GetApplicationGroupsPaged", filter);
    }

    public async Task<TablePagedDataUi<AzureApplicationGroupUi>> GetApplicationGroupsPaged(
        TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        // Sends the same request as the overload above. The token and timeout are forwarded to
        // Post exactly as given, null included, so what a null value means is decided in
        // ProxyBase.
        return await Post<TablePagedDataUi<AzureApplicationGroupUi>>(
            "Settings/AzureApplicationGroups/GetApplicationGroupsPaged", filter, cancellationToken, timeout);
    }

    public async Task<AzureApplicationGroupUi> GetApplicationGroup(int id)
    {
        // The int id is sent as the whole payload and is not wrapped in an object.
        return await Post<AzureApplicationGroupUi>(
            "Settings/AzureApplicationGroups/GetApplicationGroup", id);
    }

    public async Task<AzureApplicationGroupUi> GetApplicationGroup(int id, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<AzureApplicationGroupUi>(
            "Settings/AzureApplicationGroups/GetApplicationGroup", id, cancellationToken, timeout);
    }

    public async Task<int> CreateApplicationGroup(AzureApplicationGroupUi group, List<int> applicationIds)
    {
        // The anonymous object takes its property names, group and applicationIds, from the
        // parameter names. Renaming either parameter therefore changes the shape of the payload.
        // The int result is returned exactly as Post yields it.
        return await Post<int>(
            "Settings/AzureApplicationGroups/CreateApplicationGroup", new { group, applicationIds });
    }

    public async Task<int> CreateApplicationGroup(AzureApplicationGroupUi group, List<int> applicationIds,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>(
            "Settings/AzureApplicationGroups/CreateApplicationGroup", new { group, applicationIds }, cancellationToken,
            timeout);
    }

    public async Task UpdateApplicationGroup(AzureApplicationGroupUi group, List<int> applicationIds)
    {
        // Calls the non-generic Post because no result is read. The payload has the same shape as
        // in CreateApplicationGroup, so both calls must change together if the fields change.
        await Post("Settings/AzureApplicationGroups/UpdateApplicationGroup", new { group, applicationIds });
    }

    public async Task UpdateApplicationGroup(AzureApplicationGroupUi group, List<int> applicationIds,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/AzureApplicationGroups/UpdateApplicationGroup", new { group, applicationIds }, cancellationToken,
            timeout);
    }

    public async Task DeleteApplicationGroup(int id)
    {
        // Like GetApplicationGroup, this sends the bare id as the payload.
        await Post("Settings/AzureApplicationGroups/DeleteApplicationGroup", id);
    }

    public async Task DeleteApplicationGroup(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/AzureApplicationGroups/DeleteApplicationGroup", id, cancellationToken, timeout);
    }

    // Application catalog / customers

    public async Task<TablePagedDataUi<AzureApplicationCatalogUi>> GetApplicationCatalogPaged(
        AzureApplicationCatalogPagedFilter filter)
    {
        // Takes AzureApplicationCatalogPagedFilter rather than the TableSearchPagedFilter used for
        // groups, but returns the same TablePagedDataUi wrapper.
        return await Post<TablePagedDataUi<AzureApplicationCatalogUi>>(
            "Settings/AzureApplicationGroups/GetApplicationCatalogPaged", filter);
    }

    public async Task<TablePagedDataUi<AzureApplicationCatalogUi>> GetApplicationCatalogPaged(
        AzureApplicationCatalogPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<AzureApplicationCatalogUi>>(
            "Settings/AzureApplicationGroups/GetApplicationCatalogPaged", filter, cancellationToken, timeout);
    }

    public async Task SetApplicationRiskLevel(int applicationId, RiskLevelUi riskLevel)
    {
        // The payload properties are named applicationId and riskLevel after the parameters, and
        // the enum value is sent as the caller passed it.
        await Post("Settings/AzureApplicationGroups/SetApplicationRiskLevel", new { applicationId, riskLevel });
    }

    public async Task SetApplicationRiskLevel(int applicationId, RiskLevelUi riskLevel,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/AzureApplicationGroups/SetApplicationRiskLevel", new { applicationId, riskLevel },
            cancellationToken, timeout);
    }

    public async Task<List<AzureApplicationCustomerUi>> GetApplicationCustomers(int applicationId)
    {
        // The application id is the bare payload, and the result is a plain list rather than a
        // paged wrapper.
        return await Post<List<AzureApplicationCustomerUi>>(
            "Settings/AzureApplicationGroups/GetApplicationCustomers", applicationId);
    }

    public async Task<List<AzureApplicationCustomerUi>> GetApplicationCustomers(int applicationId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<AzureApplicationCustomerUi>>(
            "Settings/AzureApplicationGroups/GetApplicationCustomers", applicationId, cancellationToken, timeout);
    }

    public async Task<List<AzureApplicationGroupUi>> GetAllApplicationGroups()
    {
        // An empty anonymous object fills the payload argument because this call has no input to
        // send.
        return await Post<List<AzureApplicationGroupUi>>(
            "Settings/AzureApplicationGroups/GetAllApplicationGroups", new { });
    }

    public async Task<List<AzureApplicationGroupUi>> GetAllApplicationGroups(
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<List<AzureApplicationGroupUi>>(
            "Settings/AzureApplicationGroups/GetAllApplicationGroups", new { }, cancellationToken, timeout);
    }

    public async Task SetApplicationGroups(int applicationId, List<int> groupIds)
    {
        // The caller's groupIds list is sent as given. An empty list still goes out as an empty
        // list and is not skipped.
        await Post("Settings/AzureApplicationGroups/SetApplicationGroups", new { applicationId, groupIds });
    }

    public async Task SetApplicationGroups(int applicationId, List<int> groupIds, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Settings/AzureApplicationGroups/SetApplicationGroups", new { applicationId, groupIds }, cancellationToken,
            timeout);
    }

    // Dashboard

    public async Task<AzureAppDashboardUi> GetAppDashboard()
    {
        // Like GetAllApplicationGroups, this sends an empty anonymous object as the payload.
        return await Post<AzureAppDashboardUi>("Settings/AzureApplicationGroups/GetAppDashboard", new { });
    }

    public async Task<AzureAppDashboardUi> GetAppDashboard(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<AzureAppDashboardUi>("Settings/AzureApplicationGroups/GetAppDashboard", new { }, cancellationToken,
            timeout);
    }

    // Report

    public async Task<byte[]> GetAzureAppsReportFile()
    {
        // Uses PostNullable instead of Post, the same helper GetByLink uses for its nullable
        // result, and returns the byte array as that helper yields it.
        return await PostNullable<byte[]>("Settings/AzureApplicationGroups/GetAzureAppsReportFile", new { });
    }

    public async Task<byte[]> GetAzureAppsReportFile(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await PostNullable<byte[]>("Settings/AzureApplicationGroups/GetAzureAppsReportFile", new { }, cancellationToken,
            timeout);
    }
}
