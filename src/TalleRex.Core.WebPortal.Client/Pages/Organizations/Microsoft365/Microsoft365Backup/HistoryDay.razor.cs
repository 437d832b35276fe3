/*
 * Shows the Microsoft 365 backup history rows for one day, filtered by a backup result type. The
 * selection lives in the "id" query value as "yyyy-MM-dd|result". Changing the date or result
 * navigates to a new URL instead of editing fields directly. The new query reaches
 * OnParametersSetAsync, which re-reads it and reloads the table only when the selection differs.
 * LoadDay fetches rows through the backup proxy for the organization taken from the menu defaults.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup;

[Authorize]
[Route("/organizations/microsoft-365/backup/history-day")]
[Layout(typeof(MainLayout))]
public partial class HistoryDay
{
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public string? Id { get; set; }

    [Inject]
    private NavigationManager NavManager { get; set; } = default!;

    [Inject]
    private MenuSingleton Menu { get; set; } = default!;

    [Inject]
    private IMicrosoft365BackupController BackupProxy { get; set; } = default!;

    private MenuDefaults? _menu;
    private int? _orgItemId;

    private DateTime _date = DateTime.Today;
    private BackupReportEventResultTypeUi _result;
    private SimpleTable<M365BackupHistoryRowUi>? _table;

    protected override async Task OnInitializedAsync()
    {
        // Menu defaults are awaited first because the organization id they carry is needed by
        // LoadDay and by both URL builders.
        _menu = await Menu.Defaults.Value;
        _orgItemId = _menu.OrgId;

        ReadId();

        await base.OnInitializedAsync();
    }
    protected override async Task OnParametersSetAsync()
    {
        // The selection is captured before ReadId overwrites it, so a changed query value can be
        // detected afterwards.
        var last = (_date, _result);

        ReadId();

        // Until the table reference is assigned there is nothing to reload.
        if (_table != null)
        {
            var current = (_date, _result);
            if (current != last)
            {
                // Re-query only when the date/result selection actually changes
                await _table.Reload(true);
            }
        }
    }

    private void ReadId()
    {
        // An empty id keeps the current values, which start as today and the default result.
        if (string.IsNullOrEmpty(Id))
        {
            return;
        }

        // The first part is the date and the optional second part is the integer result; a part
        // that fails to parse leaves its field unchanged.
        var parts = Id.Split('|');

        if (DateTime.TryParseExact(parts[0], "yyyy-MM-dd",
                CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
        {
            _date = date;
        }

        if (parts.Length > 1 && int.TryParse(parts[1], out var result))
        {
            _result = (BackupReportEventResultTypeUi)result;
        }
    }

    private async Task<M365BackupHistoryRowUi[]> LoadDay()
    {
        // Without an organization id, no request is made and the table gets an empty array.
        if (_orgItemId is not { } orgItemId)
        {
            return [];
        }

        return await BackupProxy.GetM365BackupHistoryObjects(orgItemId, _date, _result);
    }

    private string ProtectionStatusLabel(string status)
    {
        // Lowercasing makes the match case-insensitive; an unknown status is shown in its
        // lowercased form rather than as received.
        var lowered = status.ToLowerInvariant();
        return lowered switch
        {
            "protected" => LocalizationHelper.Localize(this, "StatusProtected", null),
            "protectrequested" => LocalizationHelper.Localize(this, "StatusProtectRequested", null),
            "unprotectrequested" => LocalizationHelper.Localize(this, "StatusUnprotectRequested", null),
            "removerequested" => LocalizationHelper.Localize(this, "StatusRemoveRequested", null),
            "unprotected" => LocalizationHelper.Localize(this, "StatusUnprotected", null),
            _ => lowered
        };
    }

    private void DateChanged(DateTime? date)
    {
        // A cleared date picker value is ignored, so the current day stays selected.
        if (date is not null)
        {
            GoToDay(date.Value);
        }
    }

    private void ResultChanged(BackupReportEventResultTypeUi? result)
    {
        if (result is null)
        {
            return;
        }

        Navigate(_date, result.Value);
    }

    private void GoToDay(DateTime date)
    {
        // Only the date part is kept, and the current result filter is carried over.
        Navigate(date.Date, _result);
    }
    private void Navigate(DateTime date, BackupReportEventResultTypeUi result)
    {
        // Replacing the history entry means filter changes do not pile up as back-button steps.
        NavManager.NavigateTo(DayUrl(date, result), new NavigationOptions
        {
            ReplaceHistoryEntry = true
        });
    }
    private string DayUrl(DateTime date, BackupReportEventResultTypeUi result)
    {
        // The id is written with the invariant culture in the same "yyyy-MM-dd|result" form that
        // ReadId parses.
        return UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_M365BackupHistoryDay,
            _menu?.UserId, _menu?.PackageId, _orgItemId,
            new QueryParams { { QueryParam.Id, string.Create(CultureInfo.InvariantCulture, $"{date:yyyy-MM-dd}|{(int)result}") } });
    }
    /// <summary>
    /// The calendar link carries only the selected date, without the result filter.
    /// </summary>
    private string CalendarUrl => UrlInfo.BuildUrl(Consts.Control.SpaceExchangeServer_M365BackupHistory,
        _menu?.UserId, _menu?.PackageId, _orgItemId,
        new QueryParams { { QueryParam.Id, _date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) } });
}
