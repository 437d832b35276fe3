/*
 * Exposes check-in time tracking to the web portal as POST actions that mostly forward to the
 * check-in proxy and turn the results into UI models. Answers about policy and permissions come
 * from three private helpers: the policy is read from the current user's settings, admin status
 * comes from that policy's administrator list or user id 1, and access to each feature comes from
 * the peer role service as a flag test. The actions that build hours, day, week or total models
 * first drop time entry points that carry a declined approval request. GetTotalModel is the
 * heaviest path: it adds deleted peers who still have entries to the employee accounts, fetches
 * lock and approval states for all of them in one batch, then pairs those results back to each
 * employee.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Users;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataQueryOptions = TalleRex.EnterpriseServer.Base.Common.DataQueryOptions;
using LockWeekRequest = TalleRex.Core.WebPortal.Dto.CheckIn.LockWeekRequest;

namespace TalleRex.Core.WebPortal.Server.Controllers.CheckIn;

/// <summary>
/// Here [controller] resolves to "CheckIn", so actions are reached at api/CheckIn/CheckIn/{action}.
/// Every action needs an authenticated caller, and every public action below is declared POST only.
/// </summary>
[Authorize]
[ApiController]
[Route("api/CheckIn/[controller]/[action]")]
public class CheckInController : ControllerBaseExt, ICheckInController
{
    /// <summary>
    /// Used by HasCheckInPermission to turn the current user and one PeerPerm into access flags.
    /// </summary>
    private readonly PeerRoleService peerRoleService;

    /// <summary>
    /// Reads per-user settings as typed objects; this controller uses it only for the check-in
    /// policy.
    /// </summary>
    private readonly UserSettingsService userSettingsService;

    /// <summary>
    /// Supplies the lunch reserve and the day's lunch data for the hours and day models.
    /// </summary>
    private readonly ILunchController lunchController;

    /// <summary>
    /// Used only in GetTotalModel, to read each live employee's rate type.
    /// </summary>
    private readonly IUsersController usersController;

    public CheckInController(IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser,
        PeerRoleService peerRoleService,
        UserSettingsService userSettingsService,
        ILunchController lunchController,
        IUsersController usersController)
        : base(proxies, authorizedUser)
    {
        this.peerRoleService = peerRoleService;
        this.userSettingsService = userSettingsService;
        this.lunchController = lunchController;
        this.usersController = usersController;
    }

    /// <summary>
    /// Checks run in this order: a disabled policy hides the button even for admins, an admin sees
    /// it without further checks, and anyone else needs Read access to their own time entries and
    /// also an account that CanCheckInAsync accepts.
    /// </summary>
    [HttpPost]
    public async Task<bool> ShowCheckInButton()
    {
        CheckInPolicyUi policy = await this.GetCheckInPolicyInternal();
        if (!policy.PolicyEnabled)
        {
            return false;
        }

        bool isAdmin = await this.IsCheckInAdmin(policy);
        if (isAdmin)
        {
            return true;
        }

        bool hasPermission = await HasCheckInPermission(PeerPerm.ManageMyTimeEntries);
        if (!hasPermission)
        {
            return false;
        }

        bool canCheckIn = await this.Proxies.CheckIn.CanCheckInAsync();
        return canCheckIn;
    }

    /// <summary>
    /// Any exception ends in a plain "not checked in" model with no hint text, so the button still
    /// renders when the lookup fails.
    /// </summary>
    [HttpPost]
    public async Task<ButtonModel> GetCheckInButtonModel()
    {
        try
        {
            const string _yourCheckedOutLocalizationKey = "YouCheckedOut";
            var user = await this.AuthorizedUser.GetUser();
            if (!user.IsPeer)
            {
                return new ButtonModel { IsCheckedIn = false };
            }
            // Passes no account id, unlike the other lookups here that forward a caller-supplied
            // accountId.
            TimeEntry? timeEntry = await this.Proxies.CheckIn.GetCheckInAsync(null);
            if (timeEntry == null)
            {
                return new ButtonModel
                {
                    IsCheckedIn = false,
                    HintTitle = LocalizationHelper.Localize<CheckInController>(this, _yourCheckedOutLocalizationKey),
                };
            }

            // Only the last point that was not declined decides the state, so a declined check-out
            // leaves the user shown as checked in. If every point was declined, a new
            // TimeEntryPoint is used, and the state then depends on that object's default Type.
            var timeEntries = timeEntry.TimeEntryPoints.Where(x => !x.HasDeclinedApprovalRequest).ToList();
            var lastTimeEntry = timeEntries.LastOrDefault() ?? new TimeEntryPoint();
            if (lastTimeEntry.Type == TimeEntryPointType.CheckOut)
            {
                return new ButtonModel
                {
                    IsCheckedIn = false,
                    HintTitle = LocalizationHelper.Localize<CheckInController>(this, _yourCheckedOutLocalizationKey),
                };
            }

            // Builds the ticket suffix for the hint. No tickets adds nothing, one ticket adds the
            // localized "ForTicket" text and its id (for ticket 42 that gives " <ForTicket> #42"),
            // and several tickets are joined by ToTicketsString.
            string details = lastTimeEntry.Tickets.Count switch
            {
                0 => "",
                1 => $" {LocalizationHelper.Localize<CheckInController>(this, "ForTicket")} #{lastTimeEntry.Tickets.Single().Id}",
                _ => $" {LocalizationHelper.Localize<CheckInController>(this, "ForTickets")} {lastTimeEntry.Tickets.ToTicketsString()}"
            };
            // Appends the customer part in the same way, so both a ticket part and a customer part
            // can appear, tickets first.
            details += lastTimeEntry.Customers.Count switch
            {
                0 => "",
                1 => $" {LocalizationHelper.Localize<CheckInController>(this, "ForCustomer")} {lastTimeEntry.Customers.Single().GetName()}",
                _ => $" {LocalizationHelper.Localize<CheckInController>(this, "ForCustomers")} {lastTimeEntry.Customers.ToCustomersString()}"
            };

            // The time shown is the entry's StartDate in short time format ("t"), not the time of
            // the last point.
            return new ButtonModel
            {
                IsCheckedIn = true,
                HintTitle = $"{LocalizationHelper.Localize<CheckInController>(this, "YouCheckedInAt")} {timeEntry.StartDate:t}{details}",
            };
        }
        catch (Exception)
        {
            return new ButtonModel { IsCheckedIn = false };
        }
    }

    /// <summary>
    /// The "All" flags come only from admin status, and none of them looks at PolicyEnabled.
    /// </summary>
    [HttpPost]
    public async Task<PermissionsModel> GetPermissionsModel()
    {
        var policy = await this.GetCheckInPolicyInternal();
        var isAdmin = await this.IsCheckInAdmin(policy);
        // Editing or deleting your own entries needs two rights: ReadEdit on ManageTimeBackwards
        // (this flag) and the matching mode on ManageMyTimeEntries.
        var usersCanEditTheirTime = await this.HasCheckInPermission(PeerPerm.ManageTimeBackwards, RoleAccessTypeUi.ReadEdit);

        return new PermissionsModel
        {
            CanView = await HasCheckInPermission(PeerPerm.ManageMyTimeEntries),
            CanViewAll = isAdmin,

            CanAdd = await this.HasCheckInPermission(PeerPerm.ManageMyTimeEntries, RoleAccessTypeUi.ReadAdd),
            CanAddAll = isAdmin,

            CanEdit = usersCanEditTheirTime && await this.HasCheckInPermission(PeerPerm.ManageMyTimeEntries, RoleAccessTypeUi.ReadEdit),
            CanEditAll = isAdmin,

            CanDelete = usersCanEditTheirTime && await this.HasCheckInPermission(PeerPerm.ManageMyTimeEntries, RoleAccessTypeUi.ReadDelete),
            CanDeleteAll = isAdmin,

            HasOrgUser = await this.Proxies.CheckIn.CanCheckInAsync(),

            CanLockTimesheet = await this.HasCheckInPermission(PeerPerm.Lock),
            CanUnlockTimesheet = await this.HasCheckInPermission(PeerPerm.Unlock)
        };
    }

    [HttpPost]
    public async Task<CheckInPolicyUi> GetCheckInPolicy()
    {
        var policy = await this.GetCheckInPolicyInternal();
        return policy;
    }

    /// <summary>
    /// When id is null or not positive, the comparison is false and the current check-in for
    /// accountId is loaded. Otherwise the entry with that id is loaded and accountId is used only
    /// for the lunch lookups.
    /// </summary>
    [HttpPost]
    public async Task<TimeEntryHoursModel?> GetTimeEntryHoursModel(int? accountId, int? id)
    {
        TimeEntry? timeEntry = id > 0
            ? await this.Proxies.CheckIn.GetTimeEntryByIdAsync(id.Value)
            : await this.Proxies.CheckIn.GetCheckInAsync(accountId);

        if (timeEntry == null)
        {
            return null;
        }

        // A null point list becomes an empty list, so the queries below never see null.
        timeEntry.TimeEntryPoints = (timeEntry.TimeEntryPoints?.Where(p => !p.HasDeclinedApprovalRequest).ToList()) ?? new List<TimeEntryPoint>();
        // Resets StartDate to the earliest check-in point that survived the filter. If there is
        // none, the stored StartDate is kept.
        var firstCheckinTime = timeEntry.TimeEntryPoints.Where(p => p.Type == TimeEntryPointType.CheckIn).OrderBy(p => p.Date).FirstOrDefault();
        timeEntry.StartDate = firstCheckinTime?.Date ?? timeEntry.StartDate;

        var checkIn = timeEntry.ToTimeEntryHoursModel();
        if (checkIn != null)
        {
            checkIn.LunchReserve = await this.lunchController.GetLunchReserveByDate(accountId, timeEntry.StartDate);
            checkIn.DayLunch = await this.lunchController.GetLunchByDate(accountId, timeEntry.StartDate);
            // Lunch duration runs from the last lunch point to the first point dated after it.
            // Example: lunch at 12:00 and a check-in at 12:45 gives 45 minutes. If nothing
            // follows, the duration runs until now and the user is flagged as still at lunch.
            var lastLunches = timeEntry.TimeEntryPoints.Where(p => p.Type == TimeEntryPointType.Lunch).OrderBy(p => p.Date).ToList();
            if (lastLunches.Any())
            {
                var lastLunch = lastLunches.Last();
                var lastActionAfterLunch = timeEntry.TimeEntryPoints.Where(p => p.Date > lastLunch.Date).OrderBy(p => p.Date).FirstOrDefault();
                DateTimeOffset eodextractedDate = lastActionAfterLunch?.Date ?? DateTimeOffset.Now;
                checkIn.LunchDuration = eodextractedDate - lastLunch.Date;
                if (lastActionAfterLunch == null)
                {
                    checkIn.IsOnTheLunch = true;
                }
            }
            else
            {
                // No lunch points means no lunch duration at all, rather than a zero one.
                checkIn!.LunchDuration = null;
            }
        }

        return checkIn;
    }

    /// <summary>
    /// The range is always Monday to Sunday for weekDate. This action does not apply the policy's
    /// WorkWeekStartsOn.
    /// </summary>
    [HttpPost]
    public async Task<WeekModel> GetWeekModel(DateTime weekDate)
    {
        var weekTimeEntries = await this.Proxies.CheckIn.GetTimeEntriesAsync(accountId: null, startDate: weekDate.MondayStart(), endDate: weekDate.SundayEnd());
        if (weekTimeEntries?.TimeEntries != null)
        {
            // Entries left with no points after the filter are removed, so they do not add empty
            // days to the week.
            weekTimeEntries.TimeEntries = weekTimeEntries.TimeEntries.Select(FilterDeclinedPoints).Where(x => x.TimeEntryPoints.Any()).ToArray();
        }

        var weekModel = weekTimeEntries.GetWeekModel(weekDate);
        weekModel.IsUnlocked = await this.Proxies.CheckIn.CheckIfWeekIsUnlockedAsync(weekDate);
        weekModel.IsHourlyEmployeeRateType = weekTimeEntries?.IsEmployeeHourlyRateType == true;
        // An entry counts as overtime when a point's comment contains "overtime" in any letter
        // case and that point still has a pending approval request.
        weekModel.HasPendingOvertimeRequests = weekTimeEntries?.TimeEntries?.Any(x => x.TimeEntryPoints.Where(a => a.Comment?.ToLower().Contains("overtime") == true).Any(y => y.HasPendingApprovalRequest)) == true;

        // A failed settings read only turns off the utilization rate instead of failing the whole
        // week. The setting counts only when its value is exactly the string "True".
        try
        {
            var user = await this.AuthorizedUser.GetUser();
            var settings = await this.Proxies.Users.GetUserSettingsAsync(user.UserId, UserSettings.CALCULATE_CHECK_IN_UTILIZATION_RATE);
            weekModel.CalculateUtilizationRate = settings?.SettingsArray != null && settings[UserSettings.CALCULATE_CHECK_IN_UTILIZATION_RATE] == "True";
        }
        catch
        {
            weekModel.CalculateUtilizationRate = false;
        }

        weekModel.PastDueUnlockedWeeksCount = await this.Proxies.CheckIn.GetPastDueUnlockedWeeksCountAsync(weekDate);
        return weekModel;
    }

    [HttpPost]
    public async Task<DayModel> GetDayModel(int? accountId, DateTime date)
    {
        // Gets the entries between the start and the end of the given date, for the given account.
        var dayTimeEntries = await this.Proxies.CheckIn.GetTimeEntriesAsync(accountId: accountId, startDate: date.GetDayStart(), endDate: date.GetDayEnd());
        if (dayTimeEntries?.TimeEntries != null)
        {
            dayTimeEntries.TimeEntries = dayTimeEntries.TimeEntries.Select(FilterDeclinedPoints).Where(x => x.TimeEntryPoints.Any()).ToArray();
        }

        // Looks up the lunch reserve by the start of that day.
        var dayLunch = await this.lunchController.GetLunchReserveByDate(accountId, date.GetDayStart());

        return dayTimeEntries.GetDayModel(dayLunch, date);
    }

    /// <summary>
    /// Builds one TotalModel for each employee who is reported, plus each deleted peer who still
    /// has entries in the week, along with counts of locked and not locked users.
    /// </summary>
    [HttpPost]
    public async Task<TotalModelUi> GetTotalModel(DateTime totalDate)
    {
        var user = await this.AuthorizedUser.GetUser();

        var policy = await this.userSettingsService.GetUserSettings<CheckInPolicyUi>(user.UserId, UserSettings.CHECK_IN_POLICY);
        // Falls back to Monday when there is no policy or the stored value is not a defined
        // DayOfWeek. Example: a stored value of 9 gives Monday. This start day is used only for
        // the lock and approval queries; the entries themselves are still fetched Monday to
        // Sunday.
        var workWeekStartsOn = policy?.WorkWeekStartsOn ?? DayOfWeek.Monday;
        var startDay = Enum.IsDefined(typeof(DayOfWeek), workWeekStartsOn)
            ? (int)workWeekStartsOn
            : (int)DayOfWeek.Monday;

        var totalModelUis = new List<TotalModel>();
        // Materialized as a list so that deleted peers can be appended below.
        var exchangeAccounts = (await this.Proxies.Users.GetEmployeesIncludedInEmployeeReportFromPartnerOrgAsync()).ToList();
        var systemMembers = await this.Proxies.ConnectWise.GetAllSystemMembersLightAsync();

        var total = await this.Proxies.CheckIn.GetTotalTimeEntriesAsync(startDate: totalDate.MondayStart(), endDate: totalDate.SundayEnd());
        var deletedPeers = await this.Proxies.Users.GetDeletedPeersAsync();
        if (total?.TimeEntries != null)
        {
            total.TimeEntries = total.TimeEntries.Select(FilterDeclinedPoints).Where(x => x.TimeEntryPoints.Any()).ToArray();

            // A deleted peer is kept only if it has entries in the week. Local entries are matched
            // by AccountId when it is positive and by email otherwise. ConnectWise time or PTO
            // entries are matched through the system member found by email.
            foreach (var deletedPeer in deletedPeers)
            {
                var hasTimeEntries = total.TimeEntries.Any(x => deletedPeer.AccountId > 0 ? x.AccountId == deletedPeer.AccountId : x.UserPrincipalName == deletedPeer.Email);
                var hasConnectWiseEntries = false;

                if (!string.IsNullOrEmpty(deletedPeer.Email))
                {
                    var systemMember = systemMembers.FirstOrDefault(x => string.Equals(x.Email, deletedPeer.Email, StringComparison.InvariantCultureIgnoreCase));
                    if (systemMember != null)
                    {
                        hasConnectWiseEntries = total.ConnectWiseTimeEntries?.Any(x => string.Equals(x.Identifier, systemMember.Identifier, StringComparison.InvariantCultureIgnoreCase)) == true ||
                                               total.ConnectWisePTOTimeEntries?.Any(x => string.Equals(x.Identifier, systemMember.Identifier, StringComparison.InvariantCultureIgnoreCase)) == true;
                    }
                }

                if (hasTimeEntries || hasConnectWiseEntries)
                {
                    // When the deleted peer has no AccountId, the account id is taken from its
                    // first local entry with a matching email. If that entry is missing, the id
                    // stays null.
                    var accountId = deletedPeer.AccountId == 0
                        ? total.TimeEntries.FirstOrDefault(x => x.UserPrincipalName == deletedPeer.Email)?.AccountId
                        : deletedPeer.AccountId;

                    var byPeerId = exchangeAccounts.FirstOrDefault(x => x.PeerId == deletedPeer.PeerId);
                    var byAccountId = accountId > 0 ? exchangeAccounts.FirstOrDefault(x => x.AccountId == accountId) : null;
                    var byEmail = !string.IsNullOrEmpty(deletedPeer.Email)
                        ? exchangeAccounts.FirstOrDefault(x => string.Equals(x.UserPrincipalName, deletedPeer.Email, StringComparison.InvariantCultureIgnoreCase))
                        : null;

                    // The peer is added only if no existing account matches by peer id, account id
                    // or email, so an employee who is still listed is not duplicated.
                    if (byPeerId == null && byAccountId == null && byEmail == null)
                    {
                        exchangeAccounts.Add(new ExchangeAccount
                        {
                            UserPrincipalName = deletedPeer.Email!,
                            AccountId = accountId ?? 0,
                            PeerId = deletedPeer.PeerId,
                            AccountName = deletedPeer.Identifier,
                            IsDeleted = true
                        });
                    }
                }
            }
        }

        // Drops every account without a positive AccountId. This includes deleted peers whose
        // account id could not be resolved, even if they had ConnectWise entries.
        exchangeAccounts = [.. exchangeAccounts.Where(x => x.AccountId > 0)];
        // The order of this array matters, because the lock statuses come back as a bool array
        // that is read by position.
        var accountIds = exchangeAccounts.Select(x => x.AccountId).ToArray();

        var lockedWeekStatuses = await this.Proxies.CheckIn.GetLockedWeekStatusForEmployeesAsync(accountIds, totalDate, (DayOfWeek)startDay);
        var allWeekApprovalInfos = await this.Proxies.CheckIn.GetWeekApprovalInfoForEmployeesAsync(accountIds, totalDate, (DayOfWeek)startDay);
        var i = 0;
        foreach (ExchangeAccount exchangeAccount in exchangeAccounts)
        {
            // Position of this account in accountIds, used to read its entry in
            // lockedWeekStatuses.
            var index = i++;
            var systemMember = systemMembers.FirstOrDefault(x => x.Email.Equals(exchangeAccount.UserPrincipalName, StringComparison.InvariantCultureIgnoreCase));
            // Slices the week's totals down to this employee: local entries by AccountId,
            // ConnectWise entries by the member's identifier, and local approved PTO by PeerId.
            // The PTO slice is empty when there is no PeerId.
            var employeeTotal = new CheckInPeriod
            {
                TimeEntries = total?.TimeEntries?.Where(t => t.AccountId == exchangeAccount.AccountId).ToArray(),
                ConnectWiseTimeEntries = total?.ConnectWiseTimeEntries?.Where(t => t.Identifier == systemMember?.Identifier).ToArray(),
                ConnectWisePTOTimeEntries = total?.ConnectWisePTOTimeEntries?.Where(t => t.Identifier == systemMember?.Identifier).ToArray(),
                LocalApprovedPto = total?.LocalApprovedPto?.Where(p => exchangeAccount.PeerId.HasValue && p.UserId == exchangeAccount.PeerId.Value).ToArray() ?? Array.Empty<ApprovedPtoSpan>()
            };

            // The result is "-" when utilization is not calculated for this employee and null
            // otherwise.
            var utilizationRate = await this.GetUtilizationRateForEmployee(exchangeAccount.PeerId, exchangeAccount.IsDeleted);
            var rateType = string.Empty;
            // The rate type is read only for live employees with a PeerId. A lookup failure leaves
            // it empty, so the employee is not marked hourly.
            if (exchangeAccount != null && exchangeAccount.PeerId.HasValue && !exchangeAccount.IsDeleted)
            {
                try
                {
                    rateType = await this.usersController.GetUserRateType(exchangeAccount.PeerId.Value);
                }
                catch (Exception)
                {
                    rateType = string.Empty;
                }
            }

            var employee = new TalleRex.Core.WebPortal.Dto.Organizations.Organization.EmployeeUi
            {
                Email = exchangeAccount.UserPrincipalName,
                AccountName = exchangeAccount.AccountName,
                AccountId = exchangeAccount.AccountId,
                PeerId = exchangeAccount.PeerId,
                Identifier = string.Empty,
                IsDeleted = exchangeAccount.IsDeleted,
                IsHourlyRateType = rateType == "Hourly"
            };
            // The display name is chosen in this order: the ConnectWise member's name, then the
            // user record's name, then the account name for deleted peers or when the user lookup
            // throws. Accounts with neither a member nor a PeerId get no display name.
            if (systemMember != null)
            {
                employee.Identifier = systemMember.Identifier;
                employee.DisplayName = systemMember.FirstName + " " + systemMember.LastName;
            }
            else if (exchangeAccount.PeerId.HasValue)
            {
                try
                {
                    var userInfo = await this.Proxies.Users.GetUserByIdAsync(exchangeAccount.PeerId.Value);
                    if (userInfo != null)
                    {
                        employee.DisplayName = userInfo.FirstName + " " + userInfo.LastName;
                    }
                    else if (exchangeAccount.IsDeleted)
                    {
                        employee.DisplayName = exchangeAccount.AccountName;
                    }
                }
                catch (Exception)
                {
                    employee.DisplayName = exchangeAccount.AccountName;
                }
            }

            var totalModel = employeeTotal.GetTotalModel(employee, totalDate, utilizationRate);
            // Assumes the lock statuses come back in the same order and count as accountIds.
            var isWeekUnlocked = lockedWeekStatuses[index];
            totalModel.WeekUnlocked = isWeekUnlocked;
            totalModel.HasPendingOvertimeRequests = employeeTotal.TimeEntries?.Any(x => x.TimeEntryPoints.Where(a => a.Comment?.ToLower().Contains("overtime") == true).Any(y => y.HasPendingApprovalRequest)) == true;

            // Approval info is keyed by account id. An approver who cannot be loaded gives a fixed
            // message, a null approver gives an empty string, and ApprovedDate is copied either
            // way.
            if (allWeekApprovalInfos.TryGetValue(exchangeAccount.AccountId, out WeekApprovalInfo? approvalInfo))
            {
                if (approvalInfo.ApprovedBy.HasValue)
                {
                    try
                    {
                        var approver = await this.Proxies.Users.GetUserByIdAsync(approvalInfo.ApprovedBy.Value);
                        totalModel.ApprovedBy = approver != null ? $"{approver.FirstName} {approver.LastName}" : "";
                    }
                    catch (Exception)
                    {
                        totalModel.ApprovedBy = "User has been deleted";
                    }
                }
                totalModel.ApprovedDate = approvalInfo.ApprovedDate;
            }

            totalModelUis.Add(totalModel);
        }

        // The first count is the number of accounts with approval info and the second is the rest.
        // Example: 10 accounts with 4 approval records give (4, 6).
        var totalModelUi = new TotalModelUi
        {
            Totals = totalModelUis,
            LockedUsersCount = (allWeekApprovalInfos.Count, exchangeAccounts.Count - allWeekApprovalInfos.Count)
        };

        return totalModelUi;
    }

    [HttpPost]
    public async Task<byte[]> GetTotalModelExcelReport(DateTime startDate, DateTime endDate)
    {
        var totalModelExcelReport = await this.Proxies.CheckIn.GetTotalModelExcelReportAsync(startDate, endDate);
        return totalModelExcelReport;
    }

    /// <summary>
    /// Drops declined points before mapping, as the hours and week models do.
    /// </summary>
    [HttpPost]
    public async Task<TimeEntryUi?> GetTimeEntry(int timeEntryId)
    {
        var timeEntry = await this.Proxies.CheckIn.GetTimeEntryByIdAsync(timeEntryId);
        if (timeEntry == null)
        {
            return null;
        }

        timeEntry.TimeEntryPoints = timeEntry.TimeEntryPoints.Where(x => !x.HasDeclinedApprovalRequest).ToList();
        return timeEntry.ToTimeEntryUi();
    }

    /// <summary>
    /// Unlike GetTimeEntry, the points are mapped exactly as the proxy returns them.
    /// </summary>
    [HttpPost]
    public async Task<TimeEntryUi?> GetTimeEntryByDate(int? accountId, DateTime date)
    {
        var timeEntry = await this.Proxies.CheckIn.GetDefaultTimeEntryAsync(accountId, date.GetDayStart(), date.GetDayEnd());
        return timeEntry.ToTimeEntryUi();
    }

    [HttpPost]
    public async Task<List<CustomerUi>> GetAllCustomers()
    {
        var customers = await this.Proxies.CheckIn.GetCustomersAsync();
        // Falls back to an empty list when the mapping gives no list.
        return customers.ToList(WebMapper.ToCustomerUi) ?? [];
    }

    /// <summary>
    /// Only one customer can be chosen, stored as a one-item list or null. Site must be set,
    /// because casting a null nullable value throws. The client IP is taken from the request, not
    /// from the model.
    /// </summary>
    [HttpPost]
    public async Task<TimeEntryUi> AddCheckIn(int? accountId, AddCheckInModel model)
    {
        var checkIn = new AddCheckIn
        {
            Customers = model.Customer == null ? null : [model.Customer.Id],
            Tickets = model.Tickets.ToList(),
            Site = (int)model.Site!,
            Comment = model.Comment,
            StartDate = model.StartDate,
            LunchStartDate = model.LunchStartDate,
            LunchEndDate = model.LunchEndDate,
            IpAddress = this.GetClientIP(),
            EditMode = model.EditMode,
        };

        // The proxy's result is mapped back so the caller sees the entry as stored.
        var result = await this.Proxies.CheckIn.CheckInAsync(accountId, checkIn);
        return result.ToTimeEntryUi();
    }

    [HttpPost]
    public async Task CheckOut()
    {
        // Checks out without an account id, unlike AddCheckIn, which forwards one.
        await this.Proxies.CheckIn.CheckOutAsync(null);
    }

    [HttpPost]
    public async Task EditTimeEntry(TimeEntryUi model)
    {
        // Converts the UI model back to a TimeEntry before sending it to the proxy.
        var timeEntry = model.ToTimeEntry();
        await this.Proxies.CheckIn.EditTimeEntryAsync(timeEntry);
    }

    [HttpPost]
    public async Task DeleteTimeEntry(int id)
    {
        await this.Proxies.CheckIn.DeleteTimeEntryAsync(id);
    }

    [HttpPost]
    public async Task<TicketUi[]> GetTickets(int customerId)
    {
        var tickets = await this.Proxies.CheckIn.GetTicketsAsync(customerId);
        return tickets.Select(x => new TicketUi { Id = x.Id, Summary = x.Summary }).ToArray();
    }

    [HttpPost]
    public async Task AddTimeEntryPoint(TimeEntryPointUi checkPoint)
    {
        // Any IP address sent by the client is replaced with the IP taken from the request.
        var timeEntryPoint = checkPoint.ToTimeEntryPoint();
        timeEntryPoint.IpAddress = this.GetClientIP();
        await this.Proxies.CheckIn.AddTimeEntryPointAsync(timeEntryPoint);
    }

    /// <summary>
    /// Adds a check-in point at the current time and returns the recomputed hours model, or null if
    /// the entry does not exist.
    /// </summary>
    [HttpPost]
    public async Task<TimeEntryHoursModel?> CheckInFromLunch(int timeEntryId)
    {
        var entry = await this.Proxies.CheckIn.GetTimeEntryByIdAsync(timeEntryId);
        if (entry == null)
        {
            return null;
        }

        // Despite the variable name, this takes the earliest check-in point, so the customers and
        // tickets of the first check-in carry over after lunch.
        var lastActivePoint = entry?.TimeEntryPoints.Where(p => p.Type == TimeEntryPointType.CheckIn).OrderBy(p => p.Date).FirstOrDefault();
        var timeEntryPoint = new TimeEntryPoint
        {
            TimeEntryId = timeEntryId,
            Date = DateTimeOffset.Now,
            Type = TimeEntryPointType.CheckIn,
            IpAddress = this.GetClientIP(),
            Customers = lastActivePoint?.Customers ?? new List<CheckInCustomer>(),
            Tickets = lastActivePoint?.Tickets ?? new List<CheckInTicket>()
        };

        await this.Proxies.CheckIn.AddTimeEntryPointAsync(timeEntryPoint);
        // Reloads the model by id, so the lunch just ended gets a closing point and IsOnTheLunch
        // is no longer set.
        var result = await this.GetTimeEntryHoursModel(null, timeEntryId);
        return result;
    }

    [HttpPost]
    public async Task DeleteTimeEntryPoint(int id)
    {
        await this.Proxies.CheckIn.DeleteTimeEntryPointAsync(id);
    }

    [HttpPost]
    public async Task ApproveTimeEntryPoint(int[] ids)
    {
        await this.Proxies.CheckIn.ApproveTimeEntryPointAsync(ids);
    }

    [HttpPost]
    public async Task DeclineTimeEntryPoint(int[] ids)
    {
        await this.Proxies.CheckIn.DeclineTimeEntryPointAsync(ids);
    }

    [HttpPost]
    public async Task ApproveChildRequest(int childRequestId)
    {
        await this.Proxies.CheckIn.ApproveChildRequestAsync(childRequestId);
    }

    [HttpPost]
    public async Task DeclineChildRequest(int childRequestId)
    {
        await this.Proxies.CheckIn.DeclineChildRequestAsync(childRequestId);
    }

    [HttpPost]
    public async Task<string> GetUserNameByAccountId(int accountId)
    {
        var account = await this.Proxies.Organizations.GetAccountByIdAsync(accountId);
        // Formats the result as "DisplayName (UserPrincipalName)".
        return $"{account.DisplayName} ({account.UserPrincipalName})";
    }

    [HttpPost]
    public async Task<string?> GetEmployeeByAccountId(int accountId)
    {
        var employee = await this.Proxies.ConnectWise.GetSystemMemberByExchangeAccountIdAsync(accountId);
        if (employee == null)
        {
            return null;
        }

        // Uses the member identifier only when both the first and last name are empty.
        return string.IsNullOrEmpty(employee.FirstName) && string.IsNullOrEmpty(employee.LastName) ?
            employee.Identifier :
            $"{employee.FirstName} {employee.LastName}";
    }

    [HttpPost]
    public async Task LockWeekForEmployees(int[] employeeIds, DateTime weekDate)
    {
        await this.Proxies.CheckIn.LockWeekForEmployeesAsync(employeeIds, weekDate);
    }

    [HttpPost]
    public async Task UnlockWeekForEmployees(int[] employeeIds, DateTime weekDate)
    {
        await this.Proxies.CheckIn.UnlockWeekForEmployeesAsync(employeeIds, weekDate);
    }

    [HttpPost]
    public async Task LockMyWeek(DateTime weekDate)
    {
        await this.Proxies.CheckIn.LockMyWeekAsync(weekDate);
    }

    [HttpPost]
    public async Task LockMyWeekWithRequest(LockWeekRequest request)
    {
        var webRequest = request.ToLockWeekRequest();
        await this.Proxies.CheckIn.LockMyWeekWithRequestAsync(webRequest);
    }

    [HttpPost]
    public async Task UnlockMyWeek(DateTime weekDate)
    {
        await this.Proxies.CheckIn.UnlockMyWeekAsync(weekDate);
    }

    [HttpPost]
    public async Task<bool> CheckIfWeekIsUnlockedForUser(int? accountId, DateTime weekDate)
    {
        var isUnlocked = await this.Proxies.CheckIn.CheckIfWeekIsUnlockedForUserAsync(accountId, weekDate);
        return isUnlocked;
    }

    /// <summary>
    /// ActionName keeps the "Async" suffix in the route, which ASP.NET Core would otherwise trim
    /// from the action name by default.
    /// </summary>
    [HttpPost, ActionName(nameof(GetLockedWeekStatusForEmployeesAsync))]
    public async Task<bool[]> GetLockedWeekStatusForEmployeesAsync(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay)
    {
        var result = await this.Proxies.CheckIn.GetLockedWeekStatusForEmployeesAsync(employeeIds, weekDate, startOfWeekDay);
        return result;
    }

    [HttpPost, ActionName(nameof(GetWeekApprovalInfoForEmployeesAsync))]
    public async Task<Dictionary<int, WeekApprovalInfoUi>?> GetWeekApprovalInfoForEmployeesAsync(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay)
    {
        var result = await this.Proxies.CheckIn.GetWeekApprovalInfoForEmployeesAsync(employeeIds, weekDate, startOfWeekDay);
        // Returns an empty dictionary instead of null when the proxy returns nothing.
        return result?.ToDictionary(x => x.Key, x => WebMapper.ToWeekApprovalInfoUi(x.Value)) ?? [];
    }

    [HttpPost]
    public async Task<TablePagedDataUi<CheckInTrackingHistoryUi>> GetCheckInTrackingHistory(DataQueryOptionsUi dataQueryOptionsUi)
    {
        // Converts the UI paging and filter options into the proxy's query options, and maps each
        // returned item back to its UI form.
        DataQueryOptions dataQueryOptions = dataQueryOptionsUi.ToDataQueryOptions();
        var items = await this.Proxies.CheckIn.GetCheckInTrackingHistoryAsync(dataQueryOptions);
        return items.ToTablePagedDataUi(WebMapper.ToCheckInTrackingHistoryUi);
    }

    [HttpPost]
    public async Task<int[]> GetAuthorizers()
    {
        var user = await this.AuthorizedUser.GetUser();
        var settings = await this.userSettingsService.GetUserSettings<CheckInPolicyUi>(user.UserId, UserSettings.CHECK_IN_POLICY);
        // Returns the authorizer ids stored in the current user's check-in policy.
        return settings.Authorizers;
    }

    [HttpPost]
    public async Task<TablePagedDataUi<CheckInApprovalHistoryItemUi>> GetApprovalHistoryItems(CheckInApprovalRequestFilters filters)
    {
        // Converts the UI filters to the proxy's filter type, then maps the paged results.
        var webFilters = filters.ToApprovalRequestFilters();
        var items = await this.Proxies.CheckIn.GetApprovalHistoryItemsAsync(webFilters);
        return items.ToTablePagedDataUi(WebMapper.ToCheckInApprovalHistoryItemUi);
    }

    [HttpPost]
    public async Task<CheckInApprovalRequestDetailUi?> GetApprovalRequestDetail(int headRequestId)
    {
        var requestDetail = await this.Proxies.CheckIn.GetApprovalRequestDetailAsync(headRequestId);
        return WebMapper.ToCheckInApprovalRequestDetailUi(requestDetail);
    }

    [HttpPost]
    public async Task<byte[]> GetCheckInTrackingHistoryExcelReport()
    {
        var result = await this.Proxies.CheckIn.GetCheckInTrackingHistoryExcelReportAsync();
        return result;
    }

    /// <summary>
    /// Returns "-" when utilization is not calculated: for a deleted peer, for a live peer whose
    /// setting is not "True", or when the settings read throws. Otherwise it returns null,
    /// including when there is no PeerId and the peer is not deleted.
    /// </summary>
    private async Task<string?> GetUtilizationRateForEmployee(int? peerId, bool isDeleted = false)
    {
        try
        {
            if (peerId.HasValue && !isDeleted)
            {
                var photoSettings = await this.Proxies.Users.GetUserSettingsAsync(peerId.Value, UserSettings.CALCULATE_CHECK_IN_UTILIZATION_RATE);
                var calculateUtilization = photoSettings?.SettingsArray != null && photoSettings[UserSettings.CALCULATE_CHECK_IN_UTILIZATION_RATE] == "True";
                if (!calculateUtilization)
                {
                    return "-";
                }
            }
            else if (isDeleted)
            {
                return "-";
            }
        }
        catch
        {
            return "-";
        }

        return null;
    }

    /// <summary>
    /// Changes the entry in place and returns the same object, so it can be used in Select. A null
    /// point list is left null.
    /// </summary>
    private static TimeEntry FilterDeclinedPoints(TimeEntry entry)
    {
        if (entry.TimeEntryPoints != null)
        {
            entry.TimeEntryPoints = entry.TimeEntryPoints.Where(p => !p.HasDeclinedApprovalRequest).ToList();
        }

        return entry;
    }

    [HttpPost]
    public async Task<List<MissedCheckoutDateUi>> GetMissedCheckoutDates()
    {
        var dates = await Proxies.CheckIn.GetMissedCheckoutDatesAsync();
        // Each missed date becomes an edit link whose check-in date query value is written as an
        // invariant-culture day string.
        return dates.Select(d => new MissedCheckoutDateUi
        {
            Date = d.DateTime,
            EditUrl = UrlInfo.BuildUrl(Control.CheckIn_Edit, queryParams: new QueryParams
            {
                { QueryParam.CheckIn_Date, d.DateTime.ToInvariantDayString() }
            })
        }).ToList();
    }

    /// <summary>
    /// Access comes back as flags, and the requested mode must be among them. With no mode given,
    /// Read is checked.
    /// </summary>
    private async Task<bool> HasCheckInPermission(PeerPerm accessType, RoleAccessTypeUi mode = RoleAccessTypeUi.Read)
    {
        var user = await this.AuthorizedUser.GetUser();
        var access = await this.peerRoleService.GetPermAccess(user, accessType);
        return access.HasFlag(mode);
    }

    /// <summary>
    /// Reads the policy from the current user's settings on every call, with no caching between
    /// actions.
    /// </summary>
    private async Task<CheckInPolicyUi> GetCheckInPolicyInternal()
    {
        var user = await this.AuthorizedUser.GetUser();
        var policy = await this.userSettingsService.GetUserSettings<CheckInPolicyUi>(user.UserId, UserSettings.CHECK_IN_POLICY);
        return policy;
    }

    private async Task<bool> IsCheckInAdmin(CheckInPolicyUi policy)
    {
        var user = await this.AuthorizedUser.GetUser();
        // User id 1 counts as a check-in admin whatever the policy's administrator list holds.
        return user.UserId == 1 || policy.Administrators.Contains(user.UserId);
    }
}
