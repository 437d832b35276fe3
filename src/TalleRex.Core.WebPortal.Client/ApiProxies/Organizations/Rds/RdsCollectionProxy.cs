/*
 * Client-side implementation of IRdsCollectionController that turns each controller call into an
 * HTTP POST to a route under Organizations/Rds/RdsCollection. The last segment of each route is
 * the method's own name, and each method returns whatever the base class deserializes from the
 * response. Every operation comes as a pair: a short overload, and one that also forwards an
 * optional cancellation token and timeout to the ProxyBase helpers. Arguments travel in one of
 * three shapes: a single int as the whole body, an anonymous object bundling several parameters,
 * or an edit model passed through as given. No state is kept here; the HTTP client factory and
 * navigation manager go to the base class, and the shown code imposes no order on calls.
 */
using System.Net.Http.Json;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Rds
{
    /// <summary>
    /// Inheriting ProxyBase parameterized with the same interface it implements lets components
    /// depend on IRdsCollectionController alone, with this class supplying the HTTP transport
    /// behind it.
    /// </summary>
    public class RdsCollectionProxy : ProxyBase<IRdsCollectionController>, IRdsCollectionController
    {
        /// <summary>
        /// Both dependencies are passed straight to ProxyBase; nothing in this constructor selects
        /// a named client, base address or headers.
        /// </summary>
        public RdsCollectionProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
        {
        }

        /// <summary>
        /// A call with only a collection id binds to this overload rather than the next one,
        /// because C# prefers the candidate that needs no optional parameters filled in; both
        /// overloads must keep the same route string.
        /// </summary>
        public async Task<RdsMessageUi[]> GetRdsMessagesByCollectionId(int collectionId)
        {
            // The id is the entire request body, so the endpoint receives a bare number rather
            // than an object with a named field.
            return await Post<RdsMessageUi[]>("Organizations/Rds/RdsCollection/GetRdsMessagesByCollectionId", collectionId);
        }

        /// <summary>
        /// Null token and null timeout are forwarded unchanged; what null means for each is decided
        /// inside Post, not here.
        /// </summary>
        public async Task<RdsMessageUi[]> GetRdsMessagesByCollectionId(int collectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<RdsMessageUi[]>("Organizations/Rds/RdsCollection/GetRdsMessagesByCollectionId", collectionId, cancellationToken, timeout);
        }

        /// <summary>
        /// The recipient and message strings are not checked here, so empty or null values are sent
        /// to the endpoint as given.
        /// </summary>
        public async Task SendRdsMessage(int orgItemId, int collectionId, string recipient, string message)
        {
            // The property names of this anonymous object become the keys of the serialized body,
            // so renaming one changes what the endpoint receives even though the C# still
            // compiles.
            await Post("Organizations/Rds/RdsCollection/SendRdsMessage", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId,
                recipient = recipient,
                message = message
            });
        }

        /// <summary>
        /// Builds its own copy of the same anonymous body as the short overload; when one changes,
        /// the other has to change with it or the two overloads will send different requests.
        /// </summary>
        public async Task SendRdsMessage(int orgItemId, int collectionId, string recipient, string message, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/SendRdsMessage", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId,
                recipient = recipient,
                message = message
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Whether an unknown collection id ends in a null result or an exception depends on how
        /// Post handles the response, since this method adds no checks of its own.
        /// </summary>
        public async Task<RdsCollectionUi> GetRdsCollection(int collectionId)
        {
            return await Post<RdsCollectionUi>("Organizations/Rds/RdsCollection/GetRdsCollection", collectionId);
        }

        public async Task<RdsCollectionUi> GetRdsCollection(int collectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<RdsCollectionUi>("Organizations/Rds/RdsCollection/GetRdsCollection", collectionId, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns an array of server entries for the collection; an empty or missing list is
        /// whatever Post produces from the response.
        /// </summary>
        public async Task<RdsServerUi[]> GetRdsCollectionServers(int collectionId)
        {
            return await Post<RdsServerUi[]>("Organizations/Rds/RdsCollection/GetRdsCollectionServers", collectionId);
        }

        public async Task<RdsServerUi[]> GetRdsCollectionServers(int collectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<RdsServerUi[]>("Organizations/Rds/RdsCollection/GetRdsCollectionServers", collectionId, cancellationToken, timeout);
        }

        /// <summary>
        /// Users and administrators come from separate routes but share the OrganizationUserUi
        /// element type, so both lists can be handled by the same code on the caller's side.
        /// </summary>
        public async Task<OrganizationUserUi[]> GetRdsCollectionUsers(int collectionId)
        {
            return await Post<OrganizationUserUi[]>("Organizations/Rds/RdsCollection/GetRdsCollectionUsers", collectionId);
        }

        public async Task<OrganizationUserUi[]> GetRdsCollectionUsers(int collectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<OrganizationUserUi[]>("Organizations/Rds/RdsCollection/GetRdsCollectionUsers", collectionId, cancellationToken, timeout);
        }

        /// <summary>
        /// The edit model is handed to Post unchanged and unvalidated, so whatever the caller
        /// filled in is exactly what gets serialized.
        /// </summary>
        public async Task UpdateRdsCollectionUsers(EditCollectionUsersUi model)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionUsers", model);
        }

        public async Task UpdateRdsCollectionUsers(EditCollectionUsersUi model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionUsers", model, cancellationToken, timeout);
        }

        /// <summary>
        /// Keyed by collection id, like the user list above, and returns the same element type.
        /// </summary>
        public async Task<OrganizationUserUi[]> GetRdsCollectionAdministrators(int collectionId)
        {
            return await Post<OrganizationUserUi[]>("Organizations/Rds/RdsCollection/GetRdsCollectionAdministrators", collectionId);
        }

        public async Task<OrganizationUserUi[]> GetRdsCollectionAdministrators(int collectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<OrganizationUserUi[]>("Organizations/Rds/RdsCollection/GetRdsCollectionAdministrators", collectionId, cancellationToken, timeout);
        }

        /// <summary>
        /// Mirrors UpdateRdsCollectionUsers but uses its own route and model type; the two updates
        /// are never combined into one request.
        /// </summary>
        public async Task UpdateRdsCollectionAdministrators(EditCollectionAdministratorsUi model)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionAdministrators", model);
        }

        public async Task UpdateRdsCollectionAdministrators(EditCollectionAdministratorsUi model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionAdministrators", model, cancellationToken, timeout);
        }

        /// <summary>
        /// Takes an organization item id, not a collection id, even though it sits on the
        /// collection route; passing a collection id here would query a different entity.
        /// </summary>
        public async Task<OrganizationUserUi[]> GetOrganizationUsersSimple(int orgItemId)
        {
            return await Post<OrganizationUserUi[]>("Organizations/Rds/RdsCollection/GetOrganizationUsersSimple", orgItemId);
        }

        public async Task<OrganizationUserUi[]> GetOrganizationUsersSimple(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<OrganizationUserUi[]>("Organizations/Rds/RdsCollection/GetOrganizationUsersSimple", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// The only operation in this class routed through PostNullable instead of Post; switching
        /// it to Post would change which base helper handles the response.
        /// </summary>
        public async Task<QuotaStatsUi> GetQuotaInformation(int packageId)
        {
            return await PostNullable<QuotaStatsUi>("Organizations/Rds/RdsCollection/GetQuotaInformation", packageId);
        }

        /// <summary>
        /// Keeps PostNullable as well, so both overloads treat the response the same way.
        /// </summary>
        public async Task<QuotaStatsUi> GetQuotaInformation(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await PostNullable<QuotaStatsUi>("Organizations/Rds/RdsCollection/GetQuotaInformation", packageId, cancellationToken, timeout);
        }

        /// <summary>
        /// Two ids are needed, so they are bundled into an anonymous object rather than sent as a
        /// bare value.
        /// </summary>
        public async Task<SetupInstructionsUi> GetRdsSetupLetter(int orgItemId, int accountId)
        {
            return await Post<SetupInstructionsUi>("Organizations/Rds/RdsCollection/GetRdsSetupLetter", new
            {
                orgItemId = orgItemId,
                accountId = accountId
            });
        }

        /// <summary>
        /// Same body shape as the short overload, with the token and timeout passed as extra
        /// arguments to Post.
        /// </summary>
        public async Task<SetupInstructionsUi> GetRdsSetupLetter(int orgItemId, int accountId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<SetupInstructionsUi>("Organizations/Rds/RdsCollection/GetRdsSetupLetter", new
            {
                orgItemId = orgItemId,
                accountId = accountId
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// The to and cc strings are sent exactly as given; no splitting, trimming or address
        /// parsing happens here.
        /// </summary>
        public async Task SendRdsSetupLetter(int orgItemId, int accountId, string to, string cc)
        {
            await Post("Organizations/Rds/RdsCollection/SendRdsSetupLetter", new
            {
                orgItemId = orgItemId,
                accountId = accountId,
                to = to,
                cc = cc
            });
        }

        public async Task SendRdsSetupLetter(int orgItemId, int accountId, string to, string cc, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/SendRdsSetupLetter", new
            {
                orgItemId = orgItemId,
                accountId = accountId,
                to = to,
                cc = cc
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends the full server edit model in one request; partial updates would have to be
        /// expressed inside the model itself.
        /// </summary>
        public async Task UpdateRdsCollectionServers(EditCollectionServersUi model)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionServers", model);
        }

        public async Task UpdateRdsCollectionServers(EditCollectionServersUi model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionServers", model, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns a single response object rather than an array, unlike most list lookups in this
        /// class.
        /// </summary>
        public async Task<RdsCollectionRemoteApplicationsResponse> GetCollectionRemoteApplications(int orgItemId, int collectionId)
        {
            return await Post<RdsCollectionRemoteApplicationsResponse>("Organizations/Rds/RdsCollection/GetCollectionRemoteApplications", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId
            });
        }

        public async Task<RdsCollectionRemoteApplicationsResponse> GetCollectionRemoteApplications(int orgItemId, int collectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<RdsCollectionRemoteApplicationsResponse>("Organizations/Rds/RdsCollection/GetCollectionRemoteApplications", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Identifies the application by its alias string alongside both ids; an empty or unknown
        /// alias is passed through for the endpoint to resolve.
        /// </summary>
        public async Task<RemoteApplicationUi> GetCollectionRemoteApplication(int orgItemId, int collectionId, string appAlias)
        {
            return await Post<RemoteApplicationUi>("Organizations/Rds/RdsCollection/GetCollectionRemoteApplication", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId,
                appAlias = appAlias
            });
        }

        public async Task<RemoteApplicationUi> GetCollectionRemoteApplication(int orgItemId, int collectionId, string appAlias, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<RemoteApplicationUi>("Organizations/Rds/RdsCollection/GetCollectionRemoteApplication", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId,
                appAlias = appAlias
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Updates through EditCollectionAppsUi on its own route, separate from the per-application
        /// settings update below.
        /// </summary>
        public async Task UpdateRdsCollectionRemoteApplications(EditCollectionAppsUi model)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionRemoteApplications", model);
        }

        public async Task UpdateRdsCollectionRemoteApplications(EditCollectionAppsUi model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionRemoteApplications", model, cancellationToken, timeout);
        }

        /// <summary>
        /// Uses a different model and route from UpdateRdsCollectionRemoteApplications, so changing
        /// settings does not resend the application list.
        /// </summary>
        public async Task UpdateRdsCollectionRemoteApplicationSettings(EditCollectionRemoteAppSettingsUi model)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionRemoteApplicationSettings", model);
        }

        public async Task UpdateRdsCollectionRemoteApplicationSettings(EditCollectionRemoteAppSettingsUi model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionRemoteApplicationSettings", model, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns session entries for the whole collection, keyed only by collection id.
        /// </summary>
        public async Task<RdsUserSessionUi[]> GetRdsCollectionUserSessions(int collectionId)
        {
            return await Post<RdsUserSessionUi[]>("Organizations/Rds/RdsCollection/GetRdsCollectionUserSessions", collectionId);
        }

        public async Task<RdsUserSessionUi[]> GetRdsCollectionUserSessions(int collectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<RdsUserSessionUi[]>("Organizations/Rds/RdsCollection/GetRdsCollectionUserSessions", collectionId, cancellationToken, timeout);
        }

        /// <summary>
        /// No session lookup happens here; the caller must supply both the session id and the host,
        /// and both go out as plain strings.
        /// </summary>
        public async Task DoLogoffUser(int orgItemId, int collectionId, string sessionId, string host)
        {
            await Post("Organizations/Rds/RdsCollection/DoLogoffUser", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId,
                sessionId = sessionId,
                host = host
            });
        }

        /// <summary>
        /// Builds the same four-field body as the short overload, with the token and timeout passed
        /// as extra arguments.
        /// </summary>
        public async Task DoLogoffUser(int orgItemId, int collectionId, string sessionId, string host, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/DoLogoffUser", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId,
                sessionId = sessionId,
                host = host
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Reading and updating the profile disk share EditRdsCollectionProfileDiskUi, so a model
        /// fetched here can be edited and passed straight to UpdateRdsCollectionProfileDisk.
        /// </summary>
        public async Task<EditRdsCollectionProfileDiskUi> GetRdsCollectionProfileDisk(int orgItemId, int collectionId)
        {
            return await Post<EditRdsCollectionProfileDiskUi>("Organizations/Rds/RdsCollection/GetRdsCollectionProfileDisk", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId
            });
        }

        public async Task<EditRdsCollectionProfileDiskUi> GetRdsCollectionProfileDisk(int orgItemId, int collectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<EditRdsCollectionProfileDiskUi>("Organizations/Rds/RdsCollection/GetRdsCollectionProfileDisk", new
            {
                orgItemId = orgItemId,
                collectionId = collectionId
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Sends back the same model type that GetRdsCollectionProfileDisk returns.
        /// </summary>
        public async Task UpdateRdsCollectionProfileDisk(EditRdsCollectionProfileDiskUi model)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionProfileDisk", model);
        }

        public async Task UpdateRdsCollectionProfileDisk(EditRdsCollectionProfileDiskUi model, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/UpdateRdsCollectionProfileDisk", model, cancellationToken, timeout);
        }

        /// <summary>
        /// Returns ChocoApplicationUi entries; the ids used by the install, upgrade and uninstall
        /// calls below are taken from whatever the caller holds.
        /// </summary>
        public async Task<ChocoApplicationUi[]> GetCollectionCustomApplications(int collectionId)
        {
            return await Post<ChocoApplicationUi[]>("Organizations/Rds/RdsCollection/GetCollectionCustomApplications", collectionId);
        }

        public async Task<ChocoApplicationUi[]> GetCollectionCustomApplications(int collectionId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<ChocoApplicationUi[]>("Organizations/Rds/RdsCollection/GetCollectionCustomApplications", collectionId, cancellationToken, timeout);
        }

        /// <summary>
        /// Uninstall, upgrade and install all send the same body shape, a collection id plus an
        /// array of application ids, and differ only in route; an empty or null array is sent as
        /// given.
        /// </summary>
        public async Task UninstallCollectionCustomApplications(int collectionId, int[] appIds)
        {
            await Post("Organizations/Rds/RdsCollection/UninstallCollectionCustomApplications", new
            {
                collectionId = collectionId,
                appIds = appIds
            });
        }

        public async Task UninstallCollectionCustomApplications(int collectionId, int[] appIds, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/UninstallCollectionCustomApplications", new
            {
                collectionId = collectionId,
                appIds = appIds
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Same body as the uninstall call, so a selection array built for one operation can be
        /// reused for another.
        /// </summary>
        public async Task UpgradeCollectionCustomApplications(int collectionId, int[] appIds)
        {
            await Post("Organizations/Rds/RdsCollection/UpgradeCollectionCustomApplications", new
            {
                collectionId = collectionId,
                appIds = appIds
            });
        }

        public async Task UpgradeCollectionCustomApplications(int collectionId, int[] appIds, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/UpgradeCollectionCustomApplications", new
            {
                collectionId = collectionId,
                appIds = appIds
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// As with the other two bulk calls, the array's order and any duplicates reach the
        /// endpoint unchanged.
        /// </summary>
        public async Task InstallCollectionCustomApplications(int collectionId, int[] appIds)
        {
            await Post("Organizations/Rds/RdsCollection/InstallCollectionCustomApplications", new
            {
                collectionId = collectionId,
                appIds = appIds
            });
        }

        public async Task InstallCollectionCustomApplications(int collectionId, int[] appIds, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            await Post("Organizations/Rds/RdsCollection/InstallCollectionCustomApplications", new
            {
                collectionId = collectionId,
                appIds = appIds
            }, cancellationToken, timeout);
        }

        /// <summary>
        /// Its parameter is named orgId rather than orgItemId; the value must be whatever the
        /// interface expects, since the name alone does not show whether the two ids are the same.
        /// </summary>
        public async Task<RdsCollectionUi[]> GetOrganizationRdsCollections(int orgId)
        {
            return await Post<RdsCollectionUi[]>("Organizations/Rds/RdsCollection/GetOrganizationRdsCollections", orgId);
        }

        public async Task<RdsCollectionUi[]> GetOrganizationRdsCollections(int orgId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<RdsCollectionUi[]>("Organizations/Rds/RdsCollection/GetOrganizationRdsCollections", orgId, cancellationToken, timeout);
        }

        /// <summary>
        /// Keyed by organization item id, and returns ExchangeAccountUi entries rather than
        /// organization users.
        /// </summary>
        public async Task<ExchangeAccountUi[]> GetOgranizationGroups(int orgItemId)
        {
            return await Post<ExchangeAccountUi[]>("Organizations/Rds/RdsCollection/GetOgranizationGroups", orgItemId);
        }

        public async Task<ExchangeAccountUi[]> GetOgranizationGroups(int orgItemId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<ExchangeAccountUi[]>("Organizations/Rds/RdsCollection/GetOgranizationGroups", orgItemId, cancellationToken, timeout);
        }

        /// <summary>
        /// Keyed by package id, like GetQuotaInformation, and returns raw account ids without any
        /// detail objects.
        /// </summary>
        public async Task<int[]> GetAllRdsAccountIds(int packageId)
        {
            return await Post<int[]>("Organizations/Rds/RdsCollection/GetAllRdsAccountIds", packageId);
        }

        public async Task<int[]> GetAllRdsAccountIds(int packageId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
        {
            return await Post<int[]>("Organizations/Rds/RdsCollection/GetAllRdsAccountIds", packageId, cancellationToken, timeout);
        }
    }
}
