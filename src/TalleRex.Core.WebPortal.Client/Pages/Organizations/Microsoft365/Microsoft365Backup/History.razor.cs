/*
 * Shows a calendar of Microsoft 365 backup report events for the organization taken from the menu
 * defaults, inside a page container that requires read access. OnInitializedAsync loads those
 * defaults first. An id containing '|' redirects to the day page. Otherwise an exact yyyy-MM-dd id
 * sets the calendar's start date and `_ready` is set so the calendar renders. The calendar then
 * calls GetEvents for each visible range, and each returned report becomes a colored all-day event
 * linking to its day page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FullCalendar;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/microsoft-365/backup/history")]
public class History : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public string Id { get; set; }

    [Inject] private NavigationManager NavManager { get; set; }
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IMicrosoft365BackupController BackupProxy { get; set; }


    private MenuDefaults _menu;
    private int? _orgItemId;
    private FullCalendar _fullCalendar;
    private DateTime? _initialDate;

    /// <summary>
    /// Stays false until the non-redirect branch of OnInitializedAsync finishes, so the calendar
    /// never renders on the redirect path and cannot request events before `_menu` is loaded.
    /// </summary>
    private bool _ready;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_M365BackupHistory);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)BuildHistoryContent);
        builder.CloseComponent();
    }

    private void BuildHistoryContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "m365-backup-history");

        if (_ready)
        {
            builder.OpenComponent<FullCalendar>(7);
            builder.AddComponentParameter(8, "Events",
                new Func<DateTime, DateTime, Task<FullCalendarEvent[]>>(GetEvents));
            builder.AddComponentParameter(9, "InitialDate", _initialDate);
            builder.AddComponentReferenceCapture(10, component => _fullCalendar = (FullCalendar)component);
            builder.CloseComponent();
        }

        builder.OpenElement(11, "p");
        builder.AddAttribute(12, "class", "mbh-note");
        builder.AddContent(14, LocalizationHelper.Localize(this, "HistoryNote"));
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        _menu = await Menu.Defaults.Value;
        _orgItemId = _menu.OrgId;

        // An id with '|' is passed unchanged to the day page; ReplaceHistoryEntry stops the back
        // button from returning to this redirecting URL.
        if (!string.IsNullOrEmpty(Id) && Id.Contains('|'))
        {
            NavManager.NavigateTo(DayUrl(Id), new NavigationOptions() { ReplaceHistoryEntry = true });
        }
        else
        {
            // Only an id in exactly this format with the invariant culture is accepted; any other
            // id is ignored and the calendar opens on its default date.
            if (!string.IsNullOrEmpty(Id) && DateTime.TryParseExact(Id, "yyyy-MM-dd",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None, out var date))
            {
                _initialDate = date;
            }

            _ready = true;
            await base.OnInitializedAsync();
        }
    }

    public async Task<FullCalendarEvent[]> GetEvents(DateTime dateStart, DateTime dateEnd)
    {
        // With no organization in the menu defaults the calendar gets an empty list and no request
        // is made.
        if (_orgItemId is null)
        {
            return Array.Empty<FullCalendarEvent>();
        }

        // `await using` disposes the spinner handle when the method returns or throws, which hides
        // the spinner even if the backup request fails.
        await using var spinner = await JsHelper.ShowSpinner(JS);

        var backupReports = await BackupProxy.GetM365BackupHistoryEvents(_orgItemId.Value, dateStart, dateEnd);
        // EventOrder takes the numeric value of the result enum, so events on the same day are
        // ordered by result type.
        return
        [
            ..backupReports.Select(x => new FullCalendarEvent()
            {
                AllDay = true,
                Start = x.Start,
                Title = x.Name,
                ClassName = "event pl-1 " + GetColorClass(x.Result),
                Url = DayUrl(x.Id),
                EventOrder = (int)x.Result
            })
        ];
    }

    /// <summary>
    /// Uses the user, package and organization ids from `_menu`, so it must only be called after
    /// OnInitializedAsync has assigned `_menu`.
    /// </summary>
    private string DayUrl(string id) =>
        UrlInfo.BuildUrl(Control.SpaceExchangeServer_M365BackupHistoryDay, _menu.UserId, _menu.PackageId, _menu.OrgId,
            new QueryParams { { QueryParam.Id, id } });


    /// <summary>
    /// Any result other than these three, including values added to the enum later, falls back to
    /// the dark style.
    /// </summary>
    private static string GetColorClass(BackupReportEventResultTypeUi type) =>
        type switch
        {
            BackupReportEventResultTypeUi.Success => "bg-success text-white",
            BackupReportEventResultTypeUi.Error => "bg-danger text-white",
            BackupReportEventResultTypeUi.Warning => "bg-warning text-dark",
            _ => "bg-dark text-white"
        };
}
