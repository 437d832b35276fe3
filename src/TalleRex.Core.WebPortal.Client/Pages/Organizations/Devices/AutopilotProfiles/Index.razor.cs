/*
 * Lists an organization's Windows Autopilot profile templates and drives their create, edit, copy,
 * delete and reset actions. PackageId and OrgItemId come from the query string and are passed into
 * every add/edit URL, and OrgItemId into every delete and reset call. On initialization, the
 * parent dropdown is filled from the templates the controller returns. Create and copy both
 * navigate to the add page, passing a CopyFromId when a source template is given. Delete and reset
 * ask the user to confirm first, then report the outcome as a toast.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using NavigationManager = Microsoft.AspNetCore.Components.NavigationManager;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.AutopilotProfiles;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/devices/windows-autopilot-profiles")]
public partial class Index
{
    [Inject]
    IconsService I { get; set; } = default!;

    [Inject]
    IStringLocalizer<Index> L { get; set; } = default!;

    [Inject]
    IStringLocalizer<Index> Loc { get; set; } = default!;

    [Inject]
    IJSRuntime Js { get; set; } = default!;

    [Inject]
    IDevicesController DevicesController { get; set; } = default!;

    [Inject]
    NavigationManager NavigationManager { get; set; } = default!;

    [Parameter] [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Set through a component reference, so it can still be null, for example before the table has
    /// rendered; DeleteTemplate checks for this before reloading.
    /// </summary>
    SimpleTable<WindowsAutopilotTemplateUi>? _table;

    IEnumerable<DropdownItem<int?>> _creationParentDataSource = [];
    /// <summary>
    /// A null value means no parent is selected, and CreateTemplate then starts a new template from
    /// scratch.
    /// </summary>
    int? _creationParentId;

    protected override async Task OnInitializedAsync()
    {
        await InitDropdowns();

        await base.OnInitializedAsync();
    }

    async Task InitDropdowns()
    {
        // Templates of the Default type are left out, so they cannot be chosen as a parent; the
        // rest are sorted by name, and a missing name shows as an empty label.
        var items = (await DevicesController.GetWindowsAutopilotTemplates(null))
            .Where(x => x.Type != WindowsAutopilotTemplateTypeUi.Default)
            .OrderBy(x => x.Name)
            .Select(x => new DropdownItem<int?>
            {
                Key = x.Id,
                Label = x.Name ?? string.Empty
            });

        _creationParentDataSource = new[]
        {
            new DropdownItem<int?>
            {
                // The null-key entry goes first, so the placeholder text heads the list above the
                // sorted templates.
                Key = null,
                Label = Loc["ParentDropdown.SelectText"]
            }
        }.Union(items);
    }

    void CreateTemplate()
    {
        // With a selected parent of 7, the add URL gets CopyFromId "7"; with no selection, no
        // query parameters are added.
        var qps = _creationParentId != null
            ? new QueryParams { { QueryParam.CopyFromId, _creationParentId.ToString() ?? string.Empty } }
            : null;

        var route = UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_WindowsAutopilotProfilesAdd,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: qps);

        NavigationManager.NavigateTo(route);
    }

    /// <summary>
    /// Returns the edit URL without navigating, with the template id passed as the Id query
    /// parameter.
    /// </summary>
    string BuildEditTemplateUrl(int id)
    {
        var qps = new QueryParams { { QueryParam.Id, id.ToString() } };
        return UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_WindowsAutopilotProfilesEdit,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: qps);
    }

    /// <summary>
    /// Uses the same add page as CreateTemplate, but the copy source is the given row id instead of
    /// the dropdown choice.
    /// </summary>
    void CopyTemplate(int id)
    {
        var qps = new QueryParams { { QueryParam.CopyFromId, id.ToString() } };
        var route = UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_WindowsAutopilotProfilesAdd,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: qps);

        NavigationManager.NavigateTo(route);
    }

    async Task DeleteTemplate(int id)
    {
        if (!await JsHelper.Confirm(Js, Loc["ConfirmMessage.Delete"]))
            return;

        try
        {
            var wasDeleted = await DevicesController.RemoveWindowsAutopilotTemplate(OrgItemId, id);

            // A false result shows a warning and skips the table reload, so the list stays as it
            // was.
            if (!wasDeleted)
            {
                await JsHelper.ToastWarning(Js, Loc["WarningMessage.Delete"]);
                return;
            }

            // The table is reloaded before the success toast, so the deleted row is gone by the
            // time the message appears.
            if (_table is not null)
                await _table.Reload();

            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage.Delete"]);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    async Task ResetTemplateToDefault(int id)
    {
        if (!await JsHelper.Confirm(Js, Loc["ConfirmMessage.ResetToDefault"]))
            return;

        try
        {
            // Unlike delete, a successful reset does not reload the table; only a toast confirms
            // it.
            await DevicesController.ResetWindowsAutopilotTemplateToDefault(OrgItemId, id);
            await JsHelper.ToastSuccess(Js, Loc["SuccessMessage.ResetToDefault"]);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
}
