/*
 * Handles account operations for the web portal by calling the enterprise server through
 * proxyProvider: creating customers or peers after reseller-policy and quota checks, updating
 * users together with their grid page size, reading that page size back, and building a
 * pre-deletion summary of everything a user owns. The deletion summary starts all of its remote
 * count calls at once and then awaits them in sections, so one failing section is written to the
 * audit log and left empty while the other sections still fill in. Customer creation always runs
 * ValidateCustomerCreation first, so a denied or over-quota request throws before any user is
 * created.
 */
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.Providers.Base.HostedSolution;
using System.Linq;
using TalleRex.Core.WebPortal.Server.Services.Package;
using System.Security.Claims;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Controllers;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.Common;
using DevicesFilterPaged = TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesFilterPaged;
using UserInfo = TalleRex.EnterpriseServer.Base.Users.UserInfo;
using TalleRex.Providers.Base.OS;
using TalleRex.Core.WebPortal.Shared.Consts;


namespace TalleRex.Core.WebPortal.Server.Services.Account;

/// <summary>
/// Registered through IScopedService, so one instance serves a single scope; it keeps no state of
/// its own beyond the injected services, and every result is read fresh from the enterprise server
/// or the user settings store.
/// </summary>
public class UsersService(
    IProxyProvider proxyProvider,
    UserSettingsService userSettingsService,
    PackageQuotasService packageQuotasService,
    AuthorizedUserProvider authorizedUser,
    ILogger<UsersService> logger) : IScopedService
{
    /// <summary>
    /// Returns the new user's id. Validation throws InvalidOperationException for a reseller
    /// without customer-creation rights or for an exhausted quota; an error code from the server
    /// becomes an API exception.
    /// </summary>
    public async Task<int> AddCustomer(UserCreationModel user)
    {
        await ValidateCustomerCreation(user);

        // The same UserInfo object is sent on creation and reused for the follow-up update below,
        // so both calls carry identical field values.
        var userInfo = WebMapper.ToUserInfo(user);
        // IsPeer selects the peer creation call; both branches take the owner id, the
        // summary-letter flag and the plain password in the same order.
        var result = user.IsPeer
            ? await proxyProvider.Users.AddPeerAsync(userInfo.OwnerId, userInfo, user.SendAccountSummaryLetter,
                user.Password)
            : await proxyProvider.Users.AddUserAsync(userInfo.OwnerId, userInfo, user.SendAccountSummaryLetter,
                user.Password);

        // For some reason setting 2-factor doesn't work for customer creation. Have to do it after creation.
        if (result > 0 && userInfo.GetTwoFactorProviderTyped() != TwoFactorProvider.None)
        {
            // The created record's id only exists once creation returns, so it is copied onto the
            // object before the update call, which needs it to find the new user.
            userInfo.UserId = result;
            // The result of this follow-up update is not checked; the returned value still comes
            // from the creation call.
            await proxyProvider.Users.UpdateUserAsyncAsync(userInfo, false);
        }

        // Checked after the two-factor step, but that step runs only for a positive result, so a
        // failed creation never reaches the update.
        if (result.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }

        return result;
    }

    /// <summary>
    /// Thin pass-through returning the packages owned directly by the user;
    /// ValidateCustomerCreation uses only its first entry.
    /// </summary>
    public async Task<int[]> GetPackageIdsNoRecurse(int userId)
    {
        var packageIds = await proxyProvider.Packages.GetPackageIdsNoRecurseAsync(userId);
        return packageIds;
    }

    /// <summary>
    /// Reads the page size from the user's DISPLAY_PREFS settings, the same key UpdateUser writes,
    /// so a value saved there is returned here.
    /// </summary>
    public async Task<ItemsPerPage> GetItemPerPage(int userId)
    {
        // The settings are read as DisplayPolicyUi and only GridItemsPerPage is used.
        var settings = await userSettingsService.GetUserSettings<DisplayPolicyUi>(userId, UserSettings.DISPLAY_PREFS);
        var itemsPerPage = settings.GridItemsPerPage;
        // Stored values that match an ItemsPerPage member are used as they are. Anything else is
        // mapped to the nearest size: 30 becomes TwentyFive and 100 becomes Fifty, because
        // there is no larger size in this mapping. Values below 20, including zero and negatives,
        // become Ten.
        if (Enum.IsDefined(typeof(ItemsPerPage), itemsPerPage)) return (ItemsPerPage)itemsPerPage;

        // The arms are checked in order after the exact-match test above, so a stored value that
        // is itself an ItemsPerPage member never reaches them.
        return itemsPerPage switch
        {
            >= 20 and < 40 => ItemsPerPage.TwentyFive,
            >= 40 and < 80 => ItemsPerPage.Fifty,
            >= 80 => ItemsPerPage.Fifty,
            _ => ItemsPerPage.Ten
        };
    }

    /// <summary>
    /// usePeerMethod picks the peer update call. The display preference is written only after the
    /// user update succeeds, because an error result throws first.
    /// </summary>
    public async Task UpdateUser(UserEditModel model, bool usePeerMethod = false)
    {
        // The edit model is mapped to the enterprise UserInfo shape that both update calls accept.
        var userInfo = WebMapper.ToUserInfo(model);

        var result = usePeerMethod
            ? await proxyProvider.Users.UpdateUserPeerTaskAsync(null, userInfo, true)
            : await proxyProvider.Users.UpdateUserTaskAsync(null, userInfo, true);

        // An error result stops here, so the page-size setting below keeps its old value when the
        // user update fails.
        if (result.IsError())
        {
            throw ApiExceptionHelper.CreateApiException(result);
        }

        // A missing page-size choice is stored as Ten, the same fallback GetItemPerPage
        // uses, so the two stay consistent.
        await userSettingsService.UpdateUserSettings(model.UserId, UserSettings.DISPLAY_PREFS, new DisplayPolicyUi
        {
            GridItemsPerPage = (int)(model.ItemsPerPage ?? ItemsPerPage.Ten)
        }, null);
    }

    /// <summary>
    /// Builds the counts shown before a user is deleted. The default package id and the
    /// organizations are loaded first, because most later calls depend on them; the rest run
    /// concurrently, and each section only adds the entries whose count is above zero.
    /// </summary>
    public async Task<UserDeletingSummaryUi> GetUserDeletingSummary(int userId)
    {
        // totalSw times the whole method, while sw is restarted for each step so that each log
        // line shows the time spent in that step alone.
        var totalSw = System.Diagnostics.Stopwatch.StartNew();
        var sw = System.Diagnostics.Stopwatch.StartNew();
        var result = new UserDeletingSummaryUi { UserId = userId };

        // Step 1: get default package
        var defaultPackageId = await proxyProvider.Packages.GetDefaultPackageIdAsync(userId);
        logger.LogInformation("GetUserDeletingSummary [userId={UserId}] GetDefaultPackageId: {Elapsed}ms", userId, sw.ElapsedMilliseconds);

        // Step 2: get orgs
        sw.Restart();
        Organization[] organizations = await proxyProvider.Organizations.GetOrganizationsAsync(defaultPackageId, true);
        // The null-safe Length only affects the logged count; the organizations array itself is
        // used as returned in step 7.
        logger.LogInformation("GetUserDeletingSummary [userId={UserId}] GetOrganizations ({Count}): {Elapsed}ms", userId, organizations?.Length ?? 0, sw.ElapsedMilliseconds);

        // Step 3: Documentation
        sw.Restart();
        // All sixteen count calls are started here, before any is awaited, so they run in
        // parallel. A section's logged time is only the wait left after earlier sections, not the
        // full duration of its own calls.
        var assetsCountTask = proxyProvider.AssetManager.GetActiveAssetsCountByUserIdAsync(userId);
        var notesCountTask = proxyProvider.Notes.GetActiveNotesCountByUserIdAsync(userId);
        var passwordsCountTask = proxyProvider.Passwords.GetActivePasswordsCountByUserIdAsync(userId);
        var certificatesCountTask = proxyProvider.Certificates.GetActiveCertificatesCountByUserIdAsync(userId);
        var imagesCountTask = proxyProvider.Gallery.GetImagesCountByUserIdAsync(userId);
        var mailAccountsCountTask = proxyProvider.MailServers.GetMailAccountsCountAsync(defaultPackageId);
        var mailForwardingsCountTask = proxyProvider.MailServers.GetMailForwardingsCountAsync(defaultPackageId);
        var mailGroupsCountTask = proxyProvider.MailServers.GetMailGroupsCountAsync(defaultPackageId);
        var mailListsCountTask = proxyProvider.MailServers.GetMailListsCountAsync(defaultPackageId);
        var mailDomainsCountTask = proxyProvider.MailServers.GetMailDomainsCountAsync(defaultPackageId);
        var webSitesCountTask = proxyProvider.WebServers.GetWebSitesCountAsync(defaultPackageId);
        var ipAddressesCountTask = proxyProvider.Servers.GetIPAddressesCountByUserIdAsync(userId);
        var ftpAccountsCountTask = proxyProvider.FtpServers.GetFtpAccountsCountAsync(defaultPackageId);
        var filesCountTask = proxyProvider.Files.GetFilesCountRecursiveAsync(defaultPackageId);
        var databasesCountTask = proxyProvider.DatabaseServers.GetSqlDatabasesCountAsync(defaultPackageId);
        var sqlUsersCountTask = proxyProvider.DatabaseServers.GetSqlUsersCountByPackageIdAsync(defaultPackageId);

        try
        {
            // If any call in this group fails, WhenAll throws, and none of this section's entries
            // are added, even those whose calls succeeded.
            await Task.WhenAll(
            [
                assetsCountTask,
                notesCountTask,
                passwordsCountTask,
                certificatesCountTask,
                imagesCountTask
            ]);

            // Results are read only after WhenAll has finished, so Result returns right away and
            // does not block.
            AddDeletingSectionItemIfExists(assetsCountTask.Result,
                DeleteUserSectionItems.Assets,
                result.DocumentationCountsSummary);
            AddDeletingSectionItemIfExists(notesCountTask.Result,
                DeleteUserSectionItems.Notes,
                result.DocumentationCountsSummary);
            AddDeletingSectionItemIfExists(passwordsCountTask.Result,
                DeleteUserSectionItems.Passwords,
                result.DocumentationCountsSummary);
            AddDeletingSectionItemIfExists(certificatesCountTask.Result,
                DeleteUserSectionItems.Certificates,
                result.DocumentationCountsSummary);
            AddDeletingSectionItemIfExists(imagesCountTask.Result,
                DeleteUserSectionItems.Images,
                result.DocumentationCountsSummary);
        }
        catch (Exception exc)
        {
            // The failure is written to the audit log instead of being rethrown, so the caller
            // still gets a summary with this section left empty.
            await WriteUserDeletingSummaryLoadError(userId, "Documentation", exc);
        }

        logger.LogInformation("GetUserDeletingSummary [userId={UserId}] Documentation: {Elapsed}ms", userId, sw.ElapsedMilliseconds);

        // Step 4: Mail
        sw.Restart();

        try
        {
            // The mail counts are queried by the default package id, not by user id as in the
            // documentation section.
            await Task.WhenAll(
            [
                mailAccountsCountTask,
                mailForwardingsCountTask,
                mailGroupsCountTask,
                mailListsCountTask,
                mailDomainsCountTask
            ]);

            // Mail account counts are filed under MailboxesHostedOrg, which keeps them apart from
            // the Exchange mailbox items in the per-organization summaries.
            AddDeletingSectionItemIfExists(mailAccountsCountTask.Result,
                DeleteUserSectionItems.MailboxesHostedOrg,
                result.MailCountsSummary);
            AddDeletingSectionItemIfExists(mailForwardingsCountTask.Result,
                DeleteUserSectionItems.Forwardings,
                result.MailCountsSummary);
            AddDeletingSectionItemIfExists(mailGroupsCountTask.Result,
                DeleteUserSectionItems.Groups,
                result.MailCountsSummary);
            AddDeletingSectionItemIfExists(mailListsCountTask.Result,
                DeleteUserSectionItems.Lists,
                result.MailCountsSummary);
            AddDeletingSectionItemIfExists(mailDomainsCountTask.Result,
                DeleteUserSectionItems.Domains,
                result.MailCountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, "Mail", exc);
        }

        logger.LogInformation("GetUserDeletingSummary [userId={UserId}] Mail: {Elapsed}ms", userId, sw.ElapsedMilliseconds);

        // Step 5: Web
        sw.Restart();

        try
        {
            // Only the IP address count in this group is queried by user id; the other three use
            // the default package.
            await Task.WhenAll(
            [
                webSitesCountTask,
                ipAddressesCountTask,
                ftpAccountsCountTask,
                filesCountTask
            ]);

            AddDeletingSectionItemIfExists(webSitesCountTask.Result,
                DeleteUserSectionItems.WebSitesHostedOrg,
                result.WebCountsSummary);
            AddDeletingSectionItemIfExists(ipAddressesCountTask.Result,
                DeleteUserSectionItems.IpAddressHostedOrg,
                result.WebCountsSummary);
            AddDeletingSectionItemIfExists(ftpAccountsCountTask.Result,
                DeleteUserSectionItems.FtpAccountsHostedOrg,
                result.WebCountsSummary);
            AddDeletingSectionItemIfExists(filesCountTask.Result,
                DeleteUserSectionItems.FilesHostedOrg,
                result.WebCountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, "Web", exc);
        }

        logger.LogInformation("GetUserDeletingSummary [userId={UserId}] Web: {Elapsed}ms", userId, sw.ElapsedMilliseconds);

        // Step 6: Database
        sw.Restart();

        try
        {
            // The database count and the SQL user count are both read for the default package.
            await Task.WhenAll(
            [
                databasesCountTask,
                sqlUsersCountTask
            ]);

            AddDeletingSectionItemIfExists(databasesCountTask.Result,
                DeleteUserSectionItems.Databases,
                result.DatabasesCountsSummary);
            AddDeletingSectionItemIfExists(sqlUsersCountTask.Result,
                DeleteUserSectionItems.SqlUsers,
                result.DatabasesCountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, "Database", exc);
        }

        logger.LogInformation("GetUserDeletingSummary [userId={UserId}] Database: {Elapsed}ms", userId, sw.ElapsedMilliseconds);

        // Step 7: Organizations
        sw.Restart();
        // Step 7 is the only step that depends on earlier results, since it needs the
        // organizations array from step 2.
        try
        {
            // Select is lazy, so the per-organization summaries start only when WhenAll enumerates
            // them, and then all of them run at the same time.
            var userOrgsTasks = organizations.Select(x => GetOrganizationSummaryAsync(x, defaultPackageId, userId));
            // WhenAll returns the summaries in the same order as the organizations array. Each
            // summary catches its own item failures, so this catch mainly handles errors raised
            // outside those per-item blocks.
            var userOrgsResult = await Task.WhenAll(userOrgsTasks);

            result.OrganizationsCountsSummary.AddRange(userOrgsResult);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, "Organizations", exc);
        }

        logger.LogInformation("GetUserDeletingSummary [userId={UserId}] Organizations: {Elapsed}ms", userId, sw.ElapsedMilliseconds);
        logger.LogInformation("GetUserDeletingSummary [userId={UserId}] Total: {Elapsed}ms", userId, totalSw.ElapsedMilliseconds);

        return result;
    }

    /// <summary>
    /// Builds one organization's counts. All eleven calls start before the first await, then each
    /// is awaited in its own try block, so a failing item is audited and left out while the other
    /// items are still added.
    /// </summary>
    private async Task<UserDeletingOrganizationSummaryUi> GetOrganizationSummaryAsync(Organization organization, int defaultPackageId, int userId)
    {
        var totalSw = System.Diagnostics.Stopwatch.StartNew();
        var sw = System.Diagnostics.Stopwatch.StartNew();
        // Id and name come from the Organization object, so this entry can be shown even if every
        // count call fails.
        var result = new UserDeletingOrganizationSummaryUi
        {
            Id = organization.Id,
            OrganizationName = organization.Name,
        };

        var usersCountTask = proxyProvider.Organizations.GetOrganizationActiveUsersCountAsync(organization.Id);
        var deletedUsersCountTask = proxyProvider.Organizations.GetOrganizationDeletedUsersCountAsync(organization.Id);
        // Requests every group in one page, with start row 0 and a maximum of int.MaxValue rows,
        // but only RecordsCount from the paged result is used.
        var groupsTask = proxyProvider.Organizations.GetOrganizationSecurityGroupsPagedAsync(organization.Id, string.Empty, string.Empty, string.Empty, 0, int.MaxValue, 0);
        var locationsTask = proxyProvider.Organizations.GetOrganizationLocationsAsync(organization.Id);
        var domainsTask = proxyProvider.Organizations.GetOrganizationDomainsAsync(organization.Id);
        // The account type filter is passed as it is; only the length of the returned array is
        // counted.
        var eoMailboxesTask = proxyProvider.ExchangeOnline.GetExchangeOnlineAccountsAsync(organization.Id, "21,15,13,14");
        var esMailboxesCountTask = proxyProvider.ExchangeServer.GetAccountsCountAsync(organization.Id);
        var rdsCollectionsCountTask = proxyProvider.RDS.GetOrganizationRdsCollectionsCountAsync(organization.Id);
        // The device filter sets only the organization id; devicesTask's Count is the number of
        // matching devices.
        var devicesFilter = new DevicesFilterPaged { OrgItemId = organization.Id };
        var devicesTask = proxyProvider.WindowsAgent.GetDevicesPagedByFilterAsync(devicesFilter);
        // Like the groups call, this asks for all folders in one page and uses only RecordsCount.
        var cloudFoldersTask = proxyProvider.CynedexCloudFolders.GetEnterpriseFoldersPagedAsync(organization.Id, false, false, 0, "", "", 0, int.MaxValue);
        var sharePointSitesTask = proxyProvider.SharePointServers.GetSharePointSitesAsync(defaultPackageId, true);

        try
        {
            // Awaiting a task that has already finished returns at once, so the time logged for
            // each item is only the wait that is left after the items before it.
            var usersCount = await usersCountTask;
            AddDeletingSectionItemIfExists(usersCount,
                DeleteUserSectionItems.Users,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            // The G format writes the enum member's name, so the audit entry names the item that
            // failed.
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.Users:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] ActiveUsers: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var deletedUsersCount = await deletedUsersCountTask;
            AddDeletingSectionItemIfExists(deletedUsersCount,
                DeleteUserSectionItems.DeletedUsers,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.DeletedUsers:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] DeletedUsers: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var groupsResult = await groupsTask;
            // A zero RecordsCount adds no entry, the same as for every other item.
            AddDeletingSectionItemIfExists(groupsResult.RecordsCount,
                DeleteUserSectionItems.SecurityGroups,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.SecurityGroups:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] Groups: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var locations = await locationsTask;
            // Locations, domains, Exchange Online mailboxes and SharePoint sites are counted by
            // array length, while the other items use counts returned by the server.
            AddDeletingSectionItemIfExists(locations.Length,
                DeleteUserSectionItems.Locations,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.Locations:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] Locations: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var domains = await domainsTask;
            AddDeletingSectionItemIfExists(domains.Length,
                DeleteUserSectionItems.OrganizationDomains,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.OrganizationDomains:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] Domains: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var esMailboxesCount = await esMailboxesCountTask;
            AddDeletingSectionItemIfExists(esMailboxesCount,
                DeleteUserSectionItems.MailboxesExchange,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.MailboxesExchange:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] MailboxesExchange: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var eoMailboxes = await eoMailboxesTask;
            AddDeletingSectionItemIfExists(eoMailboxes.Length,
                DeleteUserSectionItems.MailboxesExchangeOnline,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.MailboxesExchangeOnline:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] MailboxesExchangeOnline: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var rdsCollectionsCount = await rdsCollectionsCountTask;
            AddDeletingSectionItemIfExists(rdsCollectionsCount,
                DeleteUserSectionItems.RDSCollections,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.RDSCollections:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] RDSCollections: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var devicesCount = await devicesTask;
            AddDeletingSectionItemIfExists(devicesCount.Count,
                DeleteUserSectionItems.Devices,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.Devices:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] Devices: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var cloudFoldersCount = await cloudFoldersTask;
            AddDeletingSectionItemIfExists(cloudFoldersCount.RecordsCount,
                DeleteUserSectionItems.CynedexCloudFolders,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.CynedexCloudFolders:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] CloudFolders: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);

        sw.Restart();
        try
        {
            var sharePointSitesCount = await sharePointSitesTask;
            AddDeletingSectionItemIfExists(sharePointSitesCount.Length,
                DeleteUserSectionItems.SharePointSites,
                result.CountsSummary);
        }
        catch (Exception exc)
        {
            await WriteUserDeletingSummaryLoadError(userId, $"{DeleteUserSectionItems.SharePointSites:G}", exc);
        }
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] SharePointSites: {Elapsed}ms", organization.Id, sw.ElapsedMilliseconds);
        logger.LogInformation("GetOrganizationSummary [orgId={OrgId}] Total: {Elapsed}ms", organization.Id, totalSw.ElapsedMilliseconds);

        return result;
    }

    /// <summary>
    /// Writes an Error entry with Critical source under "GetUserDeletingSummary", naming the user
    /// id and section; only the exception message is written, not the stack trace.
    /// </summary>
    private async Task WriteUserDeletingSummaryLoadError(int userId, string section, Exception exception)
    {
        await proxyProvider.Auth.WriteAuditLogAsync(
            AuditLogSeverity.Error,
            AuditLogSource.Critical,
            "GetUserDeletingSummary",
            $"User: {userId}. Section: {section}.",
            exception.Message
        );
    }

    /// <summary>
    /// A count of zero or below adds nothing, so the summary lists only items that exist.
    /// Dictionary.Add throws on a duplicate key, and each call in this class uses a different item
    /// for a given dictionary.
    /// </summary>
    private static void AddDeletingSectionItemIfExists(int count,
        DeleteUserSectionItems deleteUserSectionItem,
        Dictionary<DeleteUserSectionItems, int> section)
    {
        if (count > 0)
        {
            section.Add(deleteUserSectionItem, count);
        }
    }

    /// <summary>
    /// Two checks run in order: the reseller policy is checked only for a caller whose role is
    /// Reseller, and then the customer quota is checked for the owner's first package. Each denial
    /// writes a warning to the audit log before it throws.
    /// </summary>
    private async Task ValidateCustomerCreation(UserCreationModel user)
    {
        // The effective user is the account whose role decides whether the reseller policy check
        // applies.
        var currentUser = await authorizedUser.GetEffectiveUser();

        if (currentUser.Role == UserRole.Reseller)
        {
            var allowCustomerCreation =
                await proxyProvider.ResellerPolicy.GetIsAllowCustomerCreationAsync();

            // For example, a reseller with customer creation turned off is stopped here, before
            // any package or quota lookup.
            if (!allowCustomerCreation)
            {
                await proxyProvider.AuditLog.WriteWarningAsync(
                    "USERS",
                    "VALIDATE_CUSTOMER_CREATION",
                    $"User: {user.Username ?? "Unknown"}",
                    $"Customer creation denied: User '{currentUser.Username}' (ID: {currentUser.UserId}) attempted to create customer '{user.Username}' but reseller policy prohibits customer creation",
                    $"CurrentUser: {currentUser.Username}, TargetUser: {user.Username}, Policy: CustomerCreationDisabled"
                );

                throw new InvalidOperationException("Customer creation is not allowed for resellers.");
            }
        }

        // The quota belongs to the owner of the new customer, not to the caller, although the
        // audit messages name the caller.
        var ownerUserId = user.OwnerId;
        var packageIds = await GetPackageIdsNoRecurse(ownerUserId);

        // An owner with no packages skips the quota check and writes no audit entry, so creation
        // is allowed to go ahead.
        if (packageIds.Length > 0)
        {
            var hasCustomerQuotaExceeded =
                await CheckCustomerQuota(packageIds[0]);

            // A true result means the limit is reached, as CheckCustomerQuota returns true when no
            // more customers may be created.
            if (hasCustomerQuotaExceeded)
            {
                await proxyProvider.AuditLog.WriteWarningAsync(
                    "USERS",
                    "VALIDATE_CUSTOMER_CREATION",
                    $"User: {user.Username ?? "Unknown"}",
                    $"Customer creation quota exceeded: User '{currentUser.Username}' (ID: {currentUser.UserId}) attempted to create customer '{user.Username}' but quota limit reached for package {packageIds[0]}",
                    $"CurrentUser: {currentUser.Username}, TargetUser: {user.Username}, PackageId: {packageIds[0]}, Reason: QuotaExceeded"
                );

                throw new InvalidOperationException("Customer creation limit reached. Please contact your system administrator.");
            }

            // The info entry is written only when the quota check passes, so every call that
            // reaches this point leaves an audit record.
            await proxyProvider.AuditLog.WriteInfoAsync(
                "USERS",
                "VALIDATE_CUSTOMER_CREATION",
                $"User: {user.Username ?? "Unknown"}",
                $"CurrentUser: {currentUser.Username}, TargetUser: {user.Username}, PackageId: {packageIds[0]}, Status: QuotaValidated"
            );
        }
    }

    /// <summary>
    /// Returns true when the quota blocks another customer. For example, allocated 5 and used 5
    /// gives true, while allocated 5 and used 4 gives false.
    /// </summary>
    private async Task<bool> CheckCustomerQuota(int packageId)
    {
        var quota = await packageQuotasService.GetQuota(packageId, "AccountManagement.Customers");

        // The quota is read under the name "AccountManagement.Customers" for the given package.
        if (quota?.QuotaTypeId == 1 && quota.QuotaAllocatedValue == 1)
        {
            return false;
        }
        // An allocated value of -1 never counts as exceeded, however many customers are in use.
        if (quota.QuotaAllocatedValue == -1)
        {
            return false;
        }
        // An allocated value of zero blocks creation even when no customer is in use yet.
        if (quota.QuotaAllocatedValue == 0)
        {
            return true;
        }

        // Using >= means the quota is full once usage equals the allocation, so one more customer
        // would go over it.
        return quota.QuotaUsedValue >= quota.QuotaAllocatedValue;
    }
}
