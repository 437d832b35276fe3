/*
 * Client-side proxy that turns each call on the organization-shared contract into an HTTP POST to
 * a server route, so Blazor components can use the same interface the server controller exposes.
 * Every method takes the form of two overloads: a short one, and one that also passes an optional
 * CancellationToken and timeout to the inherited Post or PostNullable helper. Each route string is
 * the common prefix "Organizations/Organization/OrganizationShared/" followed by the method's own
 * name. Arguments go as the request body: a single value is sent directly, several values are
 * wrapped in an anonymous object, and parameterless calls send an empty object. The class holds no
 * state of its own, so calls can be made in any order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// Implements the same interface it passes to ProxyBase as the type argument, so callers can depend
/// on IOrganizationSharedController and get this HTTP-backed implementation without knowing the
/// transport.
/// </summary>
public class OrganizationSharedProxy : ProxyBase<IOrganizationSharedController>, IOrganizationSharedController
{
    /// <summary>
    /// Only forwards the HTTP client factory and navigation manager to ProxyBase; this class
    /// declares no fields, so anything a request needs beyond its arguments comes from the base.
    /// </summary>
    public OrganizationSharedProxy(
        IHttpClientFactory httpClientFactory,
        NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// Uses PostNullable rather than Post, like the other string, Guid?, int? and several
    /// array-returning reads here; keep the same helper if the return type changes so the handling
    /// of an empty response stays unchanged.
    /// </summary>
    public async Task<string> GetO365DefaultDomainName(int orgItemId)
        => await PostNullable<string>("Organizations/Organization/OrganizationShared/GetO365DefaultDomainName",
            orgItemId);

    /// <summary>
    /// Same route and payload as the short overload; the extra token and timeout are nullable and
    /// passed through unchanged, so a null for either leaves its handling to ProxyBase.
    /// </summary>
    public async Task<string> GetO365DefaultDomainName(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await PostNullable<string>("Organizations/Organization/OrganizationShared/GetO365DefaultDomainName",
            orgItemId, cancellationToken, timeout);

    /// <summary>
    /// Sends the bare orgItemId as the body, not wrapped in an object, so the server action must
    /// bind a single int from the request body.
    /// </summary>
    public async Task<string> GetOrganizationOnMicrosoftComDomain(int orgItemId)
        =>
            await PostNullable<string>(
                "Organizations/Organization/OrganizationShared/GetOrganizationOnMicrosoftComDomain", orgItemId);

    public async Task<string> GetOrganizationOnMicrosoftComDomain(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        =>
            await PostNullable<string>(
                "Organizations/Organization/OrganizationShared/GetOrganizationOnMicrosoftComDomain", orgItemId,
                cancellationToken, timeout);

    /// <summary>
    /// Uses Post rather than PostNullable, so this read is written for a response that carries a
    /// settings object.
    /// </summary>
    public async Task<OrganizationO365SettingsUi> GetOrganizationO365Settings(int orgItemId)
        =>
            await Post<OrganizationO365SettingsUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365Settings", orgItemId);

    public async Task<OrganizationO365SettingsUi> GetOrganizationO365Settings(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrganizationO365SettingsUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365Settings", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// The nullable Guid return together with PostNullable lets the caller receive a null tenant id
    /// instead of a default Guid value.
    /// </summary>
    public async Task<Guid?> GetOrganizationO365TenantId(int orgItemId)
        =>
            await PostNullable<Guid?>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365TenantId", orgItemId);

    public async Task<Guid?> GetOrganizationO365TenantId(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        =>
            await PostNullable<Guid?>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365TenantId", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// The proxy keeps no cache of its own, so this call, GetOrganizationO365Settings and
    /// GetOrganizationO365SettingsCashed differ only in the route they post to; any caching
    /// difference is decided on the server.
    /// </summary>
    public async Task<OrganizationO365SettingsUi> GetOrganizationO365SettingsWithoutCache(int orgItemId)
        =>
            await Post<OrganizationO365SettingsUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365SettingsWithoutCache", orgItemId);

    public async Task<OrganizationO365SettingsUi> GetOrganizationO365SettingsWithoutCache(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrganizationO365SettingsUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365SettingsWithoutCache", orgItemId,
                cancellationToken, timeout);

    /// <summary>
    /// Name spelled "Cashed" as it stands; the route string repeats the same spelling, so renaming
    /// one without the other would post to a route that does not match.
    /// </summary>
    public async Task<OrganizationO365SettingsUi> GetOrganizationO365SettingsCashed(int orgItemId)
        =>
            await Post<OrganizationO365SettingsUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365SettingsCashed", orgItemId);

    public async Task<OrganizationO365SettingsUi> GetOrganizationO365SettingsCashed(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrganizationO365SettingsUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365SettingsCashed", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// Tenant-id counterpart of GetOrganizationO365SettingsCashed; like GetOrganizationO365TenantId
    /// it goes through PostNullable so a missing id can come back as null.
    /// </summary>
    public async Task<Guid?> GetOrganizationO365TenantIdCashed(int orgItemId)
        =>
            await PostNullable<Guid?>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365TenantIdCashed", orgItemId);

    public async Task<Guid?> GetOrganizationO365TenantIdCashed(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        =>
            await PostNullable<Guid?>(
                "Organizations/Organization/OrganizationShared/GetOrganizationO365TenantIdCashed", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// Wraps both arguments in an anonymous object whose member names are taken from the parameter
    /// names, so renaming orgItemId or settings here changes the body members the server has to
    /// bind.
    /// </summary>
    public async Task UpdateOrganizationO365Settings(int orgItemId, OrganizationO365SettingsUi settings)
        =>
            await Post("Organizations/Organization/OrganizationShared/UpdateOrganizationO365Settings",
                new { orgItemId, settings });

    /// <summary>
    /// Returns a plain Task, so nothing from the response body is handed back; the caller only
    /// learns whether the awaited Post completed or threw.
    /// </summary>
    public async Task UpdateOrganizationO365Settings(int orgItemId, OrganizationO365SettingsUi settings,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post("Organizations/Organization/OrganizationShared/UpdateOrganizationO365Settings",
                new { orgItemId, settings }, cancellationToken, timeout);

    /// <summary>
    /// All three statistics reads in this group return OrganizationStatisticsUi and send only
    /// orgItemId; the route is the only thing that tells them apart.
    /// </summary>
    public async Task<OrganizationStatisticsUi> GetOrganizationStatisticsByOrganization(int orgItemId)
        =>
            await Post<OrganizationStatisticsUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationStatisticsByOrganization", orgItemId);

    public async Task<OrganizationStatisticsUi> GetOrganizationStatisticsByOrganization(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrganizationStatisticsUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationStatisticsByOrganization", orgItemId,
                cancellationToken, timeout);

    /// <summary>
    /// Route name marks the cached statistics source; as with the other cached variants, this class
    /// posts every call and stores nothing.
    /// </summary>
    public async Task<OrganizationStatisticsUi> GetCachedOrganizationStatistics(int orgItemId)
        =>
            await Post<OrganizationStatisticsUi>(
                "Organizations/Organization/OrganizationShared/GetCachedOrganizationStatistics", orgItemId);

    public async Task<OrganizationStatisticsUi> GetCachedOrganizationStatistics(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrganizationStatisticsUi>(
                "Organizations/Organization/OrganizationShared/GetCachedOrganizationStatistics", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// Shares the OrganizationStatisticsUi return type with the organization statistics calls, so
    /// callers must know which route filled the object.
    /// </summary>
    public async Task<OrganizationStatisticsUi> GetExchangeStatisticsByOrganization(int orgItemId)
        =>
            await Post<OrganizationStatisticsUi>(
                "Organizations/Organization/OrganizationShared/GetExchangeStatisticsByOrganization", orgItemId);

    public async Task<OrganizationStatisticsUi> GetExchangeStatisticsByOrganization(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrganizationStatisticsUi>(
                "Organizations/Organization/OrganizationShared/GetExchangeStatisticsByOrganization", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// Takes no arguments but still posts an empty anonymous object, because the Post helper is
    /// always called with a body argument here.
    /// </summary>
    public async Task<ServiceLevelUi[]> GetSupportServiceLevels()
        => await Post<ServiceLevelUi[]>("Organizations/Organization/OrganizationShared/GetSupportServiceLevels",
            new { });

    public async Task<ServiceLevelUi[]> GetSupportServiceLevels(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ServiceLevelUi[]>("Organizations/Organization/OrganizationShared/GetSupportServiceLevels",
            new { }, cancellationToken, timeout);

    /// <summary>
    /// Sends levelId as the bare body, unlike the list call above, which sends an empty object.
    /// </summary>
    public async Task<ServiceLevelUi> GetSupportServiceLevel(int levelId)
        => await Post<ServiceLevelUi>("Organizations/Organization/OrganizationShared/GetSupportServiceLevel", levelId);

    public async Task<ServiceLevelUi> GetSupportServiceLevel(int levelId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<ServiceLevelUi>("Organizations/Organization/OrganizationShared/GetSupportServiceLevel", levelId,
            cancellationToken, timeout);

    /// <summary>
    /// Uses PostNullable for this array, while GetAllOrganizationAccounts and the search calls use
    /// Post, so callers should allow for a null array here.
    /// </summary>
    public async Task<OrganizationLocationUi[]> GetOrganizationLocationsFromDb(int orgItemId)
        =>
            await PostNullable<OrganizationLocationUi[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationLocationsFromDb", orgItemId);

    public async Task<OrganizationLocationUi[]> GetOrganizationLocationsFromDb(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await PostNullable<OrganizationLocationUi[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationLocationsFromDb", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// Both ids go in one anonymous object; packageId comes first in both the parameter list and
    /// the body, but the body is bound by member name, not by position.
    /// </summary>
    public async Task<bool> IsServiceLevelRequired(int packageId, int orgItemId)
        => await Post<bool>("Organizations/Organization/OrganizationShared/IsServiceLevelRequired",
            new { packageId, orgItemId });

    public async Task<bool> IsServiceLevelRequired(int packageId, int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<bool>("Organizations/Organization/OrganizationShared/IsServiceLevelRequired",
            new { packageId, orgItemId }, cancellationToken, timeout);

    /// <summary>
    /// Name spelled "Grt" as it stands and repeated in the route; both must change together to keep
    /// reaching the same server action.
    /// </summary>
    public async Task<O365UserLicenseUi[]> GrtOrganizationLicenses(int orgItemId)
        =>
            await PostNullable<O365UserLicenseUi[]>(
                "Organizations/Organization/OrganizationShared/GrtOrganizationLicenses", orgItemId);

    public async Task<O365UserLicenseUi[]> GrtOrganizationLicenses(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        =>
            await PostNullable<O365UserLicenseUi[]>(
                "Organizations/Organization/OrganizationShared/GrtOrganizationLicenses", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// Posts to a different route from GetOrganizationServiceLevelsAll below, with the same payload
    /// and return type; which levels each returns is decided by the server.
    /// </summary>
    public async Task<ServiceLevelUi[]> GetOrganizationServiceLevels(int orgItemId)
        =>
            await PostNullable<ServiceLevelUi[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationServiceLevels", orgItemId);

    public async Task<ServiceLevelUi[]> GetOrganizationServiceLevels(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        =>
            await PostNullable<ServiceLevelUi[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationServiceLevels", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// Same PostNullable pattern as GetOrganizationServiceLevels, so either call can give back null
    /// instead of an empty array.
    /// </summary>
    public async Task<ServiceLevelUi[]> GetOrganizationServiceLevelsAll(int orgItemId)
        =>
            await PostNullable<ServiceLevelUi[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationServiceLevelsAll", orgItemId);

    public async Task<ServiceLevelUi[]> GetOrganizationServiceLevelsAll(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await PostNullable<ServiceLevelUi[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationServiceLevelsAll", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// userId is nullable and is sent as the whole body, so a null id reaches the server as a null
    /// body value; the proxy does no check of its own.
    /// </summary>
    public async Task<OrgUi[]> GetOrgsByUserId(int? userId)
        => await Post<OrgUi[]>("Organizations/Organization/OrganizationShared/GetOrgsByUserId", userId);

    public async Task<OrgUi[]> GetOrgsByUserId(int? userId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<OrgUi[]>("Organizations/Organization/OrganizationShared/GetOrgsByUserId", userId, cancellationToken,
            timeout);

    /// <summary>
    /// Parameter named ortItemId as it stands; it is sent as the bare body, so its name does not
    /// affect the request.
    /// </summary>
    public async Task<OrgUi> GetOrgByItemId(int ortItemId)
        => await Post<OrgUi>("Organizations/Organization/OrganizationShared/GetOrgByItemId", ortItemId);

    public async Task<OrgUi> GetOrgByItemId(int ortItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<OrgUi>("Organizations/Organization/OrganizationShared/GetOrgByItemId", ortItemId, cancellationToken,
            timeout);

    /// <summary>
    /// Sends the whole id array as the body; an empty or null array is passed through as given, and
    /// the meaning of either is left to the server.
    /// </summary>
    public async Task<OrgEntitiesUi[]> GetAllOrgUsers(int[] orgItemIds) =>
        await Post<OrgEntitiesUi[]>("Organizations/Organization/OrganizationShared/GetAllOrgUsers", orgItemIds);

    public async Task<OrgEntitiesUi[]> GetAllOrgUsers(int[] orgItemIds, CancellationToken? cancellationToken,
        TimeSpan? timeout) =>
        await Post<OrgEntitiesUi[]>("Organizations/Organization/OrganizationShared/GetAllOrgUsers", orgItemIds, cancellationToken,
            timeout);

    /// <summary>
    /// Uses Post with an array return, unlike the PostNullable array reads above.
    /// </summary>
    public async Task<ExchangeAccountUi[]> GetAllOrganizationAccounts(int orgItemId)
        =>
            await Post<ExchangeAccountUi[]>(
                "Organizations/Organization/OrganizationShared/GetAllOrganizationAccounts", orgItemId);

    public async Task<ExchangeAccountUi[]> GetAllOrganizationAccounts(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        =>
            await Post<ExchangeAccountUi[]>(
                "Organizations/Organization/OrganizationShared/GetAllOrganizationAccounts", orgItemId, cancellationToken,
                timeout);

    /// <summary>
    /// Keyed by user id rather than organization id; the bare int body means the server reads a
    /// single value.
    /// </summary>
    public async Task<OrganizationLocationUi> GetDefaultOrganizationLocationByUserId(int userId)
        =>
            await Post<OrganizationLocationUi>(
                "Organizations/Organization/OrganizationShared/GetDefaultOrganizationLocationByUserId", userId);

    public async Task<OrganizationLocationUi> GetDefaultOrganizationLocationByUserId(int userId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrganizationLocationUi>(
                "Organizations/Organization/OrganizationShared/GetDefaultOrganizationLocationByUserId", userId,
                cancellationToken, timeout);

    /// <summary>
    /// Sends the filter object as the body unchanged, so its serialized members define the search;
    /// any change to OrganizationAccountsFilter changes the request.
    /// </summary>
    public async Task<ExchangeAccountRow[]> SearchOrganizationAccountsWithFoldersPermissions(
        OrganizationAccountsFilter filter)
        =>
            await Post<ExchangeAccountRow[]>(
                "Organizations/Organization/OrganizationShared/SearchOrganizationAccountsWithFoldersPermissions", filter);

    public async Task<ExchangeAccountRow[]> SearchOrganizationAccountsWithFoldersPermissions(
        OrganizationAccountsFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<ExchangeAccountRow[]>(
                "Organizations/Organization/OrganizationShared/SearchOrganizationAccountsWithFoldersPermissions", filter,
                cancellationToken, timeout);

    /// <summary>
    /// Takes the same filter type and returns the same row type as the folder-permissions search
    /// above; only the route differs.
    /// </summary>
    public async Task<ExchangeAccountRow[]> SearchOrganizationAccounts(OrganizationAccountsFilter filter)
        =>
            await Post<ExchangeAccountRow[]>(
                "Organizations/Organization/OrganizationShared/SearchOrganizationAccounts", filter);

    public async Task<ExchangeAccountRow[]> SearchOrganizationAccounts(OrganizationAccountsFilter filter,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<ExchangeAccountRow[]>(
                "Organizations/Organization/OrganizationShared/SearchOrganizationAccounts", filter, cancellationToken,
                timeout);

    /// <summary>
    /// Needs both ids, so they travel in one anonymous object with members orgItemId and accountId.
    /// </summary>
    public async Task<OrganizationUserUi> GetUserGeneralSettings(int orgItemId, int accountId)
        =>
            await Post<OrganizationUserUi>(
                "Organizations/Organization/OrganizationShared/GetUserGeneralSettings", new { orgItemId, accountId });

    public async Task<OrganizationUserUi> GetUserGeneralSettings(int orgItemId, int accountId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrganizationUserUi>(
                "Organizations/Organization/OrganizationShared/GetUserGeneralSettings", new { orgItemId, accountId },
                cancellationToken, timeout);

    /// <summary>
    /// orgItemId is nullable here, unlike most calls in this class, and is sent as the bare body,
    /// so a null goes to the server as is.
    /// </summary>
    public async Task<PasswordPolicy> GetOrganizationPasswordPolicy(int? orgItemId)
        =>
            await Post<PasswordPolicy>("Organizations/Organization/OrganizationShared/GetOrganizationPasswordPolicy",
                orgItemId);

    public async Task<PasswordPolicy> GetOrganizationPasswordPolicy(int? orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<PasswordPolicy>("Organizations/Organization/OrganizationShared/GetOrganizationPasswordPolicy",
            orgItemId, cancellationToken, timeout);

    /// <summary>
    /// Keyed by location id rather than organization id; returns the same OrganizationLocationUi
    /// type as GetDefaultOrganizationLocationByUserId.
    /// </summary>
    public async Task<OrganizationLocationUi> GetOrganizationLocationFast(int locationId)
        =>
            await Post<OrganizationLocationUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationLocationFast", locationId);

    public async Task<OrganizationLocationUi> GetOrganizationLocationFast(int locationId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrganizationLocationUi>(
                "Organizations/Organization/OrganizationShared/GetOrganizationLocationFast", locationId, cancellationToken,
                timeout);

    /// <summary>
    /// accountId is nullable and is still placed in the anonymous object, so a null is sent as a
    /// null member rather than left out by this code.
    /// </summary>
    public async Task<EmailSignatureUi[]> GetOrganizationEmailSignatures(int orgItemId, int? accountId)
        =>
            await Post<EmailSignatureUi[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationEmailSignatures",
                new { orgItemId, accountId });

    public async Task<EmailSignatureUi[]> GetOrganizationEmailSignatures(int orgItemId, int? accountId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<EmailSignatureUi[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationEmailSignatures",
                new { orgItemId, accountId }, cancellationToken, timeout);

    /// <summary>
    /// isAzureAdmin defaults to false only in this overload; the token-and-timeout overload below
    /// makes it required, so a caller adding a token must pass it explicitly.
    /// </summary>
    public async Task<OrganisationIconInfoUi> GetOrganizationO365IconInfo(
        int orgItemId,
        int accountId,
        bool isO365User,
        bool isPasswordSynced,
        bool isO365Cracked,
        bool isAzureAdmin = false)
        => await Post<OrganisationIconInfoUi>(
            "Organizations/Organization/OrganizationShared/GetOrganizationO365IconInfo",
            new
            {
                orgItemId,
                accountId,
                isO365User,
                isPasswordSynced,
                isO365Cracked,
                isAzureAdmin
            });

    /// <summary>
    /// Same body as the short overload, with isAzureAdmin required because optional parameters
    /// cannot precede the token and timeout parameters here without making them optional too.
    /// </summary>
    public async Task<OrganisationIconInfoUi> GetOrganizationO365IconInfo(
        int orgItemId,
        int accountId,
        bool isO365User,
        bool isPasswordSynced,
        bool isO365Cracked,
        bool isAzureAdmin,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<OrganisationIconInfoUi>(
            "Organizations/Organization/OrganizationShared/GetOrganizationO365IconInfo",
            new
            {
                orgItemId,
                accountId,
                isO365User,
                isPasswordSynced,
                isO365Cracked,
                isAzureAdmin
            }, cancellationToken, timeout);

    /// <summary>
    /// Security-group counterpart of GetUserGeneralSettings, with the same orgItemId and accountId
    /// body and a different return type.
    /// </summary>
    public async Task<OrganizationSecurityGroupUi> GetSecurityGroupGeneralSettings(int orgItemId,
        int accountId) =>
        await Post<OrganizationSecurityGroupUi>(
            "Organizations/Organization/OrganizationShared/GetSecurityGroupGeneralSettings",
            new { orgItemId, accountId });

    public async Task<OrganizationSecurityGroupUi> GetSecurityGroupGeneralSettings(int orgItemId,
        int accountId, CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<OrganizationSecurityGroupUi>(
            "Organizations/Organization/OrganizationShared/GetSecurityGroupGeneralSettings",
            new { orgItemId, accountId }, cancellationToken, timeout);

    /// <summary>
    /// Takes no input and returns no result, so the caller gets only completion or an exception
    /// from the awaited Post.
    /// </summary>
    public async Task RepairOrganizationsPasswordSettings()
        => await Post("Organizations/Organization/OrganizationShared/RepairOrganizationsPasswordSettings", new { });

    public async Task RepairOrganizationsPasswordSettings(CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post("Organizations/Organization/OrganizationShared/RepairOrganizationsPasswordSettings", new { }, cancellationToken,
                timeout);

    /// <summary>
    /// Read side of the setup-instructions pair; SendSetupInstructions below posts the same two ids
    /// plus recipients.
    /// </summary>
    public async Task<SetupInstructionsUi> GetSetupInstructions(int orgItemId, int accountId) =>
        await Post<SetupInstructionsUi>("Organizations/Organization/OrganizationShared/GetSetupInstructions",
            new { orgItemId, accountId });

    public async Task<SetupInstructionsUi> GetSetupInstructions(int orgItemId, int accountId,
        CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<SetupInstructionsUi>("Organizations/Organization/OrganizationShared/GetSetupInstructions",
            new { orgItemId, accountId }, cancellationToken, timeout);

    /// <summary>
    /// to and cc are sent as given, and this method does not check or split them; an empty or null
    /// cc is passed through unchanged.
    /// </summary>
    public async Task SendSetupInstructions(int orgItemId, int accountId, string to, string cc) =>
        await Post("Organizations/Organization/OrganizationShared/SendSetupInstructions",
            new { orgItemId, accountId, to, cc });

    public async Task SendSetupInstructions(int orgItemId, int accountId, string to, string cc,
        CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post("Organizations/Organization/OrganizationShared/SendSetupInstructions",
            new { orgItemId, accountId, to, cc }, cancellationToken, timeout);

    /// <summary>
    /// Parameter is named itemId, not orgItemId, but since it is sent as the bare body the name
    /// does not appear in the request.
    /// </summary>
    public async Task<ExchangeAccountRow[]> GetOrganizationGlobalAdministratorUsers(int itemId)
        =>
            await Post<ExchangeAccountRow[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationGlobalAdministratorUsers", itemId);

    public async Task<ExchangeAccountRow[]> GetOrganizationGlobalAdministratorUsers(int itemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<ExchangeAccountRow[]>(
                "Organizations/Organization/OrganizationShared/GetOrganizationGlobalAdministratorUsers", itemId, cancellationToken,
                timeout);

    /// <summary>
    /// Parameterless list call, posted with an empty object body like GetSupportServiceLevels.
    /// </summary>
    public async Task<OrgUi[]> GetOrganizationsDevices()
        =>
            await Post<OrgUi[]>("Organizations/Organization/OrganizationShared/GetOrganizationsDevices", new { });

    public async Task<OrgUi[]> GetOrganizationsDevices(CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<OrgUi[]>("Organizations/Organization/OrganizationShared/GetOrganizationsDevices", new { }, cancellationToken,
                timeout);

    /// <summary>
    /// The location parameter is an int and is sent under the member name location, so the server
    /// must bind it by that name.
    /// </summary>
    public async Task SetLocationForMultipleAccounts(int[] accountIds, int location, int orgItemId)
        =>
            await Post("Organizations/Organization/OrganizationShared/SetLocationForMultipleAccounts",
                new
                {
                    accountIds,
                    location,
                    orgItemId
                });

    /// <summary>
    /// Same three-member body as the short overload; accountIds is sent as given, with no check
    /// here for empty or repeated ids.
    /// </summary>
    public async Task SetLocationForMultipleAccounts(int[] accountIds, int location, int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post("Organizations/Organization/OrganizationShared/SetLocationForMultipleAccounts",
                new
                {
                    accountIds,
                    location,
                    orgItemId
                }, cancellationToken, timeout);

    /// <summary>
    /// Both the argument and the result are nullable ints; PostNullable lets a missing organization
    /// come back as null rather than zero.
    /// </summary>
    public async Task<int?> GetOrganizationIdByPackageId(int? packageId)
        =>
            await PostNullable<int?>("Organizations/Organization/OrganizationShared/GetOrganizationIdByPackageId",
                packageId);

    public async Task<int?> GetOrganizationIdByPackageId(int? packageId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        =>
            await PostNullable<int?>("Organizations/Organization/OrganizationShared/GetOrganizationIdByPackageId",
                packageId, cancellationToken, timeout);

    /// <summary>
    /// Returns OrganizationUi, a different type from the OrgUi returned by GetOrgByItemId, although
    /// both are keyed by an organization item id.
    /// </summary>
    public async Task<OrganizationUi> GetOrganization(int orgItemId)
        => await Post<OrganizationUi>("Organizations/Organization/OrganizationShared/GetOrganization", orgItemId);

    public async Task<OrganizationUi> GetOrganization(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<OrganizationUi>("Organizations/Organization/OrganizationShared/GetOrganization", orgItemId,
            cancellationToken, timeout);

    /// <summary>
    /// Uses Post with a non-nullable int, so, unlike GetOrganizationIdByPackageId, no null value
    /// can reach the caller.
    /// </summary>
    public async Task<int> GetOrganizationCustomerId(int orgItemId)
        => await Post<int>("Organizations/Organization/OrganizationShared/GetOrganizationCustomerId", orgItemId);

    public async Task<int> GetOrganizationCustomerId(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        => await Post<int>("Organizations/Organization/OrganizationShared/GetOrganizationCustomerId", orgItemId,
            cancellationToken, timeout);

    /// <summary>
    /// Only call here that returns a List instead of an array; the generic argument to Post has to
    /// match that type.
    /// </summary>
    public async Task<List<OrganizationO365ShortInfoUi>> GetPackageO365Organizations(int packageId)
        =>
            await Post<List<OrganizationO365ShortInfoUi>>(
                "Organizations/Organization/OrganizationShared/GetPackageO365Organizations", packageId);

    public async Task<List<OrganizationO365ShortInfoUi>> GetPackageO365Organizations(int packageId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<List<OrganizationO365ShortInfoUi>>(
                "Organizations/Organization/OrganizationShared/GetPackageO365Organizations", packageId, cancellationToken,
                timeout);

    /// <summary>
    /// Filter-based read like the account searches: the whole filter object is the body and the
    /// result is an array of rows.
    /// </summary>
    public async Task<O365OneDriveInfoRow[]> GetO365OneDriveInfo(O365OneDriveInfoFilter filter)
        =>
            await Post<O365OneDriveInfoRow[]>(
                "Organizations/Organization/OrganizationShared/GetO365OneDriveInfo", filter);

    public async Task<O365OneDriveInfoRow[]> GetO365OneDriveInfo(O365OneDriveInfoFilter filter,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await Post<O365OneDriveInfoRow[]>(
                "Organizations/Organization/OrganizationShared/GetO365OneDriveInfo", filter, cancellationToken, timeout);

    /// <summary>
    /// The property name is sent as a string in the anonymous object and is not checked here
    /// against any list of allowed names.
    /// </summary>
    public async Task<string[]> GetUserADPropertyValues(int orgItemId, string propertyName)
        =>
            await PostNullable<string[]>("Organizations/Organization/OrganizationShared/GetUserADPropertyValues",
                new { orgItemId, propertyName });

    public async Task<string[]> GetUserADPropertyValues(int orgItemId, string propertyName,
        CancellationToken? cancellationToken, TimeSpan? timeout)
        =>
            await PostNullable<string[]>("Organizations/Organization/OrganizationShared/GetUserADPropertyValues",
                new { orgItemId, propertyName }, cancellationToken, timeout);

    /// <summary>
    /// Returns string values through Post, not PostNullable, unlike GetUserADPropertyValues, which
    /// also returns a string array.
    /// </summary>
    public async Task<string[]> GetDepartmentsFromUserRoles(int orgItemId)
        =>
            await Post<string[]>("Organizations/Organization/OrganizationShared/GetDepartmentsFromUserRoles", orgItemId);

    public async Task<string[]> GetDepartmentsFromUserRoles(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        =>
            await Post<string[]>("Organizations/Organization/OrganizationShared/GetDepartmentsFromUserRoles", orgItemId,
                cancellationToken, timeout);

    /// <summary>
    /// Same shape as GetDepartmentsFromUserRoles: a bare orgItemId body and a string array result.
    /// </summary>
    public async Task<string[]> GetJobTitlesFromUserRoles(int orgItemId)
        =>
            await Post<string[]>("Organizations/Organization/OrganizationShared/GetJobTitlesFromUserRoles", orgItemId);

    public async Task<string[]> GetJobTitlesFromUserRoles(int orgItemId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
        =>
            await Post<string[]>("Organizations/Organization/OrganizationShared/GetJobTitlesFromUserRoles", orgItemId,
                cancellationToken, timeout);
}
