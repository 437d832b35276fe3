/*
 * Edits a remote desktop collection for the web portal by calling the RDS, organization and auth
 * proxies. It sends messages to sessions, reports the RDS user quota, syncs collection users and
 * local administrators, replaces the server list, lists and configures remote applications
 * (including a synthetic full desktop entry), logs off sessions and upgrades Chocolatey packages.
 * The user and admin updates follow the same sequence: reset, read the current members, compute a
 * diff, mark removals, add new members, then apply; on failure they reset again and rethrow. A
 * failed proxy result is turned into an ApiException through ApiExceptionHelper. No state is kept
 * between calls apart from the injected proxies and the package context service.
 */
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Packages.Quotas;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.RDS.Chocolatey;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.RemoteDesktopServices.Chocolatey;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Server.Services.Organizations.Rds;

public class RdsCollectionEditService(
    IProxyProvider proxies,
    PackageContextService packageContextService)
    : IScopedService
{
    /// <summary>
    /// Published applications are compared with this path, ignoring case, to decide whether File
    /// Explorer must be offered in the list of all applications.
    /// </summary>
    private const string EXPLORER_FILE_PATH = @"c:\windows\explorer.exe";
    /// <summary>
    /// A recipient whose user part equals this value exactly broadcasts to every session in the
    /// collection; the comparison is case-sensitive, so "all" is treated as an ordinary user name.
    /// </summary>
    private const string RECIPIENT_ALL = "ALL";
    /// <summary>
    /// This alias is never returned by the proxy; the portal uses it to route reads and writes of
    /// the full desktop entry to the full desktop settings.
    /// </summary>
    private const string FullDesktopAlias = "FullDesktop";

    private readonly IProxyProvider _proxies = proxies;
    private readonly PackageContextService _packageContextService = packageContextService;

    public async Task SendRdsMessage(int orgItemId, int collectionId, string recipient, string message)
    {
        // The recipient string is read as "computer:user:session", and any parts after the third
        // are ignored. For example, "HOST1:user1:5" gives computer HOST1, user user1 and session
        // "5".
        var recipientParts = recipient.Split(':');
        // Rejecting a recipient with fewer than three parts happens before any proxy call is made.
        if (recipientParts.Length < 3)
        {
            throw new ApiException(LocalizationHelper.Localize<RdsCollectionEditService>(this, "Error.INVALID_MESSAGE_RECIPIENT"));
        }

        var computerName = recipientParts[0];
        var userName = recipientParts[1];
        var sessionId = recipientParts[2];

        var recipients = new List<RdsMessageRecipient>();
        if (userName != RECIPIENT_ALL)
        {
            recipients.Add(new RdsMessageRecipient
            {
                ComputerName = computerName,
                SessionId = sessionId,
                ItemId = orgItemId
            });
        }
        else
        {
            // For a broadcast, each session supplies its own host, unified session id and item id,
            // instead of the orgItemId passed in.
            var userSessions = await _proxies.RDS.GetRdsUserSessionsAsync(collectionId, null);
            foreach (var session in userSessions)
            {
                recipients.Add(new RdsMessageRecipient
                {
                    ComputerName = session.HostServer,
                    SessionId = session.UnifiedSessionId,
                    ItemId = session.ItemId,
                });
            }
        }

        // The user part, including "ALL" for a broadcast, is passed along with the recipients. If
        // the collection has no sessions, an empty array is still sent.
        var result = await _proxies.RDS.SendMessageAsync(recipients.ToArray(), message, orgItemId, collectionId, userName);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    /// <summary>
    /// Returns null when the package has no "RDS.Users" quota, or when any step throws. Exceptions
    /// are written to the audit log as warnings and are not rethrown.
    /// </summary>
    public async Task<QuotaStatsUi?> GetQuotaInformation(int packageId)
    {
        try
        {
            var packageContext = await _packageContextService.GetCachedPackageContext(packageId);

            if (packageContext.Quotas.ContainsKey("RDS.Users"))
            {
                var rdsUsersInfo = packageContext.Quotas["RDS.Users"];

                return new QuotaStatsUi
                {
                    QuotaUsedValue = rdsUsersInfo.QuotaUsedValue,
                    QuotaValue = rdsUsersInfo.QuotaAllocatedValue,
                    QuotaAvailable = rdsUsersInfo.QuotaUsedValue >= 0 ?
                        Math.Max(-1, rdsUsersInfo.QuotaAllocatedValue - rdsUsersInfo.QuotaUsedValue)
                        : -1
                };
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            // The whole exception is serialized to JSON as the audit text.
            await _proxies.Auth.WriteAuditLogAsync(
                AuditLogSeverity.Warning,
                AuditLogSource.WebPortal,
                nameof(GetQuotaInformation),
                null!,
                JsonConvert.SerializeObject(ex)
            );
            return null;
        }
    }

    public Task<OrganizationUser[]> GetRdsCollectionUsers(int collectionId)
    {
        return _proxies.RDS.GetRdsCollectionUsersAsync(collectionId);
    }
    public async Task<OrganizationUser[]> GetRdsCollectionAdministrators(int collectionId)
    {
        // Fetches every local admin in one page, starting at 0 with int.MaxValue rows and sorted
        // by DisplayName.
        var localAdmins = (await _proxies.RDS.GetRdsLocalAdminsPagedAsync(collectionId, "DisplayName", "%%", "DisplayName", 0, int.MaxValue))
            .PageUsers;

        return localAdmins;
    }
    public async Task<OrganizationUser[]> GetOrganizationUsersSimple(int orgItemId)
    {
        // Loads all organization users in one page of int.MaxValue rows, passing null or empty
        // values for the remaining filter arguments.
        var orgUsers = await _proxies.Organizations.GetOrganizationUsersPagedSimpleAsync(orgItemId, null, null, null, 0, int.MaxValue, -1, 0, null, string.Empty, null, null);
        return orgUsers.PageUsers;
    }

    /// <summary>
    /// Skips the organization lookup when nothing is to be added. Otherwise it keeps the
    /// organization users whose AccountId was requested, so an id with no matching user is silently
    /// dropped.
    /// </summary>
    private async Task<OrganizationUser[]> GetOrganizationUsersToAdd(int orgItemId, int[] accountIdsToAdd)
    {
        if (accountIdsToAdd.Length == 0)
        {
            return Array.Empty<OrganizationUser>();
        }

        var orgUsers = await GetOrganizationUsersSimple(orgItemId);

        return orgUsers
            .Where(x => accountIdsToAdd.Contains(x.AccountId))
            .ToArray();
    }

    public async Task UpdateRdsCollectionUsers(int orgItemId, int packageId, int collectionId, IEnumerable<int> newCollectionUserAccountIds)
    {
        try
        {
            // The same reset call is made here and in the catch block, so it brackets the staged
            // mark and add calls.
            await _proxies.RDS.RdsCollectionUsersResetParamsAsync(collectionId);

            var currentCollectionUsers = await GetRdsCollectionUsers(collectionId);
            var currentCollectionUserAccountIds = currentCollectionUsers.Select(x => x.AccountId);
            
            // Except yields distinct ids and is evaluated lazily. For current {1,2,3} and new
            // {2,4}, it removes 1 and 3 and adds 4.
            var accountIdsToRemove = currentCollectionUserAccountIds.Except(newCollectionUserAccountIds);
            var accountsToRemove = currentCollectionUsers
                .Where(x => accountIdsToRemove.Contains(x.AccountId))
                .ToArray();

            var accountIdsToAdd = newCollectionUserAccountIds.Except(currentCollectionUserAccountIds);
            var accountsToAdd = await GetOrganizationUsersToAdd(orgItemId, accountIdsToAdd.ToArray());

            // Removals are marked before additions are staged. The result of this call is not
            // checked, unlike the add and set calls.
            await _proxies.RDS.RDSCollectionUsersMarkForDeletionAsync(collectionId, accountsToRemove);

            var result = await _proxies.RDS.AddNewRdsCollectionUsersAsync(packageId, collectionId, accountsToAdd);

            if (!result.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }

            // Applies the staged membership to the collection; this runs only after the add call
            // has succeeded.
            var result2 = await _proxies.RDS.SetUsersToRdsCollectionAsync(orgItemId, collectionId);

            if (!result2.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result2);
            }
        }
        catch
        {
            // A failure during cleanup is swallowed, and the bare throw rethrows the original
            // exception with its stack trace intact.
            try
            {
                await _proxies.RDS.RdsCollectionUsersResetParamsAsync(collectionId);
            }
            catch
            {
                // Preserve the original user update failure.
            }
            throw;
        }
    }

    public async Task UpdateRdsCollectionServers(int orgItemId, int collectionId,
        IEnumerable<RdsServer> newCollectionServers)
    {
        // An empty server list is rejected before anything is loaded. The sequence is enumerated
        // again by the spread, so it should be re-enumerable.
        if (!newCollectionServers.Any())
        {
            throw new ApiException(LocalizationHelper.Localize<RdsCollectionEditService>(this,
                "Error.RDS_CREATE_COLLECTION_RDSSERVER_REQUIRED"));
        }

        var collection = await _proxies.RDS.GetRdsCollectionAsync(collectionId);

        // Replaces the whole server list, so any server left out of the new list is dropped from
        // the collection.
        collection.Servers = [.. newCollectionServers];

        var result = await _proxies.RDS.EditRdsCollectionAsync(orgItemId, collection);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task UpdateRdsCollectionAdmins(int orgItemId, int collectionId,
        IEnumerable<int> newCollectionUserAccountIds)
    {
        // Follows the same reset, diff, mark, add sequence as the user update, but adds a check
        // that each new admin is already a collection user.
        try
        {
            await _proxies.RDS.RDSCollectionUsersResetLocalAdminsAsync(collectionId);

            var currentCollectionAdministrators = await GetRdsCollectionAdministrators(collectionId);
            var currentCollectionAdministratorAccountIds = currentCollectionAdministrators.Select(x => x.AccountId);

            var accountIdsToRemove = currentCollectionAdministratorAccountIds.Except(newCollectionUserAccountIds);
            var accountsToRemove = currentCollectionAdministrators
                .Where(x => accountIdsToRemove.Contains(x.AccountId))
                .ToArray();

            var accountIdsToAdd = newCollectionUserAccountIds.Except(currentCollectionAdministratorAccountIds);
            var accountsToAdd = await GetOrganizationUsersToAdd(orgItemId, accountIdsToAdd.ToArray());

            // accountIdsToAdd is a deferred Except sequence, so it is re-evaluated here and in the
            // check below.
            if (accountIdsToAdd.Any())
            {
                var collectionUsers = await GetRdsCollectionUsers(collectionId);
                var collectionUserAccountIds = collectionUsers.Select(x => x.AccountId).ToHashSet();

                // The check uses the requested ids rather than the filtered accounts, so even an
                // id with no organization user must belong to the collection. For example, with
                // users {1,2} and requested admins {1,3}, id 3 fails. The check runs before any
                // mark or add call.
                if (accountIdsToAdd.Any(x => !collectionUserAccountIds.Contains(x)))
                {
                    throw new ApiException(LocalizationHelper.Localize<RdsCollectionEditService>(this,
                        "Error.RDS_COLLECTION_ADMIN_NOT_COLLECTION_USER"));
                }
            }

            // Only the save result is checked; the results of the mark and add calls are not.
            await _proxies.RDS.RDSLocalAdminsMarkForDeletionAsync(collectionId, accountsToRemove);
            await _proxies.RDS.AddNewRdsLocalAdminsAsync(collectionId, accountsToAdd);

            var result = await _proxies.RDS.SaveRdsCollectionLocalAdminsAsync(collectionId);

            if (!result.IsSuccess)
            {
                throw ApiExceptionHelper.CreateApiException(result);
            }
        }
        catch
        {
            // This also covers the validation ApiException thrown above, so pending admin changes
            // are discarded before it propagates.
            await DiscardPendingRdsCollectionAdminsAsync(collectionId);
            throw;
        }
    }

    /// <summary>
    /// Never throws: if the reset fails it writes an audit warning under the admin update's name,
    /// and if that also fails it stays silent, so the caller's throw rethrows the original error.
    /// </summary>
    private async Task DiscardPendingRdsCollectionAdminsAsync(int collectionId)
    {
        try
        {
            await _proxies.RDS.RDSCollectionUsersResetLocalAdminsAsync(collectionId);
        }
        catch (Exception ex)
        {
            try
            {
                await _proxies.Auth.WriteAuditLogAsync(
                    AuditLogSeverity.Warning,
                    AuditLogSource.WebPortal,
                    nameof(UpdateRdsCollectionAdmins),
                    null!,
                    JsonConvert.SerializeObject(ex)
                );
            }
            catch
            {
                // Preserve the original admin update failure.
            }
        }
    }

    public async Task<RdsCollectionRemoteApplicationsResponse> ListCollectionRemoteApplications(int orgItemId, int collectionId)
    {
        var collection = await _proxies.RDS.GetRdsCollectionAsync(collectionId);
        // A null list of published applications is treated as empty.
        var collectionApps = await _proxies.RDS.GetCollectionRemoteApplicationsAsync(orgItemId, collection.Name) ?? [];
        var availableApps = await _proxies.RDS.GetAvailableRemoteApplicationsAsync(orgItemId, collection.Name, collection.Id);
        // Assigned holds the published applications, plus the full desktop entry when it is
        // enabled. All holds the available start menu apps, with File Explorer merged in, plus the
        // full desktop entry.
        var all = MapStartMenuApps(collectionApps, availableApps);
        var assigned = collectionApps.ToList(x => x.ToRemoteApplicationUi());
        var allUi = all.ToList(x => x.ToRemoteApplicationUi());

        var fullDesktopSettings = await _proxies.RDS.GetFullDesktopSettingsAsync(orgItemId, collectionId);
        if (fullDesktopSettings.Enabled)
        {
            assigned.Add(GetFullDesktopApplication(collection, fullDesktopSettings.UseMultimoninor));
        }

        // The full desktop entry is always added to All, with multi-monitor set to false; only the
        // entry in Assigned carries the real setting.
        allUi.Add(GetFullDesktopApplication(collection, false));

        return new RdsCollectionRemoteApplicationsResponse
        {
            Assigned = assigned.ToArray(),
            All = allUi.ToArray(),
        };
    }

    private RemoteApplicationUi GetFullDesktopApplication(RdsCollection collection, bool useMultimoninor)
    {
        return new RemoteApplicationUi
        {
            Alias = FullDesktopAlias,
            IsFullDesktop = true,
            DisplayName = LocalizationHelper.LocalizeFormat<RdsCollectionEditService>(this, "FullDesktopNameFormat", collection.Name),
            FullDesktopUseMultimoninor = useMultimoninor,
        };
    }

    private RemoteApplication[] MapStartMenuApps(IEnumerable<RemoteApplication> collectionApps, IEnumerable<StartMenuApp> availableApps)
    {
        // The list copy is shallow, so the Alias changes below also alter the StartMenuApp objects
        // that the proxy returned.
        var all = new List<StartMenuApp>(availableApps);

        // An available app whose DisplayName matches a published alias (ignoring case) takes that
        // DisplayName as its Alias. For example, Alias "CalcApp" with DisplayName "Calc App" and a
        // published alias "calc app" becomes Alias "Calc App".
        foreach (var app in all.Where(a => a.Alias != a.DisplayName && collectionApps.Any(c => string.Equals(c.Alias, a.DisplayName, StringComparison.OrdinalIgnoreCase))))
        {
            app.Alias = app.DisplayName;
        }

        // Set explorer manually
        if (!collectionApps.Where(a => a.FilePath.Equals(EXPLORER_FILE_PATH, StringComparison.CurrentCultureIgnoreCase)).Any())
        {
            var explorerApp = new StartMenuApp
            {
                DisplayName = LocalizationHelper.Localize<RdsCollectionEditService>(this, "File Explorer"),
                FilePath = EXPLORER_FILE_PATH,
                Alias = "FileExplorer"
            };

            if (all.Count > 0)
            {
                all.Insert(0, explorerApp);
            }
            else
            {
                all.Add(explorerApp);
            }
        }

        // Order the applications by DisplayName
        all = all.OrderBy(x => x.DisplayName).ToList();

        return all.ToArray(x => x.ToRemoteApplication());
    }

    public async Task<RemoteApplicationUi?> GetCollectionRemoteApplication(int orgItemId, int collectionId, string appAlias)
    {
        var collection = await _proxies.RDS.GetRdsCollectionAsync(collectionId);

        // This alias comparison is case-sensitive. The full desktop entry is returned with its
        // multi-monitor setting even when full desktop is disabled.
        if (appAlias == FullDesktopAlias)
        {
            var fullDesktopSettings = await _proxies.RDS.GetFullDesktopSettingsAsync(orgItemId, collectionId);
            return GetFullDesktopApplication(collection, fullDesktopSettings.UseMultimoninor);
        }

        var collectionApps = await _proxies.RDS.GetCollectionRemoteApplicationsAsync(orgItemId, collection.Name) ?? [];
        // Takes the first published application whose alias matches, ignoring case under the
        // current culture.
        var collectionApp = collectionApps
            .Where(x => x.Alias.Equals(appAlias, StringComparison.CurrentCultureIgnoreCase))
            .FirstOrDefault();
        
        return collectionApp.ToRemoteApplicationUi();
    }

    public async Task UpdateRdsCollectionRemoteApplicationSettings(int orgItemId, int collectionId, RemoteApplicationUi app)
    {
        if (app is null)
        {
            throw new ArgumentNullException(nameof(app));
        }

        // Saving the full desktop entry always enables it. Its user groups are ignored, and no
        // result is checked before returning.
        if (app.IsFullDesktop)
        {
            await _proxies.RDS.SetFullDesktopSettingsAsync(orgItemId, collectionId, new RdsFullDesktopSettings
            {
                Enabled = true,
                UseMultimoninor = app.FullDesktopUseMultimoninor,
            });

            return;
        }

        // For an ordinary application, only its user groups are sent, together with the
        // application mapped back from the UI model.
        var result = await _proxies.RDS.SetApplicationUserGroupsAsync(orgItemId, collectionId, app.ToRemoteApplication(), app.UserGroups);
        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }

    public async Task DoLogoffUser(int orgItemId, int collectionId, string sessionId, string host)
    {
        var servers = await _proxies.RDS.GetCollectionRdsServersAsync(collectionId);

        // The first server in the collection supplies ServerId and AzureServiceId; both are null
        // when the collection has no servers.
        var res = await _proxies.RDS.RdsCollectionLogOffRdsUserAsync(orgItemId, sessionId, host,
            servers.Any() ? servers.First().ServerId : null,
            servers.Any() ? servers.First().AzureServiceId : null);

        if (!res.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(res);
        }
    }

    public async Task<ChocoApplication[]> GetCollectionCustomApplications(int collectionId)
    {
        // Fetches every custom application in one page, sorted by Name, with the operation type
        // set to None.
        var retval = await _proxies.RDS.GetRdsCollectionChocoApplicationsAsync(collectionId, "Name", "%%",
            null, 0, int.MaxValue, ChocoOperationType.None);
        return retval.Items;
    }

    public async Task UpgradeCollectionCustomApplications(int collectionId, int[] appIds)
    {
        var availableApps = await GetCollectionCustomApplications(collectionId);

        // Requested ids that are not among the collection's applications are dropped.
        var appsToUpgrade = availableApps
            .Where(x => appIds.Contains(x.PackageId))
            .ToArray();

        // double check versions
        appsToUpgrade = appsToUpgrade
            .Where(x => !x.Version.Equals(x.InstalledVersion))
            .ToArray();

        var appIdsToUpgrade = appsToUpgrade.Select(x => x.PackageId).ToArray();

        // The upgrade call is made even when the filtered list of ids is empty.
        var result = await _proxies.RDS.UpgradeChocoPackagesOnRdsCollectionServersAsync(collectionId, appIdsToUpgrade);

        if (!result.IsSuccess)
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }
    }
}
