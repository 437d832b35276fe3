/*
 * Gives client-side code typed methods for the server's security-group operations: listing,
 * deleting, syncing, creating, editing members, checking O365 groups and scheduling reports. Each
 * method builds a request body and hands it, with a fixed route under
 * "Organizations/Organization/SecurityGroups/", to the inherited Post or Post<T> from ProxyBase.
 * Every operation comes in two forms: one takes an optional cancellation token and timeout, and a
 * shorter interface form passes null for both. The class implements ISecurityGroupsController
 * itself, so callers that depend on that interface can use this proxy.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.SecurityGroups;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// The two primary-constructor values are passed straight to ProxyBase, which is generic over the
/// same controller interface this class implements.
/// </summary>
public class SecurityGroupsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<ISecurityGroupsController>(httpClientFactory, navigationManager), ISecurityGroupsController
{
    #region Sync
    /// <summary>
    /// The filter object is posted as the whole body, not wrapped. The reply is read as one page of
    /// ExchangeAccountUi rows.
    /// </summary>
    public async Task<TablePagedDataUi<ExchangeAccountUi>> GetSecurityGroups(SecurityGroupsTableFilter filter, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<TablePagedDataUi<ExchangeAccountUi>>($"Organizations/Organization/SecurityGroups/GetSecurityGroups", filter, cancellationToken, timeout);
    }

    /// <summary>
    /// The two ids are bundled into an anonymous object whose property names come from the
    /// parameter names. Renaming a parameter therefore changes the body the server receives.
    /// </summary>
    public async Task DeleteSecurityGroup(int orgItemId, int securityGroupId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/SecurityGroups/DeleteSecurityGroup", new { orgItemId, securityGroupId }, cancellationToken, timeout);
    }

    /// <summary>
    /// SyncGroup and UnsyncGroup send the same orgItemId/accountId shape and differ only in the
    /// route segment.
    /// </summary>
    public async Task SyncGroup(int orgItemId, int accountId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/SecurityGroups/SyncGroup", new { orgItemId, accountId }, cancellationToken, timeout);
    }

    public async Task UnsyncGroup(int orgItemId, int accountId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/SecurityGroups/UnsyncGroup", new { orgItemId, accountId }, cancellationToken, timeout);
    }

    /// <summary>
    /// A single int is posted as the bare body rather than inside an object. The same holds for
    /// GetSecurityGroupsReport with orgItemId.
    /// </summary>
    public async Task<bool> LocationsAvailable(int packageId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<bool>($"Organizations/Organization/SecurityGroups/LocationsAvailable", packageId, cancellationToken, timeout);
    }

    /// <summary>
    /// The package id and file name travel together in one anonymous object.
    /// </summary>
    public async Task CleanReportsDirectory(int packageId, string fileName, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/SecurityGroups/CleanReportsDirectory", new { packageId, fileName }, cancellationToken, timeout);
    }

    public async Task<SecurityGroupsReport> GetSecurityGroupsReport(int orgItemId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        // The orgItemId is posted as the bare body. The reply is read as a SecurityGroupsReport.
        return await Post<SecurityGroupsReport>($"Organizations/Organization/SecurityGroups/GetSecurityGroupsReport", orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// This returns a SecurityGroupAzureUi, the same model type that CreateSecurityGroup accepts.
    /// </summary>
    public async Task<SecurityGroupAzureUi> InitializeO365(int orgItemId, int packageId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<SecurityGroupAzureUi>($"Organizations/Organization/SecurityGroups/InitializeO365", new { orgItemId, packageId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The model is nested under a "model" property next to orgItemId, not posted as the top-level
    /// body. The bool reply is returned as is.
    /// </summary>
    public async Task<bool> CreateSecurityGroup(int orgItemId, SecurityGroupAzureUi model, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<bool>($"Organizations/Organization/SecurityGroups/CreateSecurityGroup", new { orgItemId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// The body has three properties: orgItemId, securityGroupId and the nested model.
    /// </summary>
    public async Task UpdateSecurityGroupGeneralSettings(int orgItemId, int securityGroupId, OrganizationSecurityGroupUi model, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/SecurityGroups/UpdateSecurityGroupGeneralSettings", new { orgItemId, securityGroupId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// This reads the member accounts for one group. UpdateSecurityGroupAccounts sends the same
    /// three ids plus an accounts array.
    /// </summary>
    public async Task<ExchangeAccountUi[]> GetSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ExchangeAccountUi[]>($"Organizations/Organization/SecurityGroups/GetSecurityGroupAccounts", new { orgItemId, packageId, securityGroupId },
            cancellationToken, timeout);
    }

    /// <summary>
    /// The full accounts array is posted in one request alongside the three ids.
    /// </summary>
    public async Task UpdateSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId, ExchangeAccountUi[] accounts, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/SecurityGroups/UpdateSecurityGroupAccounts", new { orgItemId, packageId, securityGroupId, accounts }, cancellationToken, timeout);
    }

    /// <summary>
    /// SendSecurityGroupsReport and SaveScheduleSecurityGroupsReport post an identical
    /// orgItemId/packageId/model shape. Only the route decides whether the report is sent or its
    /// schedule saved.
    /// </summary>
    public async Task SendSecurityGroupsReport(int orgItemId, int packageId, ReportScheduleModel model, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/SecurityGroups/SendSecurityGroupsReport", new { orgItemId, packageId, model }, cancellationToken, timeout);
    }

    public async Task SaveScheduleSecurityGroupsReport(int orgItemId, int packageId, ReportScheduleModel model, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/SecurityGroups/SaveScheduleSecurityGroupsReport", new { orgItemId, packageId, model }, cancellationToken, timeout);
    }

    /// <summary>
    /// The return type is declared nullable, so callers must allow for no schedule model coming
    /// back.
    /// </summary>
    public async Task<ReportScheduleModel?> GetSecurityGroupsReportScheduleTask(int orgItemId, int packageId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ReportScheduleModel>($"Organizations/Organization/SecurityGroups/GetSecurityGroupsReportScheduleTask", new { orgItemId, packageId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike the other ids here, groupId is a string. It is sent with orgItemId in one anonymous
    /// object.
    /// </summary>
    public async Task<bool> CheckO365GroupExistence(int orgItemId, string groupId,
        CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<bool>($"Organizations/Organization/SecurityGroups/CheckO365GroupExistence", new { orgItemId, groupId }, cancellationToken, timeout);
    }

    #endregion

    #region ISecurityGroupsController Impl

    /// <inheritdoc />
    public Task<TablePagedDataUi<ExchangeAccountUi>> GetSecurityGroups(SecurityGroupsTableFilter filter) => GetSecurityGroups(filter, null, null);

    /// <inheritdoc />
    public Task DeleteSecurityGroup(int orgItemId, int securityGroupId) => DeleteSecurityGroup(orgItemId, securityGroupId, null, null);

    /// <inheritdoc />
    public Task SyncGroup(int orgItemId, int accountId) => SyncGroup(orgItemId, accountId, null, null);

    /// <inheritdoc />
    public Task UnsyncGroup(int orgItemId, int accountId) => UnsyncGroup(orgItemId, accountId, null, null);

    /// <inheritdoc />
    public Task<bool> LocationsAvailable(int packageId) => LocationsAvailable(packageId, null, null);

    /// <inheritdoc />
    public Task CleanReportsDirectory(int packageId, string fileName) => CleanReportsDirectory(packageId, fileName, null, null);

    /// <inheritdoc />
    public Task<SecurityGroupsReport> GetSecurityGroupsReport(int orgItemId) => GetSecurityGroupsReport(orgItemId, null, null);

    /// <inheritdoc />
    public Task<SecurityGroupAzureUi> InitializeO365(int orgItemId, int packageId) => InitializeO365(orgItemId, packageId, null, null);

    /// <inheritdoc />
    public Task<bool> CreateSecurityGroup(int orgItemId, SecurityGroupAzureUi model) => CreateSecurityGroup(orgItemId, model, null, null);

    /// <inheritdoc />
    public Task UpdateSecurityGroupGeneralSettings(int orgItemId, int securityGroupId, OrganizationSecurityGroupUi model) => UpdateSecurityGroupGeneralSettings(orgItemId, securityGroupId, model, null, null);

    /// <inheritdoc />
    public Task<ExchangeAccountUi[]> GetSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId) => GetSecurityGroupAccounts(orgItemId, packageId, securityGroupId, null, null);

    /// <inheritdoc />
    public Task UpdateSecurityGroupAccounts(int orgItemId, int packageId, int securityGroupId, ExchangeAccountUi[] accounts) => UpdateSecurityGroupAccounts(orgItemId, packageId, securityGroupId, accounts, null, null);

    /// <inheritdoc />
    public Task SendSecurityGroupsReport(int orgItemId, int packageId, ReportScheduleModel model) => SendSecurityGroupsReport(orgItemId, packageId, model, null, null);

    /// <inheritdoc />
    public Task SaveScheduleSecurityGroupsReport(int orgItemId, int packageId, ReportScheduleModel model) => SaveScheduleSecurityGroupsReport(orgItemId, packageId, model, null, null);

    /// <inheritdoc />
    public Task<ReportScheduleModel?> GetSecurityGroupsReportScheduleTask(int orgItemId, int packageId) => GetSecurityGroupsReportScheduleTask(orgItemId, packageId, null, null);

    /// <inheritdoc />
    public Task<bool> CheckO365GroupExistence(int orgItemId, string groupId) => CheckO365GroupExistence(orgItemId, groupId, null, null);

    #endregion
}
