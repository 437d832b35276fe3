/*
 * Forwards each organization general-settings operation to the server as a POST through the
 * inherited Post and PostNullable helpers, with one route per method. Every operation comes as a
 * pair: a short overload, and a second one that sends the same route and body and also hands Post
 * a nullable CancellationToken and TimeSpan timeout. Most inputs are wrapped in an anonymous
 * object whose property names are the parameter names. Where a single id is the only input, it is
 * sent as the bare body instead. No state is kept here beyond the constructor arguments handed to
 * the base class.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.GeneralSettings;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization
{
    /// <summary>
    /// Both constructor arguments go straight to ProxyBase. The class implements
    /// IOrganizationGeneralSettingsController, the same interface given to ProxyBase as its type
    /// argument, so callers can hold the interface while each call becomes a Post.
    /// </summary>
    public class OrganizationGeneralSettingsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : ProxyBase<IOrganizationGeneralSettingsController>(httpClientFactory, navigationManager),
            IOrganizationGeneralSettingsController
    {
        /// <summary>
        /// Each route string ends with the method's own name, but it is a literal, so renaming the
        /// method or moving the route means editing the string by hand. For example,
        /// GetOrganizationGeneralSettings(5, 12) posts { orgItemId = 5, packageId = 12 } to this
        /// route.
        /// </summary>
        public async Task<OrganizationGeneralSettingsUi> GetOrganizationGeneralSettings(int orgItemId, int packageId)
            => await Post<OrganizationGeneralSettingsUi>("Organizations/Organization/OrganizationGeneralSettings/GetOrganizationGeneralSettings", new { orgItemId, packageId });

        /// <summary>
        /// Sends the same route and body as the short overload; only the token and timeout are
        /// added, and either may be null.
        /// </summary>
        public async Task<OrganizationGeneralSettingsUi> GetOrganizationGeneralSettings(int orgItemId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<OrganizationGeneralSettingsUi>("Organizations/Organization/OrganizationGeneralSettings/GetOrganizationGeneralSettings", new { orgItemId, packageId }, cancellationToken, timeout);

        /// <summary>
        /// The settings object is nested under a generalSettingsUi property next to orgItemId
        /// rather than sent as the body itself, so renaming the parameter renames that property in
        /// the body.
        /// </summary>
        public async Task UpdateOrganizationGeneralSettings(int orgItemId, OrganizationGeneralSettingsUi generalSettingsUi)
            => await Post("Organizations/Organization/OrganizationGeneralSettings/UpdateOrganizationGeneralSettings", new { orgItemId, generalSettingsUi });

        public async Task UpdateOrganizationGeneralSettings(int orgItemId, OrganizationGeneralSettingsUi generalSettingsUi, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Organizations/Organization/OrganizationGeneralSettings/UpdateOrganizationGeneralSettings", new { orgItemId, generalSettingsUi }, cancellationToken, timeout);

        /// <summary>
        /// Sends orgItemId alone as the body rather than inside a named object. The declared result
        /// allows null, so callers must handle both null and an empty array.
        /// </summary>
        public async Task<AzureResourceDropdownItem[]?> GetTenantAzureStorageAccountResources(int orgItemId)
            => await Post<AzureResourceDropdownItem[]?>("Organizations/Organization/OrganizationGeneralSettings/GetTenantAzureStorageAccountResources", orgItemId);

        public async Task<AzureResourceDropdownItem[]?> GetTenantAzureStorageAccountResources(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<AzureResourceDropdownItem[]?>("Organizations/Organization/OrganizationGeneralSettings/GetTenantAzureStorageAccountResources", orgItemId, cancellationToken, timeout);

        /// <summary>
        /// The parameter order is packageId, then currentOrgItemId. Both are ints placed in the
        /// body by name, so swapping arguments at a call site silently changes which id goes where,
        /// with no compile error.
        /// </summary>
        public async Task<DestinationOrgDropdownItem[]> GetMigrationOrganizations(int packageId, int currentOrgItemId)
            => await Post<DestinationOrgDropdownItem[]>("Organizations/Organization/OrganizationGeneralSettings/GetMigrationOrganizations", new { packageId, currentOrgItemId });

        public async Task<DestinationOrgDropdownItem[]> GetMigrationOrganizations(int packageId, int currentOrgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<DestinationOrgDropdownItem[]>("Organizations/Organization/OrganizationGeneralSettings/GetMigrationOrganizations", new { packageId, currentOrgItemId }, cancellationToken, timeout);

        /// <summary>
        /// Goes through PostNullable rather than Post, with the bare currentOrgItemId as the body;
        /// the result is declared nullable.
        /// </summary>
        public async Task<string?> GetMigrationSourceOrganizationName(int currentOrgItemId)
            => await PostNullable<string?>("Organizations/Organization/OrganizationGeneralSettings/GetMigrationSourceOrganizationName", currentOrgItemId);

        public async Task<string?> GetMigrationSourceOrganizationName(int currentOrgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await PostNullable<string?>("Organizations/Organization/OrganizationGeneralSettings/GetMigrationSourceOrganizationName", currentOrgItemId, cancellationToken, timeout);

        /// <summary>
        /// The anonymous object holds whatever taskId is passed, including null, because nothing
        /// here checks it before the Post.
        /// </summary>
        public async Task<ScheduleInfoUi[]> GetSchedulesByTaskId(string taskId, int packageId)
            => await Post<ScheduleInfoUi[]>("Organizations/Organization/OrganizationGeneralSettings/GetSchedulesByTaskId", new { taskId, packageId });

        public async Task<ScheduleInfoUi[]> GetSchedulesByTaskId(string taskId, int packageId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ScheduleInfoUi[]>("Organizations/Organization/OrganizationGeneralSettings/GetSchedulesByTaskId", new { taskId, packageId }, cancellationToken, timeout);

        /// <summary>
        /// All seven inputs are forwarded unchecked in one named object, so dayOfMonth, recipients
        /// and the group ids are not validated in this proxy. scheduleId is nullable and goes into
        /// the body as is, and the int result is whatever the route returns.
        /// </summary>
        public async Task<int> SetCustomerSnapshotReportTask(int? scheduleId, string recipients, int packageId, string organizationId, int dayOfMonth, bool sendNow, int[] notificationGroupIds)
            => await Post<int>("Organizations/Organization/OrganizationGeneralSettings/SetCustomerSnapshotReportTask", new { scheduleId, recipients, packageId, organizationId, dayOfMonth, sendNow, notificationGroupIds });

        public async Task<int> SetCustomerSnapshotReportTask(int? scheduleId, string recipients, int packageId, string organizationId, int dayOfMonth, bool sendNow, int[] notificationGroupIds, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<int>("Organizations/Organization/OrganizationGeneralSettings/SetCustomerSnapshotReportTask", new { scheduleId, recipients, packageId, organizationId, dayOfMonth, sendNow, notificationGroupIds }, cancellationToken, timeout);

        /// <summary>
        /// Works like the snapshot call but returns nothing. enabled, dayOfWeek and sendNow travel
        /// together in one body, and a null dayOfWeek is passed through without this method giving
        /// it any meaning.
        /// </summary>
        public async Task SetAzureAppsReportSchedule(bool enabled, int? scheduleId, int packageId, int orgItemId, string emailToNotify, int[] notificationGroupIds, int? dayOfWeek, bool sendNow)
            => await Post("Organizations/Organization/OrganizationGeneralSettings/SetAzureAppsReportSchedule", new { enabled, scheduleId, packageId, orgItemId, emailToNotify, notificationGroupIds, dayOfWeek, sendNow });

        public async Task SetAzureAppsReportSchedule(bool enabled, int? scheduleId, int packageId, int orgItemId, string emailToNotify, int[] notificationGroupIds, int? dayOfWeek, bool sendNow, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Organizations/Organization/OrganizationGeneralSettings/SetAzureAppsReportSchedule", new { enabled, scheduleId, packageId, orgItemId, emailToNotify, notificationGroupIds, dayOfWeek, sendNow }, cancellationToken, timeout);

        /// <summary>
        /// Sends the whole settings object alongside the three ids rather than just an id, so the
        /// route receives whatever state settings holds at call time. The returned string is
        /// nullable.
        /// </summary>
        public async Task<string?> GetManageEngineSdpAuthorizationUrl(int userId, int packageId, int orgItemId,
            OrganizationGeneralSettingsUi settings)
            => await Post<string?>("Organizations/Organization/OrganizationGeneralSettings/GetManageEngineSdpAuthorizationUrl", new { userId, packageId, orgItemId, settings });

        public async Task<string?> GetManageEngineSdpAuthorizationUrl(int userId, int packageId, int orgItemId,
            OrganizationGeneralSettingsUi settings, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<string?>(
                "Organizations/Organization/OrganizationGeneralSettings/GetManageEngineSdpAuthorizationUrl",
                new { userId, packageId, orgItemId, settings }, cancellationToken, timeout);

        /// <summary>
        /// Sends the organization id and authSessionKey by name and returns no value; the key is
        /// forwarded without any check here.
        /// </summary>
        public async Task ManageEngineSdpAuthorizationProcessFinish(int orgItemId, string authSessionKey)
            => await Post("Organizations/Organization/OrganizationGeneralSettings/ManageEngineSdpAuthorizationProcessFinish", new { orgItemId, authSessionKey });

        public async Task ManageEngineSdpAuthorizationProcessFinish(int orgItemId, string authSessionKey, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Organizations/Organization/OrganizationGeneralSettings/ManageEngineSdpAuthorizationProcessFinish", new { orgItemId, authSessionKey }, cancellationToken, timeout);

        /// <summary>
        /// Returns the nullable state type through Post rather than PostNullable, with orgItemId as
        /// the bare body.
        /// </summary>
        public async Task<ManageEngineSdpRefreshTokenState?> GetManageEngineSdpRefreshTokenState(int orgItemId)
            => await Post<ManageEngineSdpRefreshTokenState?>(
                "Organizations/Organization/OrganizationGeneralSettings/GetManageEngineSdpRefreshTokenState",
                orgItemId);

        public async Task<ManageEngineSdpRefreshTokenState?> GetManageEngineSdpRefreshTokenState(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<ManageEngineSdpRefreshTokenState?>(
                "Organizations/Organization/OrganizationGeneralSettings/GetManageEngineSdpRefreshTokenState", orgItemId, cancellationToken, timeout);

        /// <summary>
        /// Mirrors GetManageEngineSdpAuthorizationUrl: it sends the same four inputs under the same
        /// names to a different route.
        /// </summary>
        public async Task<string?> GetGoogleApiAuthorizationUrl(int userId, int packageId, int orgItemId,
            OrganizationGeneralSettingsUi settings)
            => await Post<string?>("Organizations/Organization/OrganizationGeneralSettings/GetGoogleApiAuthorizationUrl", new { userId, packageId, orgItemId, settings});

        public async Task<string?> GetGoogleApiAuthorizationUrl(int userId, int packageId, int orgItemId,
            OrganizationGeneralSettingsUi settings, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<string?>("Organizations/Organization/OrganizationGeneralSettings/GetGoogleApiAuthorizationUrl", 
                new { userId, packageId, orgItemId, settings }, cancellationToken, timeout);

        /// <summary>
        /// Mirrors ManageEngineSdpAuthorizationProcessFinish, sending the same { orgItemId,
        /// authSessionKey } body to the Google route.
        /// </summary>
        public async Task GoogleApiAuthorizationProcessFinish(int orgItemId, string authSessionKey)
            => await Post("Organizations/Organization/OrganizationGeneralSettings/GoogleApiAuthorizationProcessFinish", new { orgItemId, authSessionKey });

        public async Task GoogleApiAuthorizationProcessFinish(int orgItemId, string authSessionKey, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post("Organizations/Organization/OrganizationGeneralSettings/GoogleApiAuthorizationProcessFinish", new { orgItemId, authSessionKey }, cancellationToken, timeout);

        /// <summary>
        /// Mirrors the ManageEngine refresh-token state call: a bare orgItemId body and a nullable
        /// result, sent via Post.
        /// </summary>
        public async Task<GoogleApiRefreshTokenState?> GetGoogleApiRefreshTokenState(int orgItemId)
            => await Post<GoogleApiRefreshTokenState?>("Organizations/Organization/OrganizationGeneralSettings/GetGoogleApiRefreshTokenState", orgItemId);

        public async Task<GoogleApiRefreshTokenState?> GetGoogleApiRefreshTokenState(int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
            => await Post<GoogleApiRefreshTokenState?>("Organizations/Organization/OrganizationGeneralSettings/GetGoogleApiRefreshTokenState", orgItemId, cancellationToken, timeout);
    }
}
