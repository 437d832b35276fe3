/*
 * Renders a calendar dashboard of Veeam backup report events, with a row of clickable metric
 * counts and a dialog that lists the devices behind a chosen metric. OnInitialized reads the view
 * type from the query string. OnInitializedAsync then loads the current user, the menu defaults
 * and either a fixed customer id or a customer dropdown, followed by the metric counts. The
 * calendar pulls events through GetEvents whenever it renders or is refreshed, and that call reads
 * the shared _viewType and _userId fields. Changing the view type or the customer refreshes the
 * calendar, and a customer change also reloads the metrics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using AntDesign.Charts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FullCalendar;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Veeam;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using ButtonComponent = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard
{
    [Layout(typeof(Shared.MainLayout))]
    [Authorize]
    [Route("/dashboards/veeam-backup-dashboard/index")]
    [Route("/organizations/organization/veeam-backup-dashboard/index")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// Injected services are assigned by the framework before any lifecycle method runs, which
        /// is why they are declared non-null with a null! initializer.
        /// </summary>
        [Inject] private NavigationManager NavManager { get; set; } = null!;

        [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;
        [Inject] private MenuSingleton Menu { get; set; } = null!;
        [Inject] private IJSRuntime JS { get; set; } = null!;

        [Inject] private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; } = null!;

        /// <summary>
        /// Captured by reference in BuildRenderTree and used by ShowNotification, so it is only
        /// valid after the first render.
        /// </summary>
        private NotificationSettings _notificationSettings = null!;

        /// <summary>
        /// Assigned only once BuildPageContent renders the calendar, which happens after
        /// _isInitialized becomes true.
        /// </summary>
        private FullCalendar? _fullCalendar;
        private bool _isLoading;
        /// <summary>
        /// Filled only in the top view, with an "All" entry keyed null ahead of the customers
        /// returned by the service.
        /// </summary>
        private DropdownItem<int?>[] _users = null!;
        /// <summary>
        /// Null when "All" is chosen in the top view; it is passed unchanged to every service call,
        /// so null asks for all customers.
        /// </summary>
        private int? _userId;
        private bool _isInitialized;
        /// <summary>
        /// Set when the menu user id is 0 or 1. It shows the customer dropdown and picks which
        /// control the event and metric URLs point to.
        /// </summary>
        private bool _isTopView;
        private MenuDefaults _menu = null!;
        private BackupReportViewTypeUi _viewType;
        private VeeamBackupMetric? _metrics;

        private ModalDialog _metricDetailsDialog = null!;
        /// <summary>
        /// Holds the metric whose details the dialog shows; BuildMetricDetails and GetMetricDetails
        /// produce nothing while it is null.
        /// </summary>
        private VeeamBackupMetricType? _selectedMetric;
        private ISimpleTable? _metricTable;

        /// <summary>
        /// Fed back from ScreenConnectButton through its ScreenConnectUrlChanged callback and used
        /// as the source of the hidden iframe.
        /// </summary>
        private string _screenConnectUrl = null!;
        private AuthUser? _currentUser;

        /// <summary>
        /// Bound from the reportType query value and parsed once in OnInitialized; later changes to
        /// the query are not read again.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "reportType")]
        public string? ReportType { set; get; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.VeeamBackupReport_Index);
            builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();

            builder.OpenComponent<NotificationSettings>(4);
            // A null _userId, as with "All" in the top view, reaches the notification settings as
            // 1.
            builder.AddComponentParameter(5, "UserId", _userId.GetValueOrDefault(1));
            builder.AddComponentReferenceCapture(6, value => _notificationSettings = (NotificationSettings)value);
            builder.CloseComponent();

            builder.OpenComponent<ModalDialog>(7);
            // Runs OnMetricDetailsClosed so the selected metric is cleared whenever the dialog
            // closes.
            builder.AddComponentParameter(8, "OnClosed", EventCallback.Factory.Create(this, OnMetricDetailsClosed));
            builder.AddComponentParameter(9, "ShowOkButton", false);
            builder.AddComponentParameter(10, "Title", LocalizationHelper.Localize(this, "MetricDetails", null));
            builder.AddAttribute(11, "ChildContent", (RenderFragment)BuildMetricDetails);
            builder.AddComponentReferenceCapture(12, value => _metricDetailsDialog = (ModalDialog)value);
            builder.CloseComponent();

            // Hidden iframe whose src follows _screenConnectUrl. When a ScreenConnectButton
            // reports a new URL, the callback re-renders this component and the iframe loads that
            // URL.
            builder.OpenElement(13, "iframe");
            builder.AddAttribute(14, "style", "display: none");
            builder.AddAttribute(15, "src", _screenConnectUrl);
            builder.CloseElement();
        }

        private void BuildPageContent(RenderTreeBuilder builder)
        {
            // Shows a spinner until OnInitializedAsync finishes. If initialization throws, the
            // flag stays false and the spinner stays in place.
            if (!_isInitialized)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "d-flex flex-row pb-3");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "width: 250px");
            builder.OpenComponent<FormGroup>(5);
            builder.AddComponentParameter(6, "Class", "text-nowrap");
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(group =>
            {
                group.AddContent(0, LocalizationHelper.Localize(this, "View Type:", null));
                group.AddMarkupContent(1, " ");
                group.OpenComponent<DropdownEnum<BackupReportViewTypeUi>>(2);
                group.AddComponentParameter(3, "Class", "ml-2 d-inline");
                // The dropdown works with a nullable enum, so the current value is cast to match.
                // OnViewTypeChanged ignores a null selection.
                group.AddComponentParameter(4, "Value", (BackupReportViewTypeUi?)_viewType);
                group.AddComponentParameter(5, "ValueChanged",
                    EventCallback.Factory.Create<BackupReportViewTypeUi?>(this, OnViewTypeChanged));
                group.CloseComponent();
            }));
            builder.CloseComponent();

            // The customer dropdown is shown only in the top view. Otherwise _userId is fixed to
            // the menu user id.
            if (_isTopView)
            {
                builder.OpenComponent<FormGroup>(8);
                builder.AddComponentParameter(9, "Class", "text-nowrap");
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(group =>
                {
                    group.AddContent(0, LocalizationHelper.Localize(this, "Customer:", null));
                    group.AddMarkupContent(1, " ");
                    group.OpenComponent<Dropdown<int?>>(2);
                    group.AddComponentParameter(3, "Class", "ml-2 d-inline-block");
                    group.AddComponentParameter(4, "Items", (IEnumerable<DropdownItem<int?>>)_users);
                    group.AddComponentParameter(5, "SelectedKeyChanged",
                        EventCallback.Factory.Create<int?>(this, SelectedUserChanged));
                    group.AddComponentParameter(6, "SelectedKey", _userId);
                    group.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "style", "flex-grow: 1;text-align:center");
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "d-inline-block");
            builder.AddAttribute(15, "style", "text-align:right");

            // Each metric sits in its own region at a distinct outer sequence, so the identical
            // inner sequences in RenderMetric do not collide when the tree is diffed.
            RenderMetric(builder, 16,
                LocalizationHelper.Localize(_metrics, x => x.LicenseErrorCount, null),
                _metrics?.LicenseErrorCount, VeeamBackupMetricType.LicenseError);
            RenderMetric(builder, 17,
                LocalizationHelper.Localize(_metrics, x => x.OfflineCount, null),
                _metrics?.OfflineCount, VeeamBackupMetricType.Offline);
            RenderMetric(builder, 18,
                LocalizationHelper.Localize(_metrics, x => x.DbConnectionErrorCount, null),
                _metrics?.DbConnectionErrorCount, VeeamBackupMetricType.ConnectError);
            RenderMetric(builder, 19,
                LocalizationHelper.Localize(_metrics, x => x.LowSpaceCount, null),
                _metrics?.LowSpaceCount, VeeamBackupMetricType.LowSpace);
            // The not-seen label is a format string filled with NotSeenHours, or with "-" while
            // the metrics or the hour value are null.
            RenderMetric(builder, 20,
                LocalizationHelper.LocalizeFormat(_metrics, x => x.NotSeenVmCount,
                    new[] { _metrics?.NotSeenHours?.ToString() ?? "-" }),
                _metrics?.NotSeenVmCount, VeeamBackupMetricType.NotSeen);

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(21, "div");
            builder.OpenComponent<ButtonComponent>(22);
            builder.AddComponentParameter(23, "IconClass", "fas fa-envelope");
            builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, ShowNotification));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(button =>
                button.AddContent(0, LocalizationHelper.Localize(this, "Notification", null))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenComponent<FullCalendar>(26);
            // The calendar calls GetEvents with its visible date range each time it loads or is
            // refreshed.
            builder.AddComponentParameter(27, "Events", new Func<DateTime, DateTime, Task<FullCalendarEvent[]>>(GetEvents));
            builder.AddComponentReferenceCapture(28, value => _fullCalendar = (FullCalendar)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders a label followed by a link showing the count. Clicking the link calls ShowMetric
        /// with the given type. While _metrics is null the count is null, so the link shows no
        /// number.
        /// </summary>
        private void RenderMetric(RenderTreeBuilder builder, int sequence, string? label, int? count,
            VeeamBackupMetricType type)
        {
            // The region restarts sequence numbers at 0 inside, so the caller only has to pass a
            // sequence unique among its siblings.
            builder.OpenRegion(sequence);
            builder.OpenComponent<FormGroup>(0);
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(group =>
            {
                group.AddContent(0, label);
                group.AddMarkupContent(1, " ");
                group.OpenComponent<LinkButton>(2);
                group.AddComponentParameter(3, "Class", "ml-2");
                // The lambda captures this call's type, so each link opens its own metric.
                group.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, () => ShowMetric(type)));
                group.AddAttribute(5, "ChildContent", (RenderFragment)(link => link.AddContent(0, count)));
                group.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Builds the dialog body only while a metric is selected. Clearing _selectedMetric removes
        /// the table from the tree.
        /// </summary>
        private void BuildMetricDetails(RenderTreeBuilder builder)
        {
            if (!_selectedMetric.HasValue)
            {
                return;
            }

            builder.OpenComponent<SimpleTable<VeeamBackupMetricDetails>>(0);
            // The table pulls its rows through GetMetricDetails, which reads the current
            // _selectedMetric and _userId.
            builder.AddComponentParameter(1, "Data", new Func<Task<VeeamBackupMetricDetails[]>>(GetMetricDetails));
            builder.AddComponentParameter(2, "Title", LocalizationHelper.Localize(this, "MetricDetails", null));
            builder.AddAttribute(3, "Columns", (RenderFragment)BuildMetricColumns);
            builder.AddComponentReferenceCapture(4, value => _metricTable = (SimpleTable<VeeamBackupMetricDetails>)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds three columns for every metric: company, device with a connect-status icon, and a
        /// connect button. One extra column is then added for the offline, license, connection or
        /// low-space metric. The not-seen metric adds none, since ShowMetric navigates away for it
        /// instead of opening the dialog.
        /// </summary>
        private void BuildMetricColumns(RenderTreeBuilder builder)
        {
            builder.OpenComponent<SimpleColumn<VeeamBackupMetricDetails>>(0);
            builder.AddComponentParameter(1, "Property", (Expression<Func<VeeamBackupMetricDetails, object?>>)(x => x.CompanyName));
            builder.AddComponentParameter(2, "Sortable", true);
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<VeeamBackupMetricDetails>>(3);
            builder.AddComponentParameter(4, "Property", (Expression<Func<VeeamBackupMetricDetails, object?>>)(x => x.DeviceName));
            builder.AddComponentParameter(5, "Class", "align-middle");
            builder.AddComponentParameter(6, "Sortable", true);
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment<VeeamBackupMetricDetails>)(context => content =>
            {
                content.AddContent(0, context.DeviceName);
                content.AddMarkupContent(1, " ");
                content.OpenComponent<IconWithPopover>(2);
                // GetDeviceConnectStatusIcon throws for any status other than the three it
                // handles, and that exception surfaces while the row renders.
                content.AddComponentParameter(3, "IconModel", GetDeviceConnectStatusIcon(context));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            builder.OpenComponent<SimpleColumn<VeeamBackupMetricDetails>>(8);
            builder.AddComponentParameter(9, "Title", LocalizationHelper.Localize(this, "ConnectButton", null));
            builder.AddComponentParameter(10, "Class", "align-middle");
            builder.AddComponentParameter(11, "ChildContent", (RenderFragment<VeeamBackupMetricDetails>)(context => content =>
            {
                content.OpenComponent<ScreenConnectButton>(0);
                content.AddComponentParameter(1, "DeviceId", (int?)context.DeviceId);
                content.AddComponentParameter(2, "DeviceGuid", (Guid?)context.DeviceGuid);
                content.AddComponentParameter(3, "ScreenConnectId", context.ScreenConnectId);
                content.AddComponentParameter(4, "ScreenConnectIntegration", (bool?)context.ScreenConnectIntegrationEnabled);
                content.AddComponentParameter(5, "User", _currentUser);
                content.AddComponentParameter(6, "Class", "btn-xs");
                content.AddComponentParameter(7, "ScreenConnectUrl", _screenConnectUrl);
                content.AddComponentParameter(8, "ScreenConnectUrlChanged",
                    EventCallback.Factory.Create<string>(this, value => _screenConnectUrl = value));
                content.CloseComponent();
            }));
            builder.CloseComponent();

            // The conditional columns use distinct sequences 12 to 15, so adding or removing one
            // leaves the fixed columns matched during diffing.
            if (_selectedMetric == VeeamBackupMetricType.Offline)
            {
                AddPropertyColumn(builder, 12, x => x.LastHeartbeat);
            }

            if (_selectedMetric == VeeamBackupMetricType.LicenseError)
            {
                AddPropertyColumn(builder, 13, x => x.VeeamLicenseExpirationDate);
            }

            if (_selectedMetric == VeeamBackupMetricType.ConnectError)
            {
                AddPropertyColumn(builder, 14, x => x.VeeamLastConnectMessage);
            }

            if (_selectedMetric == VeeamBackupMetricType.LowSpace)
            {
                AddPropertyColumn(builder, 15, x => x.LowSpaceReasons);
            }
        }

        /// <summary>
        /// Wraps a single property column in a region so its inner sequences start at 0 no matter
        /// how many conditional columns are present.
        /// </summary>
        private static void AddPropertyColumn(RenderTreeBuilder builder, int sequence,
            Expression<Func<VeeamBackupMetricDetails, object?>> property)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<SimpleColumn<VeeamBackupMetricDetails>>(0);
            builder.AddComponentParameter(1, "Property", property);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// A null selection is ignored. Otherwise the new view type is stored before the refresh,
        /// so the GetEvents call triggered by Refresh reads it.
        /// </summary>
        private async Task OnViewTypeChanged(BackupReportViewTypeUi? viewType)
        {
            if (viewType != null)
            {
                _viewType = viewType.Value;
                await _fullCalendar!.Refresh();
            }
        }

        /// <summary>
        /// Runs before OnInitializedAsync, so the view type from the query is already set when the
        /// calendar first asks for events. Enum.Parse is case-sensitive and throws for a name that
        /// does not match the enum.
        /// </summary>
        protected override void OnInitialized()
        {
            if (!string.IsNullOrEmpty(ReportType))
            {
                _viewType = Enum.Parse<BackupReportViewTypeUi>(ReportType);
            }

            base.OnInitialized();
        }

        /// <summary>
        /// The new id is stored first so the calendar refresh loads events for the chosen customer.
        /// The metrics are then cleared and rendered, so the old counts vanish while the new ones
        /// load, and rendered again once they arrive. The spinner is disposed when the method
        /// returns.
        /// </summary>
        private async Task SelectedUserChanged(int? userId)
        {
            _userId = userId;
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await _fullCalendar!.Refresh();
            _metrics = null;
            StateHasChanged();
            _metrics = await VeeamBackupsProxy.GetMetrics(_userId);
            StateHasChanged();
        }

        private async Task ShowNotification()
        {
            await _notificationSettings.Open();
        }

        /// <summary>
        /// The spinner is disposed by the await using when this method ends. The finally block
        /// resets _isLoading even when a service call throws.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;
            await using var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                _currentUser = await AuthStateProvider.GetCurrentUser();
                _menu = await Menu.Defaults.Value;
                var id = _menu.UserId;
                // A menu user id of 0 or 1 switches to the top view with a customer selector. Any
                // other id becomes the fixed customer for all queries.
                if (id != 0 && id != 1)
                {
                    _userId = id;
                }
                else
                {
                    _isTopView = true;
                    var users = await VeeamBackupsProxy.GetUsers();
                    // The "All" entry with a null key comes first, so choosing it sends null as
                    // the customer id to the service.
                    _users = new[]
                        {
                            new DropdownItem<int?>() { Key = null, Label = LocalizationHelper.Localize(this, "All", null)! }
                        }.Union(users.Select(x => new DropdownItem<int?>()
                            { Key = x.Key, Label = x.Value }))
                        .ToArray();
                }

                // Metrics load with the customer id set just above. In the top view this is null,
                // so the first load covers all customers.
                _metrics = await VeeamBackupsProxy.GetMetrics(_userId);
                _isInitialized = true;
            }
            finally
            {
                _isLoading = false;
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Fetches events for the current view type and customer within the calendar's range and
        /// maps each one to a calendar event. For any view other than Job, the event is all-day on
        /// its start date and has no end. For Job it keeps the exact start and end.
        /// </summary>
        public async Task<FullCalendarEvent[]> GetEvents(DateTime dateStart, DateTime dateEnd)
        {
            _isLoading = true;
            await using var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                // For example, in the Job view an event whose Id starts with "O365|" and whose
                // NameFormatResourceKey is "X" uses the key
                // "BackupReport.EventNameFormat.O365.Job.X". If that key has no localized text,
                // the "{0}" fallback shows just the name. The format receives Name as {0} and
                // PolicyValue as {1}.
                return (await VeeamBackupsProxy.GetBackupReportEvents(_viewType, _userId, dateStart, dateEnd))
                    .Select(x =>
                        new FullCalendarEvent()
                        {
                            AllDay = _viewType != BackupReportViewTypeUi.Job,
                            Start = _viewType != BackupReportViewTypeUi.Job ? x.Start.Date : x.Start,
                            End = _viewType == BackupReportViewTypeUi.Job ? x.End : null,
                            Title = string.Format(LocalizationHelper.Localize(this,
                                        "BackupReport.EventNameFormat." +
                                        (x.Id?.StartsWith("O365|") == true ? "O365." : "") +
                                        _viewType +
                                        (string.IsNullOrEmpty(x.NameFormatResourceKey)
                                            ? ""
                                            : "." + x.NameFormatResourceKey), null)
                                    ?? "{0}",
                                x.Name,
                                x.PolicyValue),
                            ClassName = "event pl-1 pr-1 " + GetColorClass(x.Result),
                            Url = UrlInfo.BuildUrl(_isTopView
                                ? Control.VeeamBackupReport_Event
                                : Control.SpaceExchangeServer_VeeamBackupReportEvent,
                                _menu.UserId, _menu.PackageId, _menu.OrgId, new QueryParams
                                {
                                    { QueryParam.Id, x.Id! },
                                    { QueryParam.VeeamBackupsDashboard_CustomerId, _userId.ToString() },
                                    { QueryParam.VeeamBackupsDashboard_ReportType, _viewType.ToString() },
                                }),
                            EventOrder = (int)x.Result
                        }).ToArray();
            }
            finally
            {
                // Reset in finally so a failed fetch does not leave the page container's spinner
                // on.
                _isLoading = false;
            }
        }

        /// <summary>
        /// Maps success, error and warning to Bootstrap background classes. Any other result gets
        /// the dark style.
        /// </summary>
        private static string GetColorClass(BackupReportEventResultTypeUi type)
        {
            switch (type)
            {
                case BackupReportEventResultTypeUi.Success:
                    return "bg-success text-white";
                case BackupReportEventResultTypeUi.Error:
                    return "bg-danger text-white";
                case BackupReportEventResultTypeUi.Warning:
                    return "bg-warning text-dark";
            }

            return "bg-dark text-white";
        }

        /// <summary>
        /// For the not-seen metric, navigates to the event page in the VM view instead of opening
        /// the dialog. The event id is the latest report date in invariant year-month-day form plus
        /// "|". When the service returns no date, today's local date is used. Every other metric
        /// opens the details dialog, whose table then loads through GetMetricDetails.
        /// </summary>
        private async Task ShowMetric(VeeamBackupMetricType type)
        {
            _selectedMetric = type;
            if (type == VeeamBackupMetricType.NotSeen)
            {
                var latestDate = (await VeeamBackupsProxy.GetLatestBackupReportDate() ?? DateTime.Now).Date;
                var id = latestDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "|";
                var query = new QueryParams
                {
                    { QueryParam.Id, id },
                    { QueryParam.VeeamBackupsDashboard_CustomerId, _userId.ToString() },
                    { QueryParam.VeeamBackupsDashboard_Metric, _selectedMetric.ToString()! },
                    { QueryParam.VeeamBackupsDashboard_ReportType, BackupReportViewTypeUi.VM.ToString() }
                };
                var url = UrlInfo.BuildUrl(_isTopView
                    ? Control.VeeamBackupReport_Event
                    : Control.SpaceExchangeServer_VeeamBackupReportEvent, _menu.UserId, _menu.PackageId, _menu.OrgId, query);
                NavigationManagerHelper.RedirectTo(NavManager, url);
            }
            else
            {
                await _metricDetailsDialog.OpenDialog();
            }
        }

        /// <summary>
        /// Clearing the selection first makes the reload fetch nothing, because GetMetricDetails
        /// returns an empty array while no metric is selected.
        /// </summary>
        private async Task OnMetricDetailsClosed()
        {
            _selectedMetric = null;
            await _metricTable!.Reload(true);
        }

        /// <summary>
        /// Returns an empty array when no metric is selected, so the table can reload without
        /// calling the service.
        /// </summary>
        private async Task<VeeamBackupMetricDetails[]> GetMetricDetails()
        {
            if (!_selectedMetric.HasValue)
            {
                return Array.Empty<VeeamBackupMetricDetails>();
            }

            return await VeeamBackupsProxy.GetMetricDetails(_userId, _selectedMetric.Value);
        }

        /// <summary>
        /// Builds the status icon and popover for the three known connect states. Stable uses the
        /// "LastCheckIn" text with a false flag, while not-responding and offline use "LastSeen"
        /// with true. Each message is filled with the device's last heartbeat.
        /// </summary>
        private IconWithPopoverModel GetDeviceConnectStatusIcon(VeeamBackupMetricDetails device)
        {
            switch (device.DeviceConnectStatus)
            {
                case DeviceConnectStatusUi.Stable:
                    return IconWithPopoverHelper.GetStatusIconWithMessage(
                        LocalizationHelper.Localize(DeviceConnectStatusUi.Stable),
                        IconWithPopoverHelper.GetPopoverMessageModel(
                            string.Format(LocalizationHelper.Localize(this, "LastCheckIn", null), device.LastHeartbeat), false),
                        ColorStyle.Primary);
                case DeviceConnectStatusUi.NotResponding:
                    return IconWithPopoverHelper.GetStatusIconWithMessage(
                        LocalizationHelper.Localize(DeviceConnectStatusUi.NotResponding),
                        IconWithPopoverHelper.GetPopoverMessageModel(
                            string.Format(LocalizationHelper.Localize(this, "LastSeen", null), device.LastHeartbeat), true),
                        ColorStyle.Danger);
                case DeviceConnectStatusUi.Offline:
                    return IconWithPopoverHelper.GetStatusIconWithMessage(
                        LocalizationHelper.Localize(DeviceConnectStatusUi.Offline),
                        IconWithPopoverHelper.GetPopoverMessageModel(
                            string.Format(LocalizationHelper.Localize(this, "LastSeen", null), device.LastHeartbeat), true),
                        ColorStyle.Secondary);
                // Any other status throws, and the throw happens while the device column renders.
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
