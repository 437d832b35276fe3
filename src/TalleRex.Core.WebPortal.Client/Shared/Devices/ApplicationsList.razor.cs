/*
 * Code-behind for a Blazor component that lists applications in a paged table, either for one
 * organization or globally when no org id is given. When an org id is present, initialization
 * fetches in parallel whether the org has an Intune offer and its O365 settings, and these two
 * results decide whether Intune actions are shown. LoadApplications fetches a page using the
 * table's filter combined with the Intune-only flag. Toggling that flag, or deleting or detaching
 * an Intune app, reloads the table through _table. Row links lead to the edit page, or in the
 * global view to the owning org's edit page, and export saves the fetched data as an Excel file.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public partial class ApplicationsList
{
    private bool _isExporting = false;
    private SimpleTable<ApplicationUi> _table = default!;
    private ApplicationUi[] _applications = [];
    /// <summary>
    /// Starts as true, so the global view keeps Intune actions; with an org id it ends up true only
    /// when the org has an Intune offer and app permissions are not read-only.
    /// </summary>
    private bool _showIntuneActions = true;
    private bool _appPermissionsReadOnly = false;

    [Parameter]
    public int? OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public Control Control { get; set; } = default!;

    [Parameter, EditorRequired]
    public Control CreateControl { get; set; } = default!;

    [Parameter, EditorRequired]
    public Control EditControl { get; set; } = default!;

    [Parameter]
    public Control? OrgEditControl { get; set; }

    [Parameter]
    public Control? OrgIndexControl { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; } = default!;

    [Inject]
    private CommonJS CommonJs { get; set; } = default!;

    [Inject]
    private IApplicationsController ApplicationsController { get; set; } = default!;

    [Inject]
    private IDevicesController DevicesController { get; set; } = default!;

    [Inject]
    private IOrganizationSharedController OrgSharedController { get; set; } = default!;

    private bool IsIntuneAppsOnly { get; set; }

    protected override async Task OnInitializedAsync()
    {
        if (OrgItemId.HasValue)
        {
            var hasIntuneTask = DevicesController.OrgHasIntuneOffer(OrgItemId.Value);
            var o365SettingsTask = OrgSharedController.GetOrganizationO365SettingsCashed(OrgItemId.Value);
            // Both requests are started before either is awaited, so they run concurrently, and
            // the two awaits below only read the completed results.
            await Task.WhenAll(hasIntuneTask, o365SettingsTask);
            var hasIntune = await hasIntuneTask;
            var o365Settings = await o365SettingsTask;
            // A null settings result counts as not read-only.
            _appPermissionsReadOnly = o365Settings?.AppPermissionsReadOnly ?? false;
            // For example, an org with an Intune offer but read-only app permissions gets false,
            // so read-only takes priority.
            _showIntuneActions = hasIntune && !_appPermissionsReadOnly;
        }
        await base.OnInitializedAsync();
    }

    private async Task<SimpleTablePagedData<ApplicationUi>> LoadApplications(SimpleTablePagedFilter filter)
    {
        try
        {
            var data = await ApplicationsController.GetApplicationsPaged(OrgItemId, filter.ToDto(Filter));

            // Holds the last loaded page; the catch block resets it to empty so rows from an
            // earlier page are not kept after a failure.
            _applications = data.Data;
            return new SimpleTablePagedData<ApplicationUi>
            {
                Data = data.Data,
                Total = data.Total,
            };
        }
        catch (Exception ex)
        {
            _applications = [];
            await ErrorHelper.ToastError(Js, ex);
            // After the error toast, an empty paged result is returned instead of letting the
            // exception propagate to the table.
            return new SimpleTablePagedData<ApplicationUi>();
        }
    }

    /// <summary>
    /// A new filter is built on each access, so it always carries the current IsIntuneAppsOnly
    /// value.
    /// </summary>
    private ApplicationsTablePagedFilter Filter => new()
    {
        IsIntuneAppsOnly = IsIntuneAppsOnly
    };

    private async Task IntuneAppsOnlyChanged(bool isIntuneAppsOnly)
    {
        IsIntuneAppsOnly = isIntuneAppsOnly;
        // The flag is set before the reload, so the next LoadApplications call builds its filter
        // with the new value.
        await _table.Reload(true);
    }

    private string GetAppUrl(ApplicationUi application)
    {
        var queryParams = new QueryParams
        {
            { QueryParam.Id, application.Id.ToString() }
        };

        // The Intune app id is added only when present, so other applications link with just their
        // Id.
        if (application.IntuneAppId is not null)
        {
            queryParams.Add(QueryParam.IntuneApp_Id, application.IntuneAppId.Value.ToString());
        }

        // In global control - use the owning org's edit page when available
        if (OrgItemId is null && OrgEditControl is not null)
        {
            // When the application has no owning org, this falls through to EditControl, where
            // OrgItemId is null and the link is not scoped to an org.
            if (application.IntuneOrgItemId is not null)
            {
                return UrlInfo.BuildUrl(OrgEditControl, orgItemId: application.IntuneOrgItemId.Value, queryParams: queryParams);
            }
        }

        return UrlInfo.BuildUrl(EditControl, orgItemId: OrgItemId, queryParams: queryParams);
    }

    private string GetOwnerOrgUrl(ApplicationUi application)
    {
        if (OrgIndexControl is not null && application.IntuneOrgItemId is not null)
        {
            return UrlInfo.BuildUrl(OrgIndexControl, orgItemId: application.IntuneOrgItemId.Value);
        }
        // Empty when either the org index control or the owning org id is missing.
        return string.Empty;
    }

    private async Task ExportToExcel()
    {
        try
        {
            _isExporting = true;
            var data = await ApplicationsController.ExportApplications(OrgItemId);
            // An empty export shows a localized error toast and no file is saved.
            if (data.Any())
            {
                await CommonJs.SaveAs("AllApplications.xlsx", data);
            }
            else
            {
                await ErrorHelper.ToastError(Js, new Exception(this.Localize("NoDataFound")));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        // Reached after both success and a caught failure, because every exception is caught
        // above.
        _isExporting = false;
    }

    /// <summary>
    /// Any level not listed falls back to the secondary badge.
    /// </summary>
    private static string GetRiskBadgeClass(RiskLevelUi level) => level switch
    {
        RiskLevelUi.Low => "badge badge-info",
        RiskLevelUi.Medium => "badge badge-warning",
        RiskLevelUi.High => "badge badge-danger",
        RiskLevelUi.Critical => "badge badge-dark",
        _ => "badge badge-secondary"
    };

    private async Task OnDeleteClick(int intuneAppId)
    {
        try
        {
            // Nothing is deleted if the user declines the confirmation.
            if (await JsHelper.Confirm(Js, this.Localize("DeleteIntuneAppConfirm")))
            {
                await ApplicationsController.DeleteIntuneApp(OrgItemId, intuneAppId);
                await JsHelper.ToastSuccess(CommonJs);
                await _table.Reload(false);
            }
        }
        catch (Exception ex)
        {
            // Errors here are toasted through CommonJs, while load and export errors go through
            // Js.
            await ErrorHelper.ToastError(CommonJs, ex);
        }
    }

    private async Task OnDetachClick(int intuneAppId)
    {
        try
        {
            // Follows the same confirm, call, toast and reload steps as deletion, calling
            // DetachIntuneApp instead.
            if (await JsHelper.Confirm(Js, this.Localize("DetachIntuneAppConfirm")))
            {
                await ApplicationsController.DetachIntuneApp(OrgItemId, intuneAppId);
                await JsHelper.ToastSuccess(CommonJs);
                await _table.Reload(false);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex);
        }
    }
}
