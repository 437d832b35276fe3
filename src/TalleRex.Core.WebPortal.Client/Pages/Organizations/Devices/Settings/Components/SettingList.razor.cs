/*
 * Lists device setting templates, either globally or for one organization when OrgItemId is set,
 * and turns row actions into navigation, controller calls or downloads. Create and copy both lead
 * to the add page: create passes the chosen parent as the copy source, and copy passes the row id.
 * Delete, reset and report download call the devices controller and report the outcome through
 * toasts. After a delete, the shared table reference is reloaded so the list matches the server.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

public partial class SettingList
{
    /// <summary>
    /// Table reference reloaded after a delete.
    /// </summary>
    private SimpleTable<WinAgentSettingsModel> _table = null!;
    private IEnumerable<DropdownItem<int?>> _creationParentDataSource = null!;
    /// <summary>
    /// Parent picked for creation; null means a blank create with no copy source.
    /// </summary>
    private int? _creationParentId;
    private PolicyReport? _reportModal = null!;

    [Inject] public IJSRuntime Js { get; set; } = null!;

    [Inject] public IDevicesController DevicesController { get; set; } = null!;

    [Inject] public NavigationManager NavigationManager { get; set; } = null!;

    [Inject] public CommonJS CommonJs { get; set; } = null!;

    [Parameter] public int? OrgItemId { get; set; }

    [Parameter] public int? PackageId { get; set; }

    private void CreateItem()
    {
        // Id 0 selects an add URL, and the chosen parent becomes its copy-from parameter.
        NavigationManager.NavigateTo(BuildEditUrl(0, OrgItemId, PackageId, _creationParentId), false);
    }

    protected override async Task OnInitializedAsync()
    {
        // A null OrgItemId fails this comparison, so the parent list is only built inside an
        // organization and the field stays unset otherwise.
        if (OrgItemId > 0)
        {
            var parents = (await DevicesController.GetWinAgentSettingsDataSource(null))
                .Where(x => x.Type != WinAgentSettingsTypeUi.GroupOnly)
                .OrderBy(x => x.Name)
                .Select(x => new DropdownItem<int?>
                {
                    Key = x.Id,
                    Label = x.Name ?? ""
                });

            // The null-keyed placeholder comes first, then parents sorted by name, with group-only
            // entries filtered out. Union is deferred, so the filtering and mapping rerun each
            // time the sequence is enumerated.
            _creationParentDataSource = new[]
            {
                new DropdownItem<int?>
                {
                    Key = null,
                    Label = this.Localize(this.Localize("--Select Parent for Creation--"))
                }
            }.Union(parents);
        }


        await base.OnInitializedAsync();
    }

    private void CopyItem(int id)
    {
        string url;

        // Gives the same URL as BuildEditUrl(0, OrgItemId, PackageId, id): the global add page
        // without an organization, otherwise the organization-scoped add page.
        if (OrgItemId == null)
        {
            url = UrlInfo.BuildUrl(Control.Settings_DevicesSettings_Add,
                queryParams: new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_DevicesSettingsEdit_CopyFromId, id.ToString() }
                });
        }
        else
        {
            url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_DevicesSettingsAdd,
                queryParams: new QueryParams
                {
                    { QueryParam.SpaceExchangeServer_DevicesSettingsEdit_CopyFromId, id.ToString() }
                },
                orgItemId: OrgItemId,
                packageId: PackageId);
        }

        NavigationManager.NavigateTo(url, false);
    }

    private async Task DeleteItem(int id, string name)
    {
        try
        {
            if (await JsHelper.Confirm(Js, string.Format(this.Localize("Confirm.Delete"), name)))
            {
                // Inside an organization the profile-group call runs before the settings delete.
                // An exception from either call skips the reload and the success toast and shows
                // an error toast.
                if (OrgItemId != null)
                {
                    await DevicesController.DeleteDeviceProfileGroups(OrgItemId.Value, id);
                }

                await DevicesController.DeleteWinAgentSettings(id);

                await _table?.Reload(true)!;

                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task ResetItem(int id)
    {
        try
        {
            // Without an organization no reset request is sent.
            if (OrgItemId != null)
            {
                await DevicesController.ResetWinAgentSettings(OrgItemId.Value, id);
            }

            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    public async Task DownloadReport(int templateId, string templateName)
    {
        try
        {
            // The spinner is disposed when the block exits, including when the fetch or save
            // throws.
            await using (await JsHelper.ShowSpinner(Js))
            {
                // For example, template name "Default" gives "DeviceSettings-Default.xlsx".
                string? fileName = $"DeviceSettings-{templateName}.xlsx";
                // A null organization is sent as 0.
                var bytes = await DevicesController.GetDevicesTemplateReportData(templateId, OrgItemId ?? 0);
                await CommonJs.SaveAs(fileName, bytes);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    public static string BuildEditUrl(int id, int? orgItemId, int? packageId, int? copyFromId)
    {
        // Id 0 picks an add page and any other id picks an edit page. A null orgItemId picks the
        // global route, otherwise the organization route. For example, id 5 with a null orgItemId
        // gives the global edit page with Id=5, and id 0 with orgItemId 3 and copyFromId 7 gives
        // the organization add page carrying 7 as the copy source.
        return id == 0
            ? orgItemId == null
                ? UrlInfo.BuildUrl(Control.Settings_DevicesSettings_Add, queryParams: copyFromId == null
                    ? new QueryParams()
                    : new QueryParams { { QueryParam.SpaceExchangeServer_DevicesSettingsEdit_CopyFromId, copyFromId.ToString() } })
                : UrlInfo.BuildUrl(Control.SpaceExchangeServer_DevicesSettingsAdd,
                    orgItemId: orgItemId, packageId: packageId, queryParams: copyFromId == null
                        ? new QueryParams()
                        : new QueryParams { { QueryParam.SpaceExchangeServer_DevicesSettingsEdit_CopyFromId, copyFromId.ToString() } })
            : orgItemId == null
                ? UrlInfo.BuildUrl(Control.Settings_DevicesSettings_Edit, queryParams: new QueryParams
                {
                    { QueryParam.Id, id.ToString() }
                })
                : UrlInfo.BuildUrl(Control.SpaceExchangeServer_DevicesSettingsEdit,
                    orgItemId: orgItemId, packageId: packageId, queryParams: new QueryParams
                    {
                        { QueryParam.Id, id.ToString() }
                    });
    }

    private async Task OnReportButtonClicked()
    {
        // Does nothing while the modal reference is unassigned.
        if (_reportModal != null)
        {
            await _reportModal.OpenDialog();
        }
    }
}
