/*
 * Implements IApplicationsController on the client by turning each interface call into a POST to a
 * route under Settings/Applications, where the last path segment repeats the method name. Every
 * operation has two overloads. The shorter one calls the base Post or PostNullable helper with
 * just the route and a payload. The longer one makes the same call and also forwards a nullable
 * cancellation token and timeout as named arguments. Arguments are packed into an anonymous object
 * whose property names copy the parameter names, or, when there is only one argument, sent as that
 * bare value. The class holds no state of its own and relies on ProxyBase, which receives the HTTP
 * client factory and navigation manager, for everything about sending.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// Because the class implements the same interface it proxies, callers can depend on
/// IApplicationsController and receive this object without changing their code. Any member added to
/// the interface needs a matching pair of overloads here, or the class stops compiling.
/// </summary>
public class ApplicationsProxy : ProxyBase<IApplicationsController>, IApplicationsController
{
    /// <summary>
    /// Hands both dependencies straight to ProxyBase and sets nothing itself, so any setup of
    /// clients or base addresses happens in the base constructor.
    /// </summary>
    public ApplicationsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
        : base(httpClientFactory, navigationManager)
    {
    }
    /// <summary>
    /// For example, GetApplication(null, 5) posts an object with orgItemId = null and id = 5 to
    /// Settings/Applications/GetApplication. A null orgItemId is placed in the payload as is; this
    /// code neither drops nor replaces it, so the receiving route decides what a missing
    /// organization item means.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi> GetApplication(int? orgItemId, int id)
    {
        return await this.Post<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi>("Settings/Applications/GetApplication", (object)new { orgItemId = orgItemId, id = id });
    }
    /// <summary>
    /// Sends the same route and payload as the two-argument overload, then passes cancellationToken
    /// and timeout to Post by name. Either may be null, and how null is treated is up to Post, not
    /// this method. Exceptions raised by Post surface to the caller at the await.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi> GetApplication(int? orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi>("Settings/Applications/GetApplication", (object)new { orgItemId = orgItemId, id = id }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The filter object goes under the filter property unchanged, so its paging and search values
    /// are neither checked nor clamped here. The response is read as a single TablePagedDataUi of
    /// ApplicationUi, which is a page of results and not necessarily the full set.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi>> GetApplicationsPaged(int? orgItemId, TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ApplicationsTablePagedFilter filter)
    {
        return await this.Post<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi>>("Settings/Applications/GetApplicationsPaged", (object)new { orgItemId = orgItemId, filter = filter });
    }
    /// <summary>
    /// Same request as the two-argument GetApplicationsPaged. Keep the route string and payload
    /// shape identical in both overloads, because nothing shares them between the pair.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi>> GetApplicationsPaged(int? orgItemId, TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.ApplicationsTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationUi>>("Settings/Applications/GetApplicationsPaged", (object)new { orgItemId = orgItemId, filter = filter }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The intuneAppIds list is sent exactly as given, whether it is empty, holds duplicates or is
    /// null, because the proxy does no checking of its own. The response is typed as Dictionary of
    /// int to int, so the server's reply must have that shape for Post to return it.
    /// </summary>
    public async Task<Dictionary<int, int>> GetApplicationIdsByIntuneAppIds(int? orgItemId, List<int> intuneAppIds)
    {
        return await this.Post<Dictionary<int, int>>("Settings/Applications/GetApplicationIdsByIntuneAppIds", (object)new { orgItemId = orgItemId, intuneAppIds = intuneAppIds });
    }
    /// <summary>
    /// Long overload of the id lookup. It uses the same payload and route, plus the token and
    /// timeout.
    /// </summary>
    public async Task<Dictionary<int, int>> GetApplicationIdsByIntuneAppIds(int? orgItemId, List<int> intuneAppIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<Dictionary<int, int>>("Settings/Applications/GetApplicationIdsByIntuneAppIds", (object)new { orgItemId = orgItemId, intuneAppIds = intuneAppIds }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Unlike GetApplicationsPaged, this call sends three properties and uses the general
    /// TableSearchPagedFilter rather than ApplicationsTablePagedFilter. Here applicationId picks
    /// which application's devices are paged.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationDeviceUi>> GetApplicationDevicesPaged(int? orgItemId, int applicationId, TalleRex.Core.WebPortal.Dto.Common.TableSearchPagedFilter filter)
    {
        return await this.Post<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationDeviceUi>>("Settings/Applications/GetApplicationDevicesPaged", (object)new { orgItemId = orgItemId, applicationId = applicationId, filter = filter });
    }
    /// <summary>
    /// Carries the same three-property payload as the shorter overload, adding the token and
    /// timeout by name.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationDeviceUi>> GetApplicationDevicesPaged(int? orgItemId, int applicationId, TalleRex.Core.WebPortal.Dto.Common.TableSearchPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<TalleRex.Core.WebPortal.Dto.Common.TablePagedDataUi<TalleRex.Core.WebPortal.Dto.Settings.ApplicationDeviceUi>>("Settings/Applications/GetApplicationDevicesPaged", (object)new { orgItemId = orgItemId, applicationId = applicationId, filter = filter }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The result is typed as a byte array, so the caller gets raw export content rather than a
    /// DTO. Saving it or offering it for download is left to the caller.
    /// </summary>
    public async Task<byte[]> ExportApplicationDevices(int? orgItemId, int applicationId)
    {
        return await this.Post<byte[]>("Settings/Applications/ExportApplicationDevices", (object)new { orgItemId = orgItemId, applicationId = applicationId });
    }
    /// <summary>
    /// Long overload of the device export, with the same orgItemId and applicationId payload.
    /// </summary>
    public async Task<byte[]> ExportApplicationDevices(int? orgItemId, int applicationId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<byte[]>("Settings/Applications/ExportApplicationDevices", (object)new { orgItemId = orgItemId, applicationId = applicationId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// With only one argument, the nullable orgItemId is sent as the bare body instead of inside an
    /// anonymous object. GetIntuneApps and GetOrgIntuneApps use the same bare form, so the
    /// receiving routes expect a lone value and not an object with an orgItemId property.
    /// </summary>
    public async Task<byte[]> ExportApplications(int? orgItemId)
    {
        return await this.Post<byte[]>("Settings/Applications/ExportApplications", (object)orgItemId);
    }
    /// <summary>
    /// Sends orgItemId bare, as the shorter overload does, together with the token and timeout.
    /// </summary>
    public async Task<byte[]> ExportApplications(int? orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<byte[]>("Settings/Applications/ExportApplications", orgItemId, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Uses the same orgItemId and id payload shape as GetApplication, but with a different route
    /// and an IntuneAppUi result. Mixing up the two routes would still compile while fetching the
    /// wrong kind of record.
    /// </summary>
    public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi> GetIntuneApp(int? orgItemId, int id)
    {
        return await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi>("Settings/Applications/GetIntuneApp", (object)new { orgItemId = orgItemId, id = id });
    }
    public async Task<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi> GetIntuneApp(int? orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi>("Settings/Applications/GetIntuneApp", (object)new { orgItemId = orgItemId, id = id }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Returns a List of IntuneAppUi for the orgItemId, which is sent bare. An empty list or a
    /// failure is whatever Post produces from the response.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi>> GetIntuneApps(int? orgItemId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi>>("Settings/Applications/GetIntuneApps", (object)orgItemId);
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi>> GetIntuneApps(int? orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi>>("Settings/Applications/GetIntuneApps", orgItemId, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Takes no orgItemId argument. The whole IntuneAppUi DTO is the body, so any organization
    /// information has to travel inside the DTO itself. The int the route returns is handed back
    /// unchanged.
    /// </summary>
    public async Task<int> CreateIntuneApp(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi intuneApp)
    {
        return await this.Post<int>("Settings/Applications/CreateIntuneApp", (object)intuneApp);
    }
    public async Task<int> CreateIntuneApp(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi intuneApp, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<int>("Settings/Applications/CreateIntuneApp", (object)intuneApp, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Calls the untyped Post, so no result is read. A completed task is the only sign of success,
    /// and any failure Post raises surfaces at the await.
    /// </summary>
    public async Task UpdateIntuneApp(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi intuneApp)
    {
        await Post("Settings/Applications/UpdateIntuneApp", (object)intuneApp);
    }
    /// <summary>
    /// Long overload of the update, sending the same DTO body plus the token and timeout.
    /// </summary>
    public async Task UpdateIntuneApp(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppUi intuneApp, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/UpdateIntuneApp", (object)intuneApp, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Delete and Detach send the identical orgItemId and id shape and differ only in their route
    /// strings. Swapping their routes would compile and run while calling the wrong action, so the
    /// strings are the only guard.
    /// </summary>
    public async Task DeleteIntuneApp(int? orgItemId, int id)
    {
        await Post("Settings/Applications/DeleteIntuneApp", (object)new { orgItemId = orgItemId, id = id });
    }
    public async Task DeleteIntuneApp(int? orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/DeleteIntuneApp", (object)new { orgItemId = orgItemId, id = id }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Sends the same payload as DeleteIntuneApp to the DetachIntuneApp route.
    /// </summary>
    public async Task DetachIntuneApp(int? orgItemId, int id)
    {
        await Post("Settings/Applications/DetachIntuneApp", (object)new { orgItemId = orgItemId, id = id });
    }
    public async Task DetachIntuneApp(int? orgItemId, int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/DetachIntuneApp", (object)new { orgItemId = orgItemId, id = id }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// updatedOnly travels as a plain bool beside orgItemId. Whether a partial or full sync runs is
    /// decided by the route, and this proxy only waits for the POST to complete.
    /// </summary>
    public async Task SyncIntuneApps(int? orgItemId, bool updatedOnly)
    {
        await Post("Settings/Applications/SyncIntuneApps", (object)new { orgItemId = orgItemId, updatedOnly = updatedOnly });
    }
    public async Task SyncIntuneApps(int? orgItemId, bool updatedOnly, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/SyncIntuneApps", (object)new { orgItemId = orgItemId, updatedOnly = updatedOnly }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Returns IntuneAppOrgUi items rather than IntuneAppUi. The orgItemId is sent bare here, as in
    /// GetIntuneApps.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneApps(int? orgItemId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>>("Settings/Applications/GetOrgIntuneApps", (object)orgItemId);
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneApps(int? orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>>("Settings/Applications/GetOrgIntuneApps", orgItemId, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// accountId is a required int sent beside the nullable orgItemId, and the result has the same
    /// IntuneAppOrgUi list type as GetOrgIntuneApps.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneAppsByAccountId(int? orgItemId, int accountId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>>("Settings/Applications/GetOrgIntuneAppsByAccountId", (object)new { orgItemId = orgItemId, accountId = accountId });
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneAppsByAccountId(int? orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>>("Settings/Applications/GetOrgIntuneAppsByAccountId", (object)new { orgItemId = orgItemId, accountId = accountId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The method name says PolicyId, but the payload key is profileId, matching the parameter.
    /// Renaming the key to policyId here alone would change the property the route receives.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneAppsByPolicyId(int? orgItemId, int profileId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>>("Settings/Applications/GetOrgIntuneAppsByPolicyId", (object)new { orgItemId = orgItemId, profileId = profileId });
    }
    /// <summary>
    /// Long overload of the lookup by profile. It keeps the profileId key as well.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneAppsByPolicyId(int? orgItemId, int profileId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>>("Settings/Applications/GetOrgIntuneAppsByPolicyId", (object)new { orgItemId = orgItemId, profileId = profileId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// This call takes no orgItemId. accountId alone is sent as the bare body, so the payload is a
    /// single int and not an object.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetAccountIntuneAppMembershipStatuses(int accountId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetAccountIntuneAppMembershipStatuses", (object)accountId);
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetAccountIntuneAppMembershipStatuses(int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetAccountIntuneAppMembershipStatuses", (object)accountId, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The counterpart of GetAccountIntuneAppMembershipStatuses from the app side. It sends
    /// orgItemId and intuneAppId as an object rather than a bare value, and returns the same
    /// IntuneAppMembershipStatusUi list type.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetIntuneAppAccountMembershipStatuses(int? orgItemId, int intuneAppId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetIntuneAppAccountMembershipStatuses", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId });
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetIntuneAppAccountMembershipStatuses(int? orgItemId, int intuneAppId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetIntuneAppAccountMembershipStatuses", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Like the account version, this takes no orgItemId and sends profileId as the bare body.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetPolicyIntuneAppMembershipStatuses(int profileId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetPolicyIntuneAppMembershipStatuses", (object)profileId);
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetPolicyIntuneAppMembershipStatuses(int profileId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetPolicyIntuneAppMembershipStatuses", (object)profileId, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The app-side counterpart of GetPolicyIntuneAppMembershipStatuses. It uses the orgItemId and
    /// intuneAppId object payload.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetIntuneAppPolicyMembershipStatuses(int? orgItemId, int intuneAppId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetIntuneAppPolicyMembershipStatuses", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId });
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetIntuneAppPolicyMembershipStatuses(int? orgItemId, int intuneAppId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetIntuneAppPolicyMembershipStatuses", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Returns only ids as a List of int. SaveIntuneAppUsers takes a list of account ids for the
    /// same intuneAppId, so a read, edit and save round trip can use these two calls.
    /// </summary>
    public async Task<List<int>> GetAccountIdsByIntuneAppId(int? orgItemId, int intuneAppId)
    {
        return await this.Post<List<int>>("Settings/Applications/GetAccountIdsByIntuneAppId", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId });
    }
    public async Task<List<int>> GetAccountIdsByIntuneAppId(int? orgItemId, int intuneAppId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<int>>("Settings/Applications/GetAccountIdsByIntuneAppId", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The accountIds list is sent as given, and the proxy removes no duplicates and rejects no
    /// null or empty list. Those cases reach the route unchanged, and it decides what an empty list
    /// does.
    /// </summary>
    public async Task SaveIntuneAppUsers(int? orgItemId, int intuneAppId, List<int> accountIds)
    {
        await Post("Settings/Applications/SaveIntuneAppUsers", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId, accountIds = accountIds });
    }
    public async Task SaveIntuneAppUsers(int? orgItemId, int intuneAppId, List<int> accountIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/SaveIntuneAppUsers", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId, accountIds = accountIds }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The reverse direction of SaveIntuneAppUsers: one accountId with a list of app ids under the
    /// key appIds.
    /// </summary>
    public async Task SaveIntuneAppsForAccount(int? orgItemId, int accountId, List<int> appIds)
    {
        await Post("Settings/Applications/SaveIntuneAppsForAccount", (object)new { orgItemId = orgItemId, accountId = accountId, appIds = appIds });
    }
    public async Task SaveIntuneAppsForAccount(int? orgItemId, int accountId, List<int> appIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/SaveIntuneAppsForAccount", (object)new { orgItemId = orgItemId, accountId = accountId, appIds = appIds }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The list key here is policyIds, while the matching per-policy save below uses profileId for
    /// the single id. Each key must match what its own route expects.
    /// </summary>
    public async Task SaveIntuneAppPolicies(int? orgItemId, int intuneAppId, List<int> policyIds)
    {
        await Post("Settings/Applications/SaveIntuneAppPolicies", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId, policyIds = policyIds });
    }
    public async Task SaveIntuneAppPolicies(int? orgItemId, int intuneAppId, List<int> policyIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/SaveIntuneAppPolicies", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId, policyIds = policyIds }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Saves a list of app ids for one profileId, the reverse of SaveIntuneAppPolicies, and sends
    /// the list unchanged as the others do.
    /// </summary>
    public async Task SaveIntuneAppsForPolicy(int? orgItemId, int profileId, List<int> appIds)
    {
        await Post("Settings/Applications/SaveIntuneAppsForPolicy", (object)new { orgItemId = orgItemId, profileId = profileId, appIds = appIds });
    }
    public async Task SaveIntuneAppsForPolicy(int? orgItemId, int profileId, List<int> appIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/SaveIntuneAppsForPolicy", (object)new { orgItemId = orgItemId, profileId = profileId, appIds = appIds }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Read side for SaveIntuneAppPolicies. It returns the ids as a List of int for one
    /// intuneAppId.
    /// </summary>
    public async Task<List<int>> GetPolicyIdsByIntuneAppId(int? orgItemId, int intuneAppId)
    {
        return await this.Post<List<int>>("Settings/Applications/GetPolicyIdsByIntuneAppId", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId });
    }
    public async Task<List<int>> GetPolicyIdsByIntuneAppId(int? orgItemId, int intuneAppId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<int>>("Settings/Applications/GetPolicyIdsByIntuneAppId", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The device-setting variant of the by-account and by-policy lookups. Its single id travels
    /// under the settingId key.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneAppsByDeviceSettingId(int? orgItemId, int settingId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>>("Settings/Applications/GetOrgIntuneAppsByDeviceSettingId", (object)new { orgItemId = orgItemId, settingId = settingId });
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>> GetOrgIntuneAppsByDeviceSettingId(int? orgItemId, int settingId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppOrgUi>>("Settings/Applications/GetOrgIntuneAppsByDeviceSettingId", (object)new { orgItemId = orgItemId, settingId = settingId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Read side for SaveIntuneAppDeviceSettings. It returns ids as a List of int.
    /// </summary>
    public async Task<List<int>> GetDeviceSettingIdsByIntuneAppId(int? orgItemId, int intuneAppId)
    {
        return await this.Post<List<int>>("Settings/Applications/GetDeviceSettingIdsByIntuneAppId", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId });
    }
    public async Task<List<int>> GetDeviceSettingIdsByIntuneAppId(int? orgItemId, int intuneAppId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<int>>("Settings/Applications/GetDeviceSettingIdsByIntuneAppId", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The list key is settingIds, plural, next to the singular intuneAppId.
    /// </summary>
    public async Task SaveIntuneAppDeviceSettings(int? orgItemId, int intuneAppId, List<int> settingIds)
    {
        await Post("Settings/Applications/SaveIntuneAppDeviceSettings", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId, settingIds = settingIds });
    }
    public async Task SaveIntuneAppDeviceSettings(int? orgItemId, int intuneAppId, List<int> settingIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/SaveIntuneAppDeviceSettings", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId, settingIds = settingIds }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Saves a list of app ids for one settingId, the reverse of SaveIntuneAppDeviceSettings.
    /// </summary>
    public async Task SaveIntuneAppsForDeviceSetting(int? orgItemId, int settingId, List<int> appIds)
    {
        await Post("Settings/Applications/SaveIntuneAppsForDeviceSetting", (object)new { orgItemId = orgItemId, settingId = settingId, appIds = appIds });
    }
    public async Task SaveIntuneAppsForDeviceSetting(int? orgItemId, int settingId, List<int> appIds, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/Applications/SaveIntuneAppsForDeviceSetting", (object)new { orgItemId = orgItemId, settingId = settingId, appIds = appIds }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Takes no orgItemId and sends settingId as the bare body, matching the account and policy
    /// membership-status calls.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetDeviceSettingIntuneAppMembershipStatuses(int settingId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetDeviceSettingIntuneAppMembershipStatuses", (object)settingId);
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetDeviceSettingIntuneAppMembershipStatuses(int settingId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetDeviceSettingIntuneAppMembershipStatuses", (object)settingId, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The app-side counterpart of GetDeviceSettingIntuneAppMembershipStatuses. It sends orgItemId
    /// and intuneAppId as an object.
    /// </summary>
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetIntuneAppDeviceSettingMembershipStatuses(int? orgItemId, int intuneAppId)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetIntuneAppDeviceSettingMembershipStatuses", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId });
    }
    public async Task<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>> GetIntuneAppDeviceSettingMembershipStatuses(int? orgItemId, int intuneAppId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<List<TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppMembershipStatusUi>>("Settings/Applications/GetIntuneAppDeviceSettingMembershipStatuses", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Takes no arguments, but still hands Post an empty anonymous object rather than no payload.
    /// The response is read as a single bool.
    /// </summary>
    public async Task<bool> IsIntuneAppLogoEnabled()
    {
        return await this.Post<bool>("Settings/Applications/IsIntuneAppLogoEnabled", (object)new { });
    }
    public async Task<bool> IsIntuneAppLogoEnabled(CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.Post<bool>("Settings/Applications/IsIntuneAppLogoEnabled", (object)new { }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// orgItemId is a non-nullable int here, unlike every other method in this class that takes it.
    /// The logo bytes go inside the anonymous object together with both ids. This method and
    /// GetDefaultIntuneAppLogo are the only callers of PostNullable instead of Post, so a change to
    /// how Post reads results leaves them untouched.
    /// </summary>
    public async Task<string> SetIntuneAppLogo(int orgItemId, int intuneAppId, byte[] logo)
    {
        return await this.PostNullable<string>("Settings/Applications/SetIntuneAppLogo", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId, logo = logo });
    }
    /// <summary>
    /// Long overload of the logo upload. It also uses PostNullable and the non-nullable orgItemId.
    /// </summary>
    public async Task<string> SetIntuneAppLogo(int orgItemId, int intuneAppId, byte[] logo, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.PostNullable<string>("Settings/Applications/SetIntuneAppLogo", (object)new { orgItemId = orgItemId, intuneAppId = intuneAppId, logo = logo }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Sends the IntuneAppTypeUi value bare and reads the reply through PostNullable as a byte
    /// array. Callers should handle whatever PostNullable returns when no logo content comes back.
    /// </summary>
    public async Task<byte[]> GetDefaultIntuneAppLogo(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppTypeUi appType)
    {
        return await this.PostNullable<byte[]>("Settings/Applications/GetDefaultIntuneAppLogo", (object)appType);
    }
    public async Task<byte[]> GetDefaultIntuneAppLogo(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps.IntuneAppTypeUi appType, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await this.PostNullable<byte[]>("Settings/Applications/GetDefaultIntuneAppLogo", (object)appType, cancellationToken: cancellationToken, timeout: timeout);
    }
}
