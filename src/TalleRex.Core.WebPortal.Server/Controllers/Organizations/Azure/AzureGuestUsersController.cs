/*
 * Exposes authorized HTTP endpoints for the guest users of an organization's Azure AD tenant:
 * paged listing, invitations, display-name and enabled-state changes, single and bulk removal,
 * expiration edits, redirect-page lookup and a scheduled or one-off guest-users report. Most
 * actions forward their arguments to Proxies.MicrosoftOnline, formatting object ids as hyphenated
 * GUID strings. The bulk actions process users one by one and return only the failures. Both
 * report actions run EnsureNotificationGroupSendingPermission first and then build the
 * ScheduleInfo through CreateGuestUsersReportTask, so a permission failure stops before anything
 * reaches the scheduler.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.GuestUsers;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using NodaTime;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Azure;

[Route("api/Organizations/Azure/[controller]/[action]")]
[ApiController]
[Authorize]
public class AzureGuestUsersController : ControllerBaseExt, IAzureGuestUsersController
{
    /// <summary>
    /// Read only in GetGuestUser, as the "now" that expiration times are measured against.
    /// </summary>
    private readonly IClock _clock;
    /// <summary>
    /// Consulted only when a report model names notification groups.
    /// </summary>
    private readonly PeerRoleService _peerRoleService;

    public AzureGuestUsersController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IClock clock, PeerRoleService peerRoleService)
        : base(proxies, authorizedUser)
    {
        _clock = clock;
        _peerRoleService = peerRoleService;
    }

    [HttpPost]
    public async Task<TablePagedDataUi<GuestUserUi>> GetGuestUsersPaged(GuestUsersTablePagedFilter filter)
    {
        // Null filter text becomes an empty string before it reaches the proxy.
        string filterValue = filter.FilterValue ?? "";
        string searchColumn = filter.FilterColumn ?? "";

        // The proxy receives a row offset, not a page number: PageIndex 2 with PageSize 25 skips
        // 50 rows and asks for 25.
        var guestUsers = await Proxies.MicrosoftOnline.GetGuestUsersPagedAsync(filter.OrgItemId, WebMapper.MapEnum<NoLoginFilter>(filter.NoLoginFilter),
            searchColumn, filterValue, filter.OrderBy, filter.PageIndex * filter.PageSize, filter.PageSize);

        var resultPage = new List<GuestUserUi>();

        foreach (var user in guestUsers.GuestUsersPage)
        {
            resultPage.Add(WebMapper.ToGuestUserUi(user));
        }

        // Data holds only the mapped page, while Total carries the proxy's RecordsCount.
        var pagedResult = new TablePagedDataUi<GuestUserUi>
        {
            Data = resultPage.ToArray(),
            Total = guestUsers.RecordsCount
        };

        return pagedResult;
    }

    [HttpPost]
    public async Task InviteGuestUser(int orgItemId, InviteGuestUserUi? guestUser)
    {
        // A missing body returns normally without sending an invitation and without reporting an
        // error.
        if (guestUser == null)
        {
            return;
        }

        // The redirect URL is the portal's public base URL combined with the guest redirect page
        // route for this organization.
        var publicUrl = await PortalAddress.PublicBaseUrlAsync(Request);
        var guestRedirectPageUrl = UrlInfo.BuildUrl(Control.GuestUserRedirectPage, null, null, orgItemId);
        var redirectUrl = StringHelper.CombineUrl(publicUrl, guestRedirectPageUrl);

        // When no expiration is given, 0 is passed to the proxy as the validity period.
        var validityPeriod = 0;

        if (guestUser.ExpirationTimeInDays != null)
        {
            validityPeriod = guestUser.ExpirationTimeInDays.Value;
        }

        await Proxies.MicrosoftOnline.InviteGuestUserAsync(orgItemId, guestUser.EmailAddress, guestUser.InviteMessage, validityPeriod, redirectUrl, guestUser.DisplayName);
    }

    [HttpPost]
    public async Task SetGuestUserDisplayName(int itemId, string objectId, string displayName)
    {
        await Proxies.MicrosoftOnline.SetGuestUserDisplayNameAsync(itemId, objectId, displayName);
    }

    [HttpPost]
    public async Task SetGuestUserState(int orgItemId, string userPrincipalName, Guid objectId, bool disable)
    {
        // The proxy takes an enable flag, so the request's disable flag is inverted: disable=true
        // sends false.
        await Proxies.MicrosoftOnline.SetO365UserEnablingByUpnAsync(orgItemId, userPrincipalName, objectId.ToString("D", CultureInfo.InvariantCulture), disable == false);
    }

    [HttpPost]
    public async Task<BulkResult[]> DeleteGuestUsers(GuestUserUi[] selectedUsers, int orgItemId)
    {
        // Only failures are added, so an empty array means every user was processed without an
        // exception; a failure does not stop the loop, and StatusCode holds the exception message.
        var result = new List<BulkResult>();
        foreach (var user in selectedUsers)
        {
            try
            {
                await Proxies.MicrosoftOnline.RemoveGuestUserAsync(orgItemId, user.UserPrincipalName, user.ObjectId.ToString("D", CultureInfo.InvariantCulture));
            }
            catch (Exception ex)
            {
                result.Add(new BulkResult { UserName = user.DisplayName, StatusCode = ex.Message });
            }
        }

        return [.. result];
    }

    [HttpPost]
    public async Task<BulkResult[]> DisableGuestUsers(GuestUserUi[] selectedUsers, int orgItemId)
    {
        // Same per-user failure collection as DeleteGuestUsers, with the enable flag fixed to
        // false.
        var result = new List<BulkResult>();
        foreach (var user in selectedUsers)
        {
            try
            {
                await Proxies.MicrosoftOnline.SetO365UserEnablingByUpnAsync(orgItemId, user.UserPrincipalName, user.ObjectId.ToString("D", CultureInfo.InvariantCulture), false);
            }
            catch (Exception ex)
            {
                result.Add(new BulkResult { UserName = user.DisplayName, StatusCode = ex.Message });
            }
        }

        return [.. result];
    }

    [HttpPost]
    public async Task<BulkResult[]> EnableGuestUsers(GuestUserUi[] selectedUsers, int orgItemId)
    {
        // Same per-user failure collection, with the enable flag fixed to true.
        var result = new List<BulkResult>();
        foreach (var user in selectedUsers)
        {
            try
            {
                await Proxies.MicrosoftOnline.SetO365UserEnablingByUpnAsync(orgItemId, user.UserPrincipalName, user.ObjectId.ToString("D", CultureInfo.InvariantCulture), true);
            }
            catch (Exception ex)
            {
                result.Add(new BulkResult { UserName = user.DisplayName, StatusCode = ex.Message });
            }
        }

        return [.. result];
    }

    [HttpPost]
    public async Task<EditGuestUserUi> GetGuestUser(int orgItemId, Guid objectId)
    {
        // Guid.ToString() with no format yields the same hyphenated "D" form used by the other
        // actions.
        var user = await Proxies.MicrosoftOnline.GetGuestUserAsync(orgItemId, objectId.ToString());

        var guest = new EditGuestUserUi()
        {
            ObjectId = user.ObjectId,
            DisplayName = user.DisplayName,
            EmailAddress = user.EmailAddress,
            IsExpirationDefined = user.ExpirationTime != null
        };

        if (guest.IsExpirationDefined)
        {
            // Remaining days are the expiration converted to UTC minus the clock's current
            // instant, rounded to the nearest integer by Convert.ToInt32, with halves going to the
            // even number: 3.6 days gives 4, 2.5 gives 2, and a past expiration gives a negative
            // count.
            guest.ExpirationTimeInDays = Convert.ToInt32(user.ExpirationTime!.Value.ToUniversalTime().Subtract(_clock.GetCurrentInstant().ToDateTimeUtc()).TotalDays);
        }

        return guest;
    }

    [HttpPost]
    public async Task RemoveGuestUser(int orgItemId, string userPrincipalName, Guid objectId)
    {
        // Unlike DeleteGuestUsers, an exception from the proxy propagates to the caller instead of
        // being collected.
        await Proxies.MicrosoftOnline.RemoveGuestUserAsync(orgItemId, userPrincipalName, objectId.ToString());
    }

    [HttpPost]
    public async Task UpdateGuestUserExpirationTime(int orgItemId, Guid objectId, int expirationTimeInDays)
    {
        await Proxies.MicrosoftOnline.UpdateGuestUserExpirationTimeAsync(orgItemId, objectId.ToString(), expirationTimeInDays);
    }

    /// <summary>
    /// [AllowAnonymous] overrides the class-level [Authorize], so this action answers requests that
    /// have no signed-in user; it reads settings through the OrganizationsNoSecure proxy.
    /// </summary>
    [HttpPost]
    [AllowAnonymous]
    public async Task<string> GetGuestUsersRedirectPage(int orgItemId)
    {
        var orgSettings = await Proxies.OrganizationsNoSecure.GetOrganizationO365SettingsAsync(orgItemId);
        string? redirectPage = orgSettings.GuestUsersRedirectPage;

        // An organization-specific page takes precedence; a null or empty value falls back to the
        // guests redirect page in the branding policy.
        if (string.IsNullOrEmpty(redirectPage))
        {
            var brantingSettings = await Proxies.Auth.GetBrandingPolicyAsync();
            return brantingSettings[TalleRex.EnterpriseServer.Base.Users.UserSettings.BRANDING_POLICY_GUESTS_REDIRECT_PAGE];
        }

        return redirectPage;
    }

    [HttpPost]
    public async Task<ReportScheduleModel> GetGuestUsersReportScheduleTask(int orgItemId, int packageId)
    {
        // The existing schedule is found by the report task id together with the organization
        // parameter; task may be null, and the null-conditional chain then leaves Email empty.
        var task = await new ScheduleService(Proxies).GetSchedule(orgItemId, packageId, ScheduleTaskParamters.GuestUsersReportTask.ScheduleTaskId, ScheduleTaskParamters.GuestUsersReportTask.OrganizationIdParameter);
        var model = new ScheduleService(Proxies).GetReportSchedule(task);
        model.Email = task?.Parameters?.FirstOrDefault(p => p.ParameterId == ScheduleTaskParamters.GuestUsersReportTask.EmailParameter)?.ParameterValue ?? string.Empty;

        return model;
    }

    [HttpPost]
    public async Task SaveScheduleGuestUsersReport(int orgItemId, int packageId, ReportScheduleModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        // The permission check runs before any schedule is added, updated or deleted.
        await EnsureNotificationGroupSendingPermission(model);

        if (model.EnableSchedule)
        {
            var task = CreateGuestUsersReportTask(orgItemId, packageId, model);
            // A ScheduleId of 0 marks a schedule not yet stored, so it is added; any other id
            // updates the existing schedule.
            if (task.ScheduleId == 0)
            {
                await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(task);
            }
            else
            {
                await new ScheduleService(Proxies).UpdateScheduleWithNoRestrictions(task);
            }
        }
        else
        {
            // Turning the schedule off deletes it by the model's ScheduleId instead of saving a
            // disabled entry.
            await Proxies.Scheduler.DeleteScheduleWithNoRestrictionsAsync(model.ScheduleId);
        }
    }

    [HttpPost]
    public async Task SendGuestUsersReport(int orgItemId, int packageId, ReportScheduleModel model)
    {
        ArgumentNullException.ThrowIfNull(model);

        await EnsureNotificationGroupSendingPermission(model);

        // The caller's timing is overwritten with a one-off run whose start is a minute in the
        // past, and the week and month day are given fixed values. Because the type is Once,
        // CreateGuestUsersReportTask marks the schedule for removal after it runs.
        model.ScheduleType = ScheduleTypeUi.Once;
        model.StartTime = DateTimeOffset.Now.AddMinutes(-1.0);
        model.WeekDay = ScheduleWeekDaysUi.Monday;
        model.MonthDay = 1;

        var task = CreateGuestUsersReportTask(orgItemId, packageId, model);
        await Proxies.Scheduler.AddScheduleWithNoRestrictionsAsync(task);
    }

    private async Task EnsureNotificationGroupSendingPermission(ReportScheduleModel model)
    {
        // A null or empty group list skips the check, so reports addressed only to Email need no
        // extra permission.
        if (model.NotificationGroupIds is not null && model.NotificationGroupIds.Length > 0)
        {
            var allowed = await _peerRoleService.HasPerm(PeerPerm.NotificationGroupSending);
            if (!allowed)
            {
                // Thrown when the caller lacks NotificationGroupSending while groups are
                // requested.
                throw new ForbiddenAccessException(PeerPerm.NotificationGroupSending);
            }
        }
    }

    /// <summary>
    /// Builds the scheduler record for the report task. A missing schedule type falls back to Once
    /// and a missing weekday to Monday. The UI weekday enum is cast to ScheduleWeekDays by numeric
    /// value. The fixed From/To times span one whole day on a constant date, and NextRun is set a
    /// minute in the past.
    /// </summary>
    private static ScheduleInfo CreateGuestUsersReportTask(int orgItemId, int packageId, ReportScheduleModel model)
    {
        var task = new ScheduleInfo()
        {
            ScheduleId = model.ScheduleId,
            PackageId = packageId,
            TaskId = ScheduleTaskParamters.GuestUsersReportTask.ScheduleTaskId,
            ScheduleName = $"Send GuestUsersReportTask: {orgItemId}",
            ScheduleTypeId = model.ScheduleType.HasValue ? model.ScheduleType.Value.ToString() : ScheduleType.Once.ToString(),
            FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
            ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
            Interval = 3600,
            StartTime = model.StartTime,
            NextRun = DateTime.Now.AddMinutes(-1.0),
            MaxExecutionTime = 28800,
            Priority = SchedulePriority.Normal,
            Enabled = true,
            MonthDay = model.MonthDay,
            WeekDays = model.WeekDay.HasValue ? (ScheduleWeekDays)model.WeekDay.Value : ScheduleWeekDays.Monday,
            HistoriesNumber = 0,
            NotificationGroupIds = model.NotificationGroupIds
        };

        var emailParameter = new ScheduleTaskParameterInfo
        {
            TaskId = ScheduleTaskParamters.GuestUsersReportTask.ScheduleTaskId,
            DataType = ScheduleTaskParameterType.String,
            ParameterId = ScheduleTaskParamters.GuestUsersReportTask.EmailParameter,
            ParameterValue = model.Email
        };

        var orgParameter = new ScheduleTaskParameterInfo
        {
            TaskId = ScheduleTaskParamters.GuestUsersReportTask.ScheduleTaskId,
            DataType = ScheduleTaskParameterType.String,
            ParameterId = ScheduleTaskParamters.GuestUsersReportTask.OrganizationIdParameter,
            ParameterValue = orgItemId.ToString(CultureInfo.InvariantCulture)
        };

        var removeScheduleAfterExecution = new ScheduleTaskParameterInfo
        {
            TaskId = ScheduleTaskParamters.GuestUsersReportTask.ScheduleTaskId,
            DataType = ScheduleTaskParameterType.Boolean,
            ParameterId = ScheduleTaskParamters.GuestUsersReportTask.RemoveScheduleAfterExecutionParameter
        };

        // The flag is "True" only for a Once schedule, or when no type is set and it defaults to
        // Once; Daily or Weekly yields "False", so recurring schedules stay in place.
        removeScheduleAfterExecution.ParameterValue = ((model.ScheduleType ?? ScheduleTypeUi.Once) == ScheduleTypeUi.Once).ToString(CultureInfo.InvariantCulture);

        // GetGuestUsersReportScheduleTask reads the email back from this list by EmailParameter,
        // and the organization parameter identifies which schedule belongs to this organization.
        task.Parameters = [emailParameter, orgParameter, removeScheduleAfterExecution];
        return task;
    }
}
