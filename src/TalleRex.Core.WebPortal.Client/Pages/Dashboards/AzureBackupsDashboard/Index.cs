/*
 * Renders a calendar of Azure backup report events, optionally narrowed to one customer, with a
 * button that opens notification settings. OnInitializedAsync reads the menu defaults and picks
 * either a fixed user or a top view with a user dropdown, and BuildContent shows a spinner until
 * that completes. The FullCalendar pulls its events through the GetEvents delegate, which reads
 * _userId, so SelectedUserChanged updates _userId before it refreshes the calendar. References to
 * the calendar and the notification settings are captured at render time and used by the event
 * handlers.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FullCalendar;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Button = TalleRex.Core.WebPortal.Components.FormControls.Button.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/dashboards/azure-backup-dashboard/index")]
    [Route("/organizations/organization/azure-backup-dashboard/index")]
    public class Index : ComponentBase
    {
        private NotificationSettings _notificationSettings;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.AzureReport_Index);
            builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
            // The page body is passed as a render fragment so the container draws it inside
            // itself. The notification settings component is rendered after the container and
            // outside it.
            builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildContent);
            builder.CloseComponent();

            builder.OpenComponent<NotificationSettings>(26);
            // When no single user is selected (_userId is null, as with the All entry), 1 is
            // passed instead.
            builder.AddComponentParameter(27, "UserId", _userId ?? 1);
            // ShowNotification calls Open on this captured reference, so the reference is only set
            // after the first render.
            builder.AddComponentReferenceCapture(28, value => _notificationSettings = (NotificationSettings)value);
            builder.CloseComponent();
        }

        private void BuildContent(RenderTreeBuilder builder)
        {
            if (!_isInitialized)
            {
                builder.OpenComponent<Spinner>(24);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-row pb-3");

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "style", "flex-grow: 1");
            if (_isTopView)
            {
                builder.OpenComponent<DropdownList<IntKeyValueUi>>(8);
                builder.AddComponentParameter(9, "Class", "d-inline-block");
                builder.AddComponentParameter(10, "DataSource", _users);
                builder.AddComponentParameter(11, "TextField", (Func<IntKeyValueUi, string>)(x => x.Value));
                builder.AddComponentParameter(12, "SelectedItemChanged", EventCallback.Factory.Create<IntKeyValueUi>(this, SelectedUserChanged));
                // Preselects the entry whose Key equals _userId, or the All entry with Key 0 while
                // _userId is null. First throws if no entry matches.
                builder.AddComponentParameter(13, "SelectedItem", _users?.First(x => x.Key == _userId.GetValueOrDefault()));
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.OpenComponent<Button>(16);
            builder.AddComponentParameter(17, "IconClass", "fas fa-envelope");
            builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(ShowNotification)));
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(content => content.AddContent(20, LocalizationHelper.Localize(this, "Notification"))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenComponent<FullCalendar>(21);
            // The delegate takes a start date and an end date and returns the events for that
            // range through GetEvents.
            builder.AddComponentParameter(22, "Events", (Func<DateTime, DateTime, Task<FullCalendarEvent[]>>)GetEvents);
            builder.AddComponentReferenceCapture(23, value => _fullCalendar = (FullCalendar)value);
            builder.CloseComponent();
        }

        private async Task SelectedUserChanged(IntKeyValueUi user)
        {
            // Key 0 is the All entry added in OnInitializedAsync and maps to null, which GetEvents
            // passes to GetBackupReportEvents. For example, picking Key 42 sets _userId to 42.
            _userId = user.Key is 0 ? null : user.Key;
            await _fullCalendar.Refresh();
        }

        private async Task ShowNotification()
        {
            await _notificationSettings.Open();
        }

        [Inject] private MenuSingleton Menu { get; set; }
        [Inject] private IJSRuntime JS { get; set; }
        [Inject] private IAzureBackupsDashboardController AzureBackupsProxy { get; set; }
        private FullCalendar _fullCalendar;
        private MenuDefaults _menu;
        private bool _isLoading;
        private IntKeyValueUi[] _users;
        private int? _userId;
        private bool _isInitialized;
        private bool _isTopView;

        protected override async Task OnInitializedAsync()
        {
            _isLoading = true;
            // The spinner is declared at method scope, so it is disposed when the method ends,
            // after the try/finally and the base call.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                _menu = await Menu.Defaults.Value;

                // Menu user ids 0 and 1 get the top view with a user list. Any other id fixes the
                // page to that user and skips the dropdown.
                if (_menu.UserId is not 0 and not 1)
                {
                    _userId = _menu.UserId;
                }
                else
                {
                    _isTopView = true;
                    var users = await AzureBackupsProxy.GetUsers();
                    // Union puts the All entry with Key 0 first, ahead of the returned users.
                    _users = new[] {new IntKeyValueUi {Key = 0, Value = LocalizationHelper.Localize(this, "All")}}.Union(users).ToArray();
                }
                // Set only when loading succeeds. If an await above throws, the exception
                // propagates past the finally and BuildContent keeps showing its spinner.
                _isInitialized = true;
            }
            finally
            {
                _isLoading = false;
            }

            await base.OnInitializedAsync();
        }

        public async Task<FullCalendarEvent[]> GetEvents(DateTime dateStart, DateTime dateEnd)
        {
            _isLoading = true;
            await using var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                // Each report event becomes an all-day calendar event. Its color class comes from
                // its result, and its link carries the event id and the current _userId. The link
                // targets one page in the top view and another in the single-user view.
                return (await AzureBackupsProxy.GetBackupReportEvents(_userId, dateStart, dateEnd))
                    .Select(x => new FullCalendarEvent
                    {
                        AllDay = true,
                        Start = x.Start,
                        Title = x.Name,
                        ClassName = "event pl-1 " + GetColorClass(x.Result),
                        Url = UrlInfo.BuildUrl(_isTopView ? Control.AzureBackupReport_Event : Control.SpaceExchangeServer_AzureBackupReportEvent,
                            userId: _menu.UserId,
                            packageId: _menu.PackageId,
                            orgItemId: _menu.OrgId,
                            new QueryParams
                            {
                                {QueryParam.Id, x.Id},
                                {QueryParam.AzureBackupsDashboard_CustomerId, _userId.ToString()}
                            }),
                        EventOrder = (int)x.Result,
                    }).ToArray();
            }
            finally
            {
                // Cleared even when the request throws; the exception still reaches the caller.
                _isLoading = false;
            }
        }

        /// <summary>
        /// Maps a result to Bootstrap background and text classes. Any result other than Success,
        /// Error or Warning gets the dark style.
        /// </summary>
        private static string GetColorClass(BackupReportEventResultTypeUi type)
        {
            return type switch
            {
                BackupReportEventResultTypeUi.Success => "bg-success text-white",
                BackupReportEventResultTypeUi.Error => "bg-danger text-white",
                BackupReportEventResultTypeUi.Warning => "bg-warning text-dark",
                _ => "bg-dark text-white"
            };
        }
    }
}
