/*
 * Serves the organization's active-users grid: POST endpoints read users, licenses, mailboxes and
 * OneDrive usage through the server proxies and return row data or icon markup. Every listing
 * endpoint parses the status filter with GetUserStatusParam, demands the user-roles permission
 * when that filter needs it, queries the proxy and then blanks the role fields when the caller
 * lacks the permission. Icon endpoints come as HTML strings, IconModelUi models and batches.
 * Batches fetch their data once per call, and organization-wide settings, connector licenses and
 * OneDrive usage are kept briefly in CacheService. The rest pass pending-request, risk and
 * archiving calls to the proxies.
 */
using System.Collections.Concurrent;
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Demo;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.DeleteUser;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Base.Access;
using Microsoft.IdentityModel.Tokens;
using TalleRex.Base.Common;
using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using ExchangeAccountType = TalleRex.Providers.Base.HostedSolution.ExchangeAccountType;
using UserAccountType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers
{
    /// <summary>
    /// Every action requires an authenticated caller and is reached by controller and action name,
    /// for example api/Organizations/Organization/ActiveUsers/ActiveUsersIndex/GetUsers. The
    /// actions here are POST endpoints.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/Organizations/Organization/ActiveUsers/[controller]/[action]")]
    public class ActiveUsersIndexController : ControllerBaseExt, IActiveUsersIndexController
    {
        /// <summary>
        /// Relative path of the blank placeholder image. GetBlankIcon prefixes it through
        /// GetImageFullUrl, giving img/tallerex/Exchange/blank16.gif.
        /// </summary>
        private const string EmptyImage = "Exchange/blank16.gif";
        /// <summary>
        /// Status code that GetUserStatusParam assigns to filters written as
        /// userLicense:&lt;name&gt;. The license name travels separately as the status parameter.
        /// </summary>
        private const int UserWithAssignedLicenseStatus = 11;
        /// <summary>
        /// Status code that GetUserStatusParam assigns to filters written as SL-&lt;id&gt;. The
        /// on-premise icon checks also compare the account type with this same value.
        /// </summary>
        private const int UserWithServiceLevelStatus = 13;
        /// <summary>
        /// Font Awesome fixed-width element with no glyph, used for empty icon cells so they keep
        /// the width of a filled cell.
        /// </summary>
        private const string EmptyIcon = "<i class='fa fa-fw mr-1'></i>";

        /// <summary>
        /// Localized strings for this controller, such as the mailbox-kind titles and the
        /// on-premise mailbox title.
        /// </summary>
        private readonly IStringLocalizer<ActiveUsersIndexController> _localize;
        /// <summary>
        /// Shared organization strings used to build the Office 365 license tooltip.
        /// </summary>
        private readonly IStringLocalizer<OrganizationSharedController> _localizeShared;

        /// <summary>
        /// Renders a Razor component to an HTML string for GetPasswordResetIcon.
        /// </summary>
        private readonly ComponentRenderService _componentRenderService;
        /// <summary>
        /// Caches organization-wide lookups under keys built from a name and the organization id,
        /// e.g. OrganizationO365Settings_42, with sliding expirations of 30 seconds or 5 minutes.
        /// </summary>
        private readonly CacheService _cacheService;
        private readonly ActiveUserEditService _activeUserEditService;
        /// <summary>
        /// Answers the peer-permission checks that gate user-role data and connector licenses.
        /// </summary>
        private readonly PeerRoleService _peerRolesService;

        /// <summary>
        /// The proxy provider and authorized-user provider go to the base class, which exposes them
        /// as Proxies and AuthorizedUser.
        /// </summary>
        public ActiveUsersIndexController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
            IStringLocalizer<ActiveUsersIndexController> localize, IStringLocalizer<OrganizationSharedController> localizeShared,
            ComponentRenderService componentRenderService, CacheService cacheService, ActiveUserEditService activeUserEditService,
            PeerRoleService peerRolesService) : base(proxies, authorizedUser)
        {
            _localize = localize;
            _localizeShared = localizeShared;
            _componentRenderService = componentRenderService;
            _cacheService = cacheService;
            _activeUserEditService = activeUserEditService;
            _peerRolesService = peerRolesService;
        }

        /// <summary>
        /// Returns every matching user, unpaged and sorted by display name, with admin-only fields
        /// trimmed, a deletability flag and any scheduled enable or disable attached. Department
        /// and job title are passed to the proxy as extra filters. The literal string "null" for
        /// selectedAccountIds means no account filter; otherwise the ids are split on commas with
        /// empty entries kept.
        /// </summary>
        [HttpPost]
        public async Task<UsersWithAdditionalFiltersUi> GetAllUsersWithAdditionalFilters(int orgItemId, int packageId, int selectedUserId,
            int locationId, string userStatus, string selectedAccountIds, string department, string jobTitle)
        {
            // Turns the status filter into the numeric status and its side parameter. For example,
            // userLicense:abc gives 11 and abc.
            var userStatusParam = GetUserStatusParam(userStatus, out var userStatusInt);
            // Runs before the query, so a role-based filter requested without the permission ends
            // in ForbiddenAccessException and returns no data.
            await DemandUserRolesFilterPermissionAsync(userStatusInt);
            // Start 0 and length int.MaxValue fetch the whole result as one page.
            var usersPaged = await Proxies.Organizations.GetOrganizationUsersPagedSimpleAsync(orgItemId, null, null, null, 0, int.MaxValue, locationId == -1 ? -1 : locationId, userStatusInt,
                selectedAccountIds == "null" ? null : selectedAccountIds.Split(',', StringSplitOptions.None), userStatusParam, jobTitle, department);
            var users = usersPaged.PageUsers.ToArray(WebMapper.ToOrganizationUserUi);

            // Role fields are blanked right after mapping, so everything below works on already
            // redacted rows.
            await RedactUserRolesIfNoPermissionAsync(users);

            // The effective user decides admin status. Only administrators keep the ticket number
            // and disabled reason below.
            var u = await AuthorizedUser.GetEffectiveUser();
            var isAdmin = u.Role == UserRole.Administrator;

            // Read without the cache here. The settings may be null, and each check of them below
            // tests for null first.
            var o365SettingsProvider = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
            var settings = o365SettingsProvider;

            // Builds a lookup from account id to a schedule for it. A later schedule for the same
            // account overwrites an earlier one.
            var schedules = await Proxies.Organizations.GetAllOrgUserDeferredOnOffSchedulesAsync(orgItemId);
            var schedulesByAccountId = new Dictionary<int, (DateTime ActionTime, bool Activate)>();
            foreach (var schedule in schedules ?? Array.Empty<ScheduleInfo>())
            {
                var parameters = schedule.Parameters;
                // Schedules carry their target as ACCOUNT_ID and ACTIVATE parameters. A schedule
                // without a parseable ACCOUNT_ID is skipped.
                var accountIdParam = parameters?.FirstOrDefault(p => p.ParameterId == "ACCOUNT_ID");
                var activateParam = parameters?.FirstOrDefault(p => p.ParameterId == "ACTIVATE");
                if (accountIdParam != null && int.TryParse(accountIdParam.ParameterValue, out var accountId))
                {
                    // A missing or unparseable ACTIVATE value counts as false, so such a schedule
                    // shows as a pending disable.
                    var activate = bool.TryParse(activateParam?.ParameterValue, out var parsedActivate) && parsedActivate;
                    schedulesByAccountId[accountId] = (schedule.StartTime.DateTime, activate);
                }
            }

            return new UsersWithAdditionalFiltersUi
            {
                IsAdmin = isAdmin, //if true - show plain errors for admin
                Users = users.OrderBy(u => u.DisplayName).Select(user =>
                {
                    // Non-admins get these two fields cleared to null.
                    user.DisabledTicketNumber = isAdmin ? user.DisabledTicketNumber : null;
                    user.DisabledReason = isAdmin ? user.DisabledReason : null;
                    // A user is deletable when any of these holds: it is not an Office 365
                    // account, the settings exist and app permissions are not read-only, the
                    // settings allow user management, or the account is flagged O365WrongAccount.
                    // With null settings, a linked account is deletable only through that last
                    // flag.
                    user.CanBeDeleted = !user.IsO365Account || (settings != null && !settings.AppPermissionsReadOnly) ||
                                        (settings != null && settings.AppPermissionsAllowUserManagement) ||
                                        user.O365WrongAccount;
                    // Users without a schedule keep their scheduled state fields unchanged.
                    if (schedulesByAccountId.TryGetValue(user.AccountId, out var scheduled))
                    {
                        user.ScheduledStateDate = scheduled.ActionTime;
                        user.ScheduledState = scheduled.Activate ? ScheduledUserState.Enabled : ScheduledUserState.Disabled;
                    }

                    return user;
                }).ToArray()
            };
        }

        /// <summary>
        /// Same status, location and account filtering as GetAllUsersWithAdditionalFilters, but
        /// without department and job title, sorting, schedules or admin trimming. Only role
        /// redaction is applied before the rows are returned in an OrganizationUsersDto.
        /// </summary>
        [HttpPost]
        public async Task<OrganizationUsersDto> GetAllUsersDtoWithAdditionalFilters(int orgItemId, int packageId, int selectedUserId,
            int locationId, string userStatus, string selectedAccountIds)
        {
            var userStatusParam = GetUserStatusParam(userStatus, out var userStatusInt);
            await DemandUserRolesFilterPermissionAsync(userStatusInt);
            // Job title and department are passed as null, so those filters are off.
            var usersPaged = await Proxies.Organizations.GetOrganizationUsersPagedSimpleAsync(orgItemId, null, null, null, 0, int.MaxValue, locationId == -1 ? -1 : locationId, userStatusInt,
                selectedAccountIds == "null" ? null : selectedAccountIds.Split(',', StringSplitOptions.None), userStatusParam, null, null);
            var users = usersPaged.PageUsers.ToArray(WebMapper.ToOrganizationUserUi);

            await RedactUserRolesIfNoPermissionAsync(users);

            return new OrganizationUsersDto
            {
                Data = users
            };
        }

        /// <summary>
        /// Server-side paging endpoint for a grid that posts search, order, start, length and draw
        /// in the form. The response echoes Draw and reports the proxy's record count.
        /// </summary>
        [HttpPost]
        public async Task<OrganizationUsersDto> GetUsers([FromForm] RequestData requestData, int orgItemId, int packageId,
            int selectedUserId, int locationId, string userStatus, string selectedAccountIds)
        {
            // A global search wins over column searches. With one, the filter column is an empty
            // string. Otherwise the first searchable column with a search value supplies the
            // column name, or null if no column has one.
            var filterColumn = !string.IsNullOrEmpty(requestData.Search.Value) ? string.Empty : requestData.Columns.FirstOrDefault(c => c.Searchable && !string.IsNullOrEmpty(c.Search.Value))?.Data;
            // The value follows the same choice: the global search text, else that column's search
            // text.
            var filterValue = string.IsNullOrEmpty(requestData.Search.Value) ? requestData.Columns.FirstOrDefault(c => c.Searchable && !string.IsNullOrEmpty(c.Search.Value))?.Search.Value : requestData.Search.Value;
            // Only the first ordering entry is used. Its column index picks the column data name,
            // giving a sort string such as DisplayName desc, or an empty string when no order is
            // posted.
            var orderColumnIndex = requestData.Order.FirstOrDefault()?.Column;
            var orderDir = requestData.Order.FirstOrDefault()?.Dir;
            var sortColumn = string.Empty;
            if (orderColumnIndex.HasValue)
            {
                sortColumn = requestData.Columns[orderColumnIndex.Value].Data + " " + orderDir;
            }
            var userStatusParam = GetUserStatusParam(userStatus, out var userStatusInt);
            await DemandUserRolesFilterPermissionAsync(userStatusInt);
            // The filter value is wrapped in percent signs on both sides, so abc becomes %abc% and
            // no search at all becomes %%. A zero or negative length fetches all rows from Start.
            var usersPaged = await Proxies.Organizations.GetOrganizationUsersPagedSimpleAsync(orgItemId, filterColumn, $"%{filterValue}%", sortColumn, requestData.Start,
                requestData.Length > 0 ? requestData.Length : int.MaxValue, locationId == -1 ? -1 : locationId, userStatusInt,
                selectedAccountIds == "null" ? null : selectedAccountIds.Split(',', StringSplitOptions.None), userStatusParam, null, null);

            var users = usersPaged.PageUsers.ToArray(WebMapper.ToOrganizationUserUi);

            await RedactUserRolesIfNoPermissionAsync(users);

            // Filtered and total counts both take RecordsCount.
            return new OrganizationUsersDto
            {
                Data = users,
                Draw = requestData.Draw,
                RecordsFiltered = usersPaged.RecordsCount,
                RecordsTotal = usersPaged.RecordsCount,
            };
        }

        /// <summary>
        /// Returns all users matching a status and location, using the full paged proxy call
        /// instead of the simple one.
        /// </summary>
        [HttpPost]
        public async Task<OrganizationUserUi[]> GetUsersAll(int orgItemId, string userStatus, int locationForFilter)
        {
            try
            {
                var userStatusParam = GetUserStatusParam(userStatus, out var userStatusInt);
                await DemandUserRolesFilterPermissionAsync(userStatusInt);
                // Empty strings go in for filter column, filter value and sort, and null for the
                // account filter.
                var usersPaged = await Proxies.Organizations.GetOrganizationUsersPagedAsync(orgItemId, string.Empty, string.Empty, string.Empty, 0, int.MaxValue, locationForFilter, userStatusInt, null, userStatusParam);
                var users = usersPaged.PageUsers.ToArray(WebMapper.ToOrganizationUserUi);

                await RedactUserRolesIfNoPermissionAsync(users);

                return users;
            }
            catch
            {
                // Any exception ends here as an empty array, including the
                // ForbiddenAccessException from the permission demand, so a caller sees failure
                // and an empty result alike.
                return await Task.FromResult(Array.Empty<OrganizationUserUi>());
            }
        }

        /// <summary>
        /// Clears the user-roles fields on every user row when the caller lacks
        /// the ViewUserRolesInActiveUsers permission.
        /// </summary>
        private async Task RedactUserRolesIfNoPermissionAsync(OrganizationUserUi[] users)
        {
            // The permission is checked once per call, and the whole array is left untouched when
            // it is granted.
            var canView = await _peerRolesService.HasPerm(PeerPerm.Org_ViewUserRolesInActiveUsers);
            if (canView) return;

            foreach (var u in users)
            {
                u.UserRoleNames = null;
                u.UserRoleDetails = null;
                u.UserRolesIssueCount = null;
                // The warning count is set to zero rather than null, unlike the other role fields.
                u.UserRolesWarningCount = 0;
                u.UserRolesCheckedDate = null;
                u.UserRolesIssues = null;
                u.UserRolesWarnings = null;
                u.UserRolesStatus = null;
            }
        }

        /// <summary>
        /// Throws ForbiddenAccessException when the caller requests a user-roles list
        /// filter without the ViewUserRolesInActiveUsers permission.
        /// </summary>
        private async Task DemandUserRolesFilterPermissionAsync(int userStatusInt)
        {
            // Only status values that UserRolesListFilter marks as needing the permission are
            // checked. Any other filter returns at once.
            if (!UserRolesListFilter.NeedsUserRolesPermission(userStatusInt)) return;

            var canView = await _peerRolesService.HasPerm(PeerPerm.Org_ViewUserRolesInActiveUsers);
            if (!canView) throw new ForbiddenAccessException(PeerPerm.Org_ViewUserRolesInActiveUsers);
        }

        /// <summary>
        /// Parses userStatus into a numeric status (out) and a side parameter (returned), trying
        /// the forms in order. A UserRolesListFilter value returns its number and parameter
        /// unchanged. A plain integer such as 5 gives an empty parameter. userLicense:abc gives 11
        /// and abc, and SL-7 gives 13 and 7. Text matching none of these leaves status 0, set by
        /// the failed int.TryParse, and an empty parameter.
        /// </summary>
        private static string GetUserStatusParam(string userStatus, out int userStatusInt)
        {
            var userStatusParam = string.Empty;

            if (UserRolesListFilter.TryParse(userStatus, out userStatusInt, out var specialParam))
            {
                return specialParam;
            }

            if (!int.TryParse(userStatus, out userStatusInt))
            {
                if (userStatus.StartsWith("userLicense:"))
                {
                    userStatusInt = UserWithAssignedLicenseStatus;
                    // The text after the last colon is taken, so userLicense:a:b yields b.
                    userStatusParam = userStatus.Split(':', StringSplitOptions.None).Last();
                }
                if (userStatus.StartsWith("SL-"))
                {
                    userStatusInt = UserWithServiceLevelStatus;
                    // Likewise, the text after the last hyphen is taken, so SL-1-2 yields 2.
                    userStatusParam = userStatus.Split('-', StringSplitOptions.None).Last();
                }
            }

            return userStatusParam;
        }

        /// <summary>
        /// Forwards to ActiveUserEditService for one service level of the package.
        /// </summary>
        [HttpPost]
        public async Task<ServiceLevelUi> GetServiceLevel(int levelId, int packageId)
        {
            var serviceLevel = await _activeUserEditService.GetServiceLevel(levelId, packageId);
            return serviceLevel;

        }
        /// <summary>
        /// Forwards to ActiveUserEditService for all service levels of the package.
        /// </summary>
        [HttpPost]
        public async Task<ServiceLevelUi[]> GetServiceLevels(int packageId)
        {
            var serviceLevels = await _activeUserEditService.GetServiceLevels(packageId);
            return serviceLevels;

        }

        /// <summary>
        /// Maps each posted user to the mailbox-kind icon that
        /// ExchangeOnlineAccountTypeIcon.Resolve picks from the O365 flag and account type. No
        /// server data is read, so the result is wrapped in a finished task.
        /// </summary>
        [HttpPost]
        public Task<ActiveUsersIconResultUi[]> GetExchangeOnlineIconsBatch(OrganizationUserUi[] users) =>
            Task.FromResult(users.Select(user => new ActiveUsersIconResultUi
            {
                AccountId = user.AccountId,
                Icon = BuildExchangeOnlineIcon(ExchangeOnlineAccountTypeIcon.Resolve(user.IsO365Account, user.AccountType))
            }).ToArray());

        /// <summary>
        /// Chooses markup and a localized title for each mailbox kind. Any other kind gets the
        /// empty fixed-width icon with no title.
        /// </summary>
        private IconModelUi BuildExchangeOnlineIcon(ExchangeOnlineIconKind kind) => kind switch
        {
            ExchangeOnlineIconKind.SharedMailbox => new IconModelUi
            {
                MarkupString = "<i class='brilalin-employees'></i>",
                Title = _localize["SharedMailbox"]
            },
            ExchangeOnlineIconKind.RoomMailbox => new IconModelUi
            {
                MarkupString = "<i class='brilalin-door'></i>",
                Title = _localize["RoomMailbox"]
            },
            ExchangeOnlineIconKind.EquipmentMailbox => new IconModelUi
            {
                MarkupString = "<i class='brilalin-home-box'></i>",
                Title = _localize["EquipmentMailbox"]
            },
            ExchangeOnlineIconKind.UserMailbox => new IconModelUi
            {
                MarkupString = "<i class='brilalin-outlook'></i>",
                Title = _localize["UserMailbox"]
            },
            _ => new IconModelUi { MarkupString = EmptyIcon }
        };

        /// <summary>
        /// Returns an HTML link to the user's Office 365 page wrapping a license icon. Non-O365 or
        /// pending accounts get the blank image. An organization without a configured O365 username
        /// returns an unlinked red error icon at once. The external flag picks which license subset
        /// the icon stands for.
        /// </summary>
        [HttpPost]
        public async Task<string> GetOffice356Icon(int packageId, int orgItemId, bool isO365Account, int accountStatus, string userPrincipalName, int accountId, bool external, bool isO365PasswordSynced, bool o365WrongAccount)
        {
            var result = GetBlankIcon();

            if (isO365Account && accountStatus != (int)ExchangeAccountStatus.Pending)
            {
                // Settings stay cached per organization while they are read at least every 30
                // seconds, so a grid page asking about many users reaches the proxy rarely.
                var settings = await _cacheService.GetOrCreateAsync($"{nameof(OrganizationO365Settings)}_{orgItemId}",
                    async () => await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId), new()
                    {
                        SlidingExpiration = TimeSpan.FromSeconds(30)
                    });
                var oo365Username = settings?.Username;

                // A null username means the O365 connection is not configured for this
                // organization.
                if (oo365Username != null)
                {
                    // Licenses are loaded once here and handed to both helpers, so neither fetches
                    // them again.
                    var licenses = await Proxies.MicrosoftOnline.GetUserO365LicensesAsync(orgItemId, accountId, false, false);
                    if (!external)
                    {
                        // The internal icon is shown for a user with no licenses or with at least
                        // one internal license. A user holding only external licenses keeps the
                        // blank image. The tooltip lists only internal licenses, while the icon
                        // colour is chosen from the full list.
                        if (!licenses.Any() || licenses.Any(l => !l.IsExternal))
                        {
                            var toolTip = await GetO365ImageTooltipAsync(accountId, isO365PasswordSynced, o365WrongAccount, orgItemId, licenses.Where(l => !l.IsExternal).ToArray());
                            var icon = await GetO365Icon(accountId, true, isO365PasswordSynced, o365WrongAccount, orgItemId, toolTip, licenses);
                            result = icon;
                        }
                    }
                    else if (licenses.Any(l => l.IsExternal))
                    {
                        // The external icon needs at least one external license, and its tooltip
                        // lists only those.
                        var toolTip = await GetO365ImageTooltipAsync(accountId, isO365PasswordSynced, o365WrongAccount, orgItemId, licenses.Where(l => l.IsExternal).ToArray());
                        var icon = await GetO365Icon(accountId, true, isO365PasswordSynced, o365WrongAccount, orgItemId, toolTip, licenses);
                        result = icon;
                    }
                }
                else
                {
                    return $"<span class='small-image has-tooltip color-danger-500' title='error'><i class='brilalin-window'></i></span>";
                }
            }

            // The icon, blank or not, is wrapped in a link to the user's Office 365 page that
            // carries the account id.
            var url = UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_UserO365, null, packageId, orgItemId, new QueryParams
            {
                { QueryParam.SpaceExchangeServer_All_AccountId, $"{accountId}" },
            });
            return $"<a href='{url}'>{result}</a>";
        }

        /// <summary>
        /// Model form of GetOffice356Icon. The same decisions produce bare glyph markup with the
        /// tooltip in Title, and IsEmpty marks cells with nothing to show.
        /// </summary>
        [HttpPost]
        public async Task<IconModelUi> GetOffice356IconModel(int packageId, int orgItemId, bool isO365Account, int accountStatus, string userPrincipalName, int accountId, bool external, bool isO365PasswordSynced, bool o365WrongAccount)
        {
            var result = new IconModelUi { MarkupString = EmptyIcon };

            if (isO365Account && accountStatus != (int)ExchangeAccountStatus.Pending)
            {
                var settings = await _cacheService.GetOrCreateAsync($"{nameof(OrganizationO365Settings)}_{orgItemId}",
                    async () => await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId), new()
                    {
                        SlidingExpiration = TimeSpan.FromSeconds(30)
                    });
                var oo365Username = settings?.Username;

                if (oo365Username != null)
                {
                    var licenses = await Proxies.MicrosoftOnline.GetUserO365LicensesAsync(orgItemId, accountId, false, false);
                    if (!external)
                    {
                        if (!licenses.Any() || licenses.Any(l => !l.IsExternal))
                        {
                            var toolTip = await GetO365ImageTooltipAsync(accountId, isO365PasswordSynced, o365WrongAccount, orgItemId, licenses.Where(l => !l.IsExternal).ToArray());
                            var icon = await GetO365IconForModel(accountId, true, isO365PasswordSynced, o365WrongAccount, orgItemId, licenses);
                            result.MarkupString = icon;
                            result.Title = toolTip;
                        }
                        else
                        {
                            // Only external licenses exist, so the internal cell is empty but
                            // still gets the link below.
                            result.IsEmpty = true;
                        }
                    }
                    else if (licenses.Any(l => l.IsExternal))
                    {
                        var toolTip = await GetO365ImageTooltipAsync(accountId, isO365PasswordSynced, o365WrongAccount, orgItemId, licenses.Where(l => l.IsExternal).ToArray());
                        var icon = await GetO365IconForModel(accountId, true, isO365PasswordSynced, o365WrongAccount, orgItemId, licenses);
                        result.MarkupString = icon;
                        result.Title = toolTip;
                    }
                    else
                    {
                        result.IsEmpty = true;
                    }
                }
                else
                {
                    // Unlinked glyph with no title. It returns before the link wrapping, and
                    // IsEmpty stays false.
                    result.MarkupString = "<i class='brilalin-window'></i>";
                    return result;
                }
            }
            else
            {
                // Non-O365 or pending accounts get an empty cell, still wrapped in the link below.
                result.IsEmpty = true;
            }

            var url = UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_UserO365, null, packageId, orgItemId, new QueryParams
            {
                { QueryParam.SpaceExchangeServer_All_AccountId, $"{accountId}" },
            });
            result.MarkupString = $"<a href='{url}'>{result.MarkupString}</a>";

            return result;
        }

        /// <summary>
        /// Batch form of the Office 365 icon. It makes one settings read and one license call for
        /// all eligible users, then builds one result per posted user, in posted order, with
        /// separate internal and external icons linked to the user's Office 365 page.
        /// </summary>
        [HttpPost]
        public async Task<ActiveUsersOffice365LicensesResultUi[]> GetOffice365LicensesBatch(int packageId, int orgItemId, OrganizationUserUi[] users)
        {
            var settings = await _cacheService.GetOrCreateAsync($"{nameof(OrganizationO365Settings)}_{orgItemId}",
                async () => await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId), new()
                {
                    SlidingExpiration = TimeSpan.FromSeconds(30)
                });
            // Same meaning as the username check in GetOffice356Icon.
            var o365SettingsConfigured = settings?.Username != null;

            // Gather the O365-linked accounts whose licenses are loaded in one call.
            var o365Accounts = !o365SettingsConfigured
                ? Array.Empty<int>()
                : users
                    .Where(u => u.IsO365Account && u.AccountStatus != (ExchangeAccountStatusUi)(int)ExchangeAccountStatus.Pending)
                    .Select(u => u.AccountId)
                    .ToArray();

            // Skips the proxy when no account qualifies. The returned dictionary is keyed by
            // account id.
            var licensesByAccountId = o365Accounts.Length == 0
                ? new Dictionary<int, O365UserLicense[]>()
                : await Proxies.MicrosoftOnline.GetUsersO365LicensesAsync(orgItemId, o365Accounts, false);

            var results = new List<ActiveUsersOffice365LicensesResultUi>();
            foreach (var user in users)
            {
                var url = UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_UserO365, null, packageId, orgItemId, new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, $"{user.AccountId}" }
                });

                // One empty model is shared by both properties until a branch below replaces one
                // of them.
                var empty = new IconModelUi { MarkupString = $"<a href='{url}'>{EmptyIcon}</a>", IsEmpty = true };
                var result = new ActiveUsersOffice365LicensesResultUi
                {
                    AccountId = user.AccountId,
                    InternalIcon = empty,
                    ExternalIcon = empty
                };

                // Linked, non-pending O365 accounts of an unconfigured organization get the same
                // warning glyph in both cells.
                if (user.IsO365Account && user.AccountStatus != (ExchangeAccountStatusUi)(int)ExchangeAccountStatus.Pending && !o365SettingsConfigured)
                {
                    // O365 account but the portal is not connected to an Office 365 tenant.
                    var warningIcon = new IconModelUi { MarkupString = $"<a href='{url}'><i class='brilalin-window'></i></a>" };
                    result.InternalIcon = warningIcon;
                    result.ExternalIcon = warningIcon;
                }
                else if (licensesByAccountId.TryGetValue(user.AccountId, out var userLicenses))
                {
                    // A null license array counts as empty. An account the proxy left out of the
                    // dictionary keeps the empty icons.
                    var licenses = userLicenses ?? Array.Empty<O365UserLicense>();

                    // Unlike the single-user methods, both checks below run, so a user with
                    // internal and external licenses gets two icons. A user with none gets only
                    // the internal icon, coloured by its password and account flags.
                    if (!licenses.Any() || licenses.Any(l => !l.IsExternal))
                    {
                        var internalLicenses = licenses.Where(l => !l.IsExternal).ToArray();
                        var toolTip = await GetO365ImageTooltipAsync(user.AccountId, user.IsO365PasswordSynced, user.O365WrongAccount, orgItemId, internalLicenses);
                        // Here the icon helper receives only the subset it stands for.
                        var icon = await GetO365IconForModel(user.AccountId, true, user.IsO365PasswordSynced, user.O365WrongAccount, orgItemId, internalLicenses);
                        result.InternalIcon = new IconModelUi { MarkupString = $"<a href='{url}'>{icon}</a>", Title = toolTip };
                    }

                    if (licenses.Any(l => l.IsExternal))
                    {
                        var externalLicenses = licenses.Where(l => l.IsExternal).ToArray();
                        // For example, with internal license A and external license B and a synced
                        // password, the internal title is A and the external title is "
                        // External:B".
                        var toolTip = await GetO365ImageTooltipAsync(user.AccountId, user.IsO365PasswordSynced, user.O365WrongAccount, orgItemId, externalLicenses);
                        var icon = await GetO365IconForModel(user.AccountId, true, user.IsO365PasswordSynced, user.O365WrongAccount, orgItemId, externalLicenses);
                        result.ExternalIcon = new IconModelUi { MarkupString = $"<a href='{url}'>{icon}</a>", Title = toolTip };
                    }
                }

                results.Add(result);
            }

            return results.ToArray();
        }

        /// <summary>
        /// HTML form of the OneDrive usage icon for one user: a cloud glyph coloured by the share
        /// of quota used. A null user, a non-O365 user or a quota of zero or less gets the blank
        /// image.
        /// </summary>
        [HttpPost]
        public async Task<string> GetOneDriveUsageIcon(int orgItemId, OrganizationUserUi user)
        {
            if (user != null && user.IsO365Account)
            {
                var onedrive = await Proxies.MicrosoftOnline.GetOneDriveInfoAsync(orgItemId, user.UserPrincipalName);
                // The quota check also keeps the division below from dividing by zero.
                if (onedrive.StorageQuotaMB > 0)
                {
                    // Percentage of quota used. For example, 9728 MB of 10240 MB gives 95, and
                    // 6144 MB of the same quota gives 60.
                    var procUsage = onedrive.StorageUsageCurrentMB * 100 / onedrive.StorageQuotaMB;
                    // With those numbers the title reads OneDrive (used 9728MB of 10GB, 95%). The
                    // quota is shown in GB by dividing by 1024.
                    var title = $"OneDrive (used {onedrive.StorageUsageCurrentMB:0}MB of {onedrive.StorageQuotaMB / 1024:0}GB, {procUsage:0}%)";

                    // Above 90 is red, above 50 is amber, and 50 or less is uncoloured. So 95 is
                    // red, 60 is amber and exactly 50 stays plain.
                    return procUsage > 90
                        ? $"<span class='small-image has-tooltip color-danger-500' title='{title}'><i class='brilalin-cloud'></i></span>"
                        : procUsage > 50
                            ? $"<span class='small-image has-tooltip color-warning-500' title='{title}'><i class='brilalin-cloud'></i></span>"
                            : $"<span class='small-image has-tooltip' title='{title}'><i class='brilalin-cloud'></i></span>";
                }
            }

            return $"<img class='small-image' src='{GetImageFullUrl("exchange/blank16.gif")}'/>";
        }

        /// <summary>
        /// Model form of GetOneDriveUsageIcon with the same thresholds. It returns glyph and title
        /// separately, and an empty fixed-width cell instead of the blank image.
        /// </summary>
        [HttpPost]
        public async Task<IconModelUi> GetOneDriveUsageIconModel(int orgItemId, OrganizationUserUi user)
        {
            if (user != null && user.IsO365Account)
            {
                var onedrive = await Proxies.MicrosoftOnline.GetOneDriveInfoAsync(orgItemId, user.UserPrincipalName);
                if (onedrive.StorageQuotaMB > 0)
                {
                    var procUsage = onedrive.StorageUsageCurrentMB * 100 / onedrive.StorageQuotaMB;
                    var title = $"OneDrive (used {onedrive.StorageUsageCurrentMB:0}MB of {onedrive.StorageQuotaMB / 1024:0}GB, {procUsage:0}%)";

                    return new IconModelUi
                    {
                        MarkupString = procUsage > 90
                            ? "<i class='brilalin-cloud color-danger-500'></i>"
                            : procUsage > 50
                                ? "<i class='brilalin-cloud color-warning-500'></i>"
                                : "<i class='brilalin-cloud'></i>",
                        Title = title,
                    };
                }
            }

            return new IconModelUi { IsEmpty = true, MarkupString = EmptyIcon };
        }

        /// <summary>
        /// Batch form. UPNs of O365 users are resolved through the cached per-organization OneDrive
        /// map, which fetches only UPNs it does not hold yet. Each posted user gets one result,
        /// using the same thresholds as the single-user methods.
        /// </summary>
        [HttpPost]
        public async Task<ActiveUsersIconResultUi[]> GetOneDriveUsageIconsBatch(int orgItemId, OrganizationUserUi[] users)
        {
            var oneDriveInfoByUpn = await GetOneDriveInfoAsync(orgItemId,
                users.Where(u => u.IsO365Account && !string.IsNullOrEmpty(u.UserPrincipalName))
                    .Select(u => u.UserPrincipalName));

            return users.Select(user =>
            {
                IconModelUi icon;
                // A UPN that was fetched but had no OneDrive data is stored as null and gets the
                // empty icon, as do non-O365 users and quotas of zero or less.
                if (user.IsO365Account && user.UserPrincipalName != null &&
                    oneDriveInfoByUpn.TryGetValue(user.UserPrincipalName, out var onedrive) && onedrive != null && onedrive.StorageQuotaMB > 0)
                {
                    var procUsage = onedrive.StorageUsageCurrentMB * 100 / onedrive.StorageQuotaMB;
                    var title = $"OneDrive (used {onedrive.StorageUsageCurrentMB:0}MB of {onedrive.StorageQuotaMB / 1024:0}GB, {procUsage:0}%)";

                    icon = new IconModelUi
                    {
                        MarkupString = procUsage > 90
                            ? "<i class='brilalin-cloud color-danger-500'></i>"
                            : procUsage > 50
                                ? "<i class='brilalin-cloud color-warning-500'></i>"
                                : "<i class='brilalin-cloud'></i>",
                        Title = title,
                    };
                }
                else
                {
                    icon = new IconModelUi { IsEmpty = true, MarkupString = EmptyIcon };
                }

                return new ActiveUsersIconResultUi { AccountId = user.AccountId, Icon = icon };
            }).ToArray();
        }

        /// <summary>
        /// Returns, for each posted user, one icon for each of six connectors, all linked to the
        /// user's integrations page.
        /// </summary>
        [HttpPost]
        public async Task<ActiveUsersConnectorLicensesResultUi[]> GetConnectorLicenseIconsBatch(int packageId, int orgItemId, OrganizationUserUi[] users)
        {
            var accountIds = users.Select(u => u.AccountId).ToHashSet();

            // The permission does not vary per user, so it is resolved once per call.
            var canViewConnectorLicenses = await _peerRolesService.HasPerm(PeerPerm.Org_ViewConnectorLicensesInActiveUsers);

            // Without the permission no licenses are loaded, so every connector cell comes back
            // empty. With it, the organization's full license list is cached while read at least
            // every 30 seconds.
            var allLicenses = canViewConnectorLicenses
                ? await _cacheService.GetOrCreateAsync($"{nameof(ConnectorUserLicenseInfo)}_{orgItemId}",
                    async () => await Proxies.Connectors.GetOrganizationUserLicensesAsync(orgItemId), new()
                    {
                        SlidingExpiration = TimeSpan.FromSeconds(30)
                    })
                : Array.Empty<ConnectorUserLicenseInfo>();

            // Group the org license list by CynedexAccountId once so the per-user lookup below is O(1).
            var licensesByAccountId = allLicenses
                .Where(l => l.CynedexAccountId.HasValue && accountIds.Contains(l.CynedexAccountId.Value))
                .GroupBy(l => l.CynedexAccountId!.Value)
                .ToDictionary(g => g.Key, g => g.ToArray());

            return users.Select(user =>
            {
                var url = UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_UserIntegrations, null, packageId, orgItemId, new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, $"{user.AccountId}" },
                });

                // Users with no licenses get null here, which BuildConnectorLicenseIcon treats as
                // empty.
                licensesByAccountId.TryGetValue(user.AccountId, out var userLicenses);

                return new ActiveUsersConnectorLicensesResultUi
                {
                    AccountId = user.AccountId,
                    AdobeIcon = BuildConnectorLicenseIcon(userLicenses, "Adobe", "fa fab fa-adobe", url),
                    ZoomIcon = BuildConnectorLicenseIcon(userLicenses, "Zoom", "fa fas fa-video", url),
                    GoogleWorkspaceIcon = BuildConnectorLicenseIcon(userLicenses, "Google", "fa fab fa-google", url),
                    DocuSignIcon = BuildConnectorLicenseIcon(userLicenses, "DocuSign", "fa fas fa-file-signature", url),
                    SlackIcon = BuildConnectorLicenseIcon(userLicenses, "Slack", "fab fa-slack", url),
                    KeeperIcon = BuildConnectorLicenseIcon(userLicenses, "Keeper", "fa fas fa-key", url),
                };
            }).ToArray();
        }

        /// <summary>
        /// Keeps the licenses whose ConnectorKey equals the key exactly, using ordinal,
        /// case-sensitive comparison. No match gives an empty cell. Otherwise it returns a linked
        /// glyph titled with the distinct license names, so Pro, Pro, Basic becomes "Pro, Basic".
        /// </summary>
        private IconModelUi BuildConnectorLicenseIcon(ConnectorUserLicenseInfo[] userLicenses, string connectorKey, string iconClass, string url)
        {
            var licenses = (userLicenses ?? Array.Empty<ConnectorUserLicenseInfo>())
                .Where(l => l.ConnectorKey == connectorKey)
                .ToArray();

            if (licenses.Length == 0)
            {
                return new IconModelUi { IsEmpty = true, MarkupString = EmptyIcon };
            }

            var title = string.Join(", ", licenses.Select(l => l.Name).Distinct());
            return new IconModelUi { MarkupString = $"<a href='{url}'><i class='{iconClass} mr-1'></i></a>", Title = title };
        }

        /// <summary>
        /// Returns the organization's cached map from UPN to OneDrive info after filling in any
        /// requested UPNs it lacks. Keys compare case-insensitively, so A@x and a@x share one
        /// entry.
        /// </summary>
        private async Task<ConcurrentDictionary<string, O365OneDriveInfo>> GetOneDriveInfoAsync(int orgItemId, IEnumerable<string> upns)
        {
            // Per-org cache, so already-fetched usage values are reused instead of being requested again.
            var cache = await _cacheService.GetOrCreateAsync($"ActiveUsersOneDriveInfo_{orgItemId}",
                () => Task.FromResult(new ConcurrentDictionary<string, O365OneDriveInfo>(StringComparer.OrdinalIgnoreCase)),
                new() { SlidingExpiration = TimeSpan.FromMinutes(5) });

            // Duplicates are collapsed case-insensitively, so each missing UPN is sent once in a
            // single proxy call.
            var missing = upns.Where(upn => !cache.ContainsKey(upn)).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            if (missing.Length > 0)
            {
                var fetched = await Proxies.MicrosoftOnline.GetO365OneDrivesInfoAsync(orgItemId, missing);
                var fetchedByUpn = fetched.ToDictionary(x => x.Owner, StringComparer.OrdinalIgnoreCase);

                foreach (var upn in missing)
                {
                    // Fetched entries are matched by their Owner value. UPNs the proxy returned
                    // nothing for are stored as null, so they count as known and are not requested
                    // again until the entry expires after 5 minutes without use.
                    cache[upn] = fetchedByUpn.TryGetValue(upn, out var info) ? info : null;
                }
            }

            // The dictionary lives in the cache and is filled in place, so all requests for the
            // same organization share it. That sharing is why it is a concurrent dictionary.
            return cache;
        }

        #region Icons

        /// <summary>
        /// Grey account-type glyphs that GetAccountIcon places after the status dot.
        /// </summary>
        private static string ImageUserUrl { get; } = "<i class='brilalin-user' style='color: #8297B3;'></i>";
        private static string ImageRoomUrl { get; } = "<i class='brilalin-door' style='color: #8297B3;'></i>";
        private static string ImageEquipmentUrl { get; } = "<i class='brilalin-device-log' style='color: #8297B3;'></i>";
        private static string ImageLocationUrl { get; } = "<i class='brilalin-user-plus' style='color: #8297B3;'></i>";
        private static string ImageVipUrl { get; } = "<i class='brilalin-active-user' style='color: #8297B3;'></i>";

        #endregion

        #region DisplayName with extra data

        /// <summary>
        /// Returns the status dot and account-type icon for one user, built from the user's general
        /// settings.
        /// </summary>
        [HttpPost]
        public async Task<OrganizationUserStateUi> GetDisplayNameContent(int accountId, int packageId, int orgItemId)
        {
            var data = await GetDisplayNameContentInternal(accountId, orgItemId);
            return data;
        }

        /// <summary>
        /// Batch form. One proxy call covers all ids, then one result is returned per requested id,
        /// in request order.
        /// </summary>
        [HttpPost]
        public async Task<ActiveUsersDisplayNameResultUi[]> GetDisplayNameContentBatch(int packageId, int orgItemId, int[] accountIds)
        {
            OrganizationUser[] users;
            try
            {
                users = await Proxies.Organizations.GetUsersGeneralSettingsAsync(orgItemId, accountIds);
            }
            catch (Exception ex)
            {
                // If the proxy call fails, every requested id gets the exception message and no
                // state.
                return accountIds.Select(id => new ActiveUsersDisplayNameResultUi { AccountId = id, ErrorMessage = ex.Message }).ToArray();
            }

            // Null entries are skipped. An id with no returned user gets a default, empty state.
            var stateByAccountId = users
                .Where(u => u != null)
                .ToDictionary(u => u.AccountId, u => BuildDisplayNameState(u.ToOrganizationUserUi()));

            return accountIds
                .Select(accountId => new ActiveUsersDisplayNameResultUi
                {
                    AccountId = accountId,
                    State = stateByAccountId.TryGetValue(accountId, out var state) ? state : new OrganizationUserStateUi()
                })
                .ToArray();
        }

        /// <summary>
        /// Single-user path. The fetched user is mapped and passed to BuildDisplayNameState, as
        /// each user in the batch is.
        /// </summary>
        private async Task<OrganizationUserStateUi> GetDisplayNameContentInternal(int accountId, int orgItemId)
        {
            var user = await Proxies.Organizations.GetUserGeneralSettingsAsync(orgItemId, accountId);
            var userWithExtraData = user.ToOrganizationUserUi();
            return BuildDisplayNameState(userWithExtraData);
        }

        /// <summary>
        /// Builds markup, not a name. It starts with a coloured dot: teal when unlocked and
        /// enabled, red when unlocked and disabled, amber when locked or when the user is null. A
        /// non-null user then gets the account-type icon appended. The markup goes into
        /// DisplayName, and Disabled is false for a null user.
        /// </summary>
        private OrganizationUserStateUi BuildDisplayNameState(OrganizationUserUi userWithExtraData)
        {
            var iconMarkup = new StringBuilder();

            if (userWithExtraData is { Locked: false })
            {
                iconMarkup.Append(!userWithExtraData.Disabled
                    ? "<span class='mr-1' style='display: inline-block; width: 18px; height: 18px; border-radius: 100px; background: var(--on-teritary-container, #52DBCA);'></span>"
                    : "<span class='mr-1' style='display: inline-block; width: 18px; height: 18px; border-radius: 100px; background: var(--on-error-container, #DE3730);'></span>");
            }
            else
            {
                iconMarkup.Append("<span class='mr-1' style='display: inline-block; width: 18px; height: 18px; border-radius: 100px; background: var(--on-warning-container, #F5A623);'></span>");
            }

            if (userWithExtraData != null)
            {
                GetAccountIcon(userWithExtraData, iconMarkup);
            }

            return new OrganizationUserStateUi
            {
                DisplayName = iconMarkup.ToString(),
                Disabled = userWithExtraData?.Disabled ?? false
            };
        }

        /// <summary>
        /// Appends one icon chosen by precedence: VIP over a non-empty location list over account
        /// type. Room and equipment have their own glyphs, and every other type gets the user
        /// glyph. A VIP room with locations therefore shows the VIP glyph.
        /// </summary>
        private void GetAccountIcon(OrganizationUserUi user, StringBuilder result)
        {
            var imgTag = user.AccountType switch
            {
                UserAccountType.Room => "<span class='small-image'>" + ImageRoomUrl + "</span>",
                UserAccountType.Equipment => "<span class='small-image'>" + ImageEquipmentUrl + "</span>",
                _ => "<span class='small-image'>" + ImageUserUrl + "</span>"
            };
            if (!string.IsNullOrEmpty(user.Locations))
            {
                imgTag = "<span class='small-image'>" + ImageLocationUrl + "</span>";
            }
            if (user.IsVIP)
            {
                imgTag = "<span class='small-image'>" + ImageVipUrl + "</span>";
            }
            result.Append(imgTag);
        }
        #endregion

        #region Exchange On Premise

        /// <summary>
        /// Rebuilt on each access. It resolves to img/tallerex/exchange/exchange24.png.
        /// </summary>
        private string OnPremiseMailboxImgUrl => GetImageFullUrl("exchange/exchange24.png");

        /// <summary>
        /// Returns a link to the mailbox settings page showing the on-premise mailbox image titled
        /// with the localized OnPremiseMailbox text, or the blank image when the account does not
        /// qualify.
        /// </summary>
        [HttpPost]
        public async Task<string> GetExchangeOnPremiseIcon(int accountId, int packageId, int orgItemId)
        {
            // The account supplies both the values for the visibility test and the id used in the
            // link.
            var account = await Proxies.ExchangeOnline.GetAccountByIdAsync(orgItemId, accountId);

            // Hidden for user/online mailboxes, account types 13-15 and pending accounts.
            var showIcon = !account.AccountType.IsUserOrOnlineMailbox()
                           && account.AccountType is not (ExchangeAccountType)15
                           && account.AccountType is not (ExchangeAccountType)UserWithServiceLevelStatus
                           && account.AccountType is not (ExchangeAccountType)14
                           && account.AccountStatus != ExchangeAccountStatus.Pending;

            var url = UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_MailboxSettings, null, packageId, orgItemId, new QueryParams
            {
                { QueryParam.SpaceExchangeServer_All_AccountId, $"{account.AccountId}" },
            });

            return showIcon
                ? $"<a href='{url}'><img class='small-image has-tooltip' data-placement='auto' " +
                  $"src='{OnPremiseMailboxImgUrl}' title='{_localize["OnPremiseMailbox"]}'/></a>"
                : (GetBlankIcon() ?? "");
        }

        /// <summary>
        /// Model form of GetExchangeOnPremiseIcon with the same visibility test. It returns an
        /// outlook glyph link titled OnPremiseMailbox, or an empty cell.
        /// </summary>
        [HttpPost]
        public async Task<IconModelUi> GetExchangeOnPremiseIconModel(int accountId, int packageId, int orgItemId)
        {
            var account = await Proxies.ExchangeOnline.GetAccountByIdAsync(orgItemId, accountId);

            // Hidden for user/online mailboxes, account types 13-15 and pending accounts.
            var showIcon = !account.AccountType.IsUserOrOnlineMailbox()
                           && account.AccountType is not (ExchangeAccountType)15
                           && account.AccountType is not (ExchangeAccountType)UserWithServiceLevelStatus
                           && account.AccountType is not (ExchangeAccountType)14
                           && account.AccountStatus != ExchangeAccountStatus.Pending;

            var url = UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_MailboxSettings, null, packageId, orgItemId, new QueryParams
            {
                { QueryParam.SpaceExchangeServer_All_AccountId, $"{account.AccountId}" },
            });

            return showIcon
                ? new IconModelUi { MarkupString = $"<a href='{url}'><i class='brilalin-outlook'></i></a>", Title = _localize["OnPremiseMailbox"] }
                : new IconModelUi { MarkupString = EmptyIcon, IsEmpty = true };
        }

        /// <summary>
        /// Batch form with one proxy call. Results follow the accounts the proxy returns, so an id
        /// with no returned account gets no entry, and the order is the proxy's, not that of
        /// accountIds.
        /// </summary>
        [HttpPost]
        public async Task<ActiveUsersIconResultUi[]> GetExchangeOnPremiseIconsBatch(int packageId, int orgItemId, int[] accountIds)
        {
            var accounts = await Proxies.ExchangeOnline.GetAccountsByIdsAsync(orgItemId, accountIds);

            return accounts.Select(user =>
            {
                // Hidden for user/online mailboxes, account types 13-15 and pending accounts.
                var showIcon = !user.AccountType.IsUserOrOnlineMailbox()
                               && user.AccountType is not (ExchangeAccountType)15
                               && user.AccountType is not (ExchangeAccountType)UserWithServiceLevelStatus
                               && user.AccountType is not (ExchangeAccountType)14
                               && user.AccountStatus != ExchangeAccountStatus.Pending;

                var url = UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_MailboxSettings, null, packageId, orgItemId, new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_All_AccountId, $"{user.AccountId}" },
                });

                var icon = showIcon
                    ? new IconModelUi { MarkupString = $"<a href='{url}'><i class='brilalin-outlook'></i></a>", Title = _localize["OnPremiseMailbox"] }
                    : new IconModelUi { MarkupString = EmptyIcon, IsEmpty = true };

                return new ActiveUsersIconResultUi { AccountId = user.AccountId, Icon = icon };
            }).ToArray();
        }

        #endregion ON Premise

        /// <summary>
        /// Forwards the risk check for one account to the proxy.
        /// </summary>
        [HttpPost]
        public async Task<bool> IsUserRisky(int orgItemId, int accountId)
        {
            var useRisky = await Proxies.MicrosoftOnline.OrganizationUserIsRiskyAsync(orgItemId, accountId);
            return useRisky;
        }

        /// <summary>
        /// Forwards to the proxy and returns its risky ticket id for the account.
        /// </summary>
        [HttpPost]
        public async Task<int> GetOrganizationUserRiskyTicketId(int orgItemId, int accountId)
        {
            var riskyTicketId = await Proxies.MicrosoftOnline.GetOrganizationUserRiskyTicketIdAsync(orgItemId, accountId);
            return riskyTicketId;
        }

        /// <summary>
        /// Turns the proxy's account-to-ticket pairs into one result per pair. Ids the proxy omits
        /// get no entry.
        /// </summary>
        [HttpPost]
        public async Task<ActiveUsersRiskyTicketResultUi[]> GetOrganizationUserRiskyTicketIdsBatch(int orgItemId, int[] accountIds)
        {
            var ticketIds = await Proxies.MicrosoftOnline.GetOrganizationUserRiskyTicketIdsAsync(orgItemId, accountIds);
            return ticketIds.Select(kvp => new ActiveUsersRiskyTicketResultUi
            {
                AccountId = kvp.Key,
                TicketId = kvp.Value
            }).ToArray();
        }

        /// <summary>
        /// Builds the license tooltip. It starts with the localized Office365 text, which is
        /// replaced by the license names joined with line breaks when any exist, external names
        /// prefixed with " External:". The password-not-set text is appended when the password is
        /// not synced. The user-not-on-Office-365 text replaces everything when the account is
        /// flagged. Null licenses are fetched for the account.
        /// </summary>
        private async Task<string> GetO365ImageTooltipAsync(int accountId, bool isPasswordSynced, bool isO365Cracked, int orgItemId, O365UserLicense[] licenses = null)
        {
            var tooltip = _localizeShared["Mos.o365.Office365"].Value;
            licenses ??= await Proxies.MicrosoftOnline.GetUserO365LicensesAsync(orgItemId, accountId, false, false);

            if (licenses.Any())
            {
                tooltip = string.Join("\r\n", licenses.Select(x => (x.IsExternal ? " External:" : "") + x.Name));
            }

            tooltip += isPasswordSynced ? "" : "\r\n" + _localizeShared["Mos.o365.PasswordNotSet"].Value;
            if (isO365Cracked)
            {
                tooltip = _localizeShared["Mos.o365.UserNotExistsOnOffice365"].Value;
            }

            // Line breaks become a semicolon and newline. For example, licenses A and B with an
            // unsynced password give "A; \nB; \n" followed by the password text.
            return tooltip.Replace("\r\n", "; \n");
        }

        /// <summary>
        /// HTML icon whose colour follows precedence: transparent when not an O365 user, otherwise
        /// black, info when any license exists, warning when the password is not synced, and danger
        /// when the account is flagged. The title is inserted into the markup as given.
        /// </summary>
        private async Task<string> GetO365Icon(int accountId, bool isO365User, bool isPasswordSynced, bool isO365Cracked, int orgItemId, string title, O365UserLicense[] licenses = null)
        {
            var icon = "<span class='small-image' style='color: transparent;'><i class='brilalin-window'></i></span>";
            if (isO365User)
            {
                icon = "<span class='small-image has-tooltip color-black' title='" + title + "'><i class='brilalin-window'></i></span>";
                licenses ??= await Proxies
                    .MicrosoftOnline.GetUserO365LicensesAsync(orgItemId, accountId, false, false);

                if (licenses.Any())
                {
                    icon = "<span class='small-image has-tooltip color-info-500' title='" + title + "'><i class='brilalin-window'></i></span>";
                }

                // The password check overrides the license colour, and the flag check below
                // overrides both.
                icon = isPasswordSynced ? icon : "<span class='small-image has-tooltip color-warning-500' title='" + title + "'><i class='brilalin-window'></i></span>";
                if (isO365Cracked)
                { icon = "<span class='small-image has-tooltip color-danger-500' title='" + title + "'><i class='brilalin-window'></i></span>"; }
            }

            return icon;
        }

        /// <summary>
        /// Same colour precedence as GetO365Icon, but as a bare glyph with no wrapper or title,
        /// starting from the empty fixed-width icon.
        /// </summary>
        private async Task<string> GetO365IconForModel(int accountId, bool isO365User, bool isPasswordSynced, bool isO365Cracked, int orgItemId, O365UserLicense[] licenses = null)
        {
            var icon = EmptyIcon;
            if (isO365User)
            {
                icon = "<i class='brilalin-window'></i>";
                licenses ??= await Proxies
                    .MicrosoftOnline.GetUserO365LicensesAsync(orgItemId, accountId, false, false);

                if (licenses.Any())
                {
                    icon = "<i class='brilalin-window color-info-500'></i>";
                }

                icon = isPasswordSynced ? icon : "<i class='brilalin-window color-warning-500'></i>";
                if (isO365Cracked)
                { icon = "<i class='brilalin-window color-danger-500'></i>"; }
            }

            return icon;
        }

        /// <summary>
        /// Prefixes a relative image path with the portal image folder.
        /// </summary>
        private string GetImageFullUrl(string imagePath)
        {
            return "img/tallerex/" + imagePath;
        }

        /// <summary>
        /// Blank placeholder image with empty alt text.
        /// </summary>
        private string GetBlankIcon()
        {
            var result = "<img class='small-image' src='" + GetImageFullUrl(EmptyImage) + "' alt=''/>";
            return result;
        }

        /// <summary>
        /// Renders the PasswordResetIcon component with the posted user as its Model parameter and
        /// returns the HTML. The dictionary key must match the component's parameter name.
        /// </summary>
        [HttpPost]
        public async Task<string> GetPasswordResetIcon(OrganizationUserUi user)
        {
            var result = await _componentRenderService.RenderComponentAsync(typeof(PasswordResetIcon), new Dictionary<string, object> { { "Model", user } });
            return result;
        }

        //delete user =>
        [HttpPost]
        public async Task<OrgUserArchivingOptions> GetUserArchivingOptions(int accountId)
        {
            // Returns null when the account has no delete or archive background task. Otherwise it
            // returns that task's current and maximum progress indicators.
            var archiveBackgroundTask = await Proxies.Organizations.GetDeletedOrArchivedUserTaskAsync(accountId);
            if (archiveBackgroundTask == null)
            {
                return null;
            }

            return new()
            {
                AccountId = accountId,
                IndicatorCurrent = archiveBackgroundTask.IndicatorCurrent,
                IndicatorMaximum = archiveBackgroundTask.IndicatorMaximum
            };
        }

        [HttpPost]
        public async Task<bool> IsUserCreationCompleted(int itemId, int accountId)
        {
            // A missing account counts as completed. Only a Pending status reports creation as
            // still running.
            var accountInfo = await Proxies.ExchangeServer.GetAccountAsync(itemId, accountId);
            return accountInfo == null || accountInfo.AccountStatus != ExchangeAccountStatus.Pending;
        }

        /// <summary>
        /// Maps the grid query options to the proxy query, and maps the paged proxy result back to
        /// table data.
        /// </summary>
        [HttpPost]
        public async Task<TablePagedDataUi<PendingActiveUserRequestUi>> GetPendingActiveUserRequests(int organizationId, DataQueryOptionsUi queryOptions)
        {
            var query = WebMapper.ToDataQueryOptions(queryOptions);
            var paged = await Proxies.Organizations.GetPendingActiveUserRequestsAsync(organizationId, query);
            return paged.ToTablePagedDataUi(WebMapper.ToPendingActiveUserRequestUi);
        }

        [HttpPost]
        public async Task<ActiveUserRequestDetailsUi> GetActiveUserRequestById(int requestId)
        {
            // Details of one request, mapped for the UI.
            var request = await Proxies.Organizations.GetActiveUserRequestByIdAsync(requestId);
            return WebMapper.ToActiveUserRequestDetailsUi(request);
        }

        [HttpPost]
        public async Task<bool> IsPendingActiveUserRequestsEnabled()
        {
            // Whether the pending-request feature is enabled, as reported by the proxy.
            var enabled = await Proxies.Organizations.IsPendingActiveUserRequestsEnabledAsync();
            return enabled;
        }

        [HttpPost]
        public async Task ApproveActiveUserRequest(int requestId)
        {
            // Approval is forwarded to the proxy unchanged.
            await Proxies.Organizations.ApproveActiveUserRequestAsync(requestId);
        }

        [HttpPost]
        public async Task RejectActiveUserRequest(int requestId, string rejectionReason)
        {
            // The rejection reason is passed to the proxy as given.
            await Proxies.Organizations.RejectActiveUserRequestAsync(requestId, rejectionReason);
        }
    }
}
