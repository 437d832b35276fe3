/*
 * Blazor page that creates or edits a device app group, depending on whether the query id is
 * positive. In edit mode, loading fetches the group and copies its app names into a local member
 * list. Save validates the form, then updates or creates the group, and afterwards either returns
 * to the index, reloads the group, or sends a new group to its edit URL. Adding and removing apps
 * call the controller right away, then patch the local member list and count. The add table is
 * then reloaded so LoadAvailableApps can filter current members out of each page.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.DeviceAppGroups;

[Authorize]
[Route("/settings/application-groups/add")]
[Route("/settings/application-groups/edit")]
[Layout(typeof(Shared.MainLayout))]
public partial class Edit : ComponentBase
{
    /// <summary>
    /// Set from the submit panel at the start of Save to show which button is busy, and always
    /// cleared in Save's finally block.
    /// </summary>
    private bool _isSaveLoading;
    private bool _isSaveAndExitLoading;
    private EditForm _form;
    private SubmitButtonsPanel _submitButtons;
    private SimpleTable<ApplicationUi> _addTable;

    /// <summary>
    /// Starts true so the page renders as loading until OnInitializedAsync ends, whether the fetch
    /// succeeds or throws.
    /// </summary>
    private bool _isLoading = true;
    private DeviceAppGroupUi _model = new();
    /// <summary>
    /// Local copy of the group's app names, patched in place after add and remove instead of
    /// refetched, and used as the exclusion set when listing available apps.
    /// </summary>
    private List<string> _memberApps = [];

    [Inject] protected IJSRuntime Js { get; set; }
    [Inject] protected NavigationManager Nav { get; set; }
    [Inject] protected IDeviceAppGroupsController Controller { get; set; }
    [Inject] protected IApplicationsController ApplicationsController { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    /// <summary>
    /// Id stays 0 on the add route with no query, so the page creates; after a create, Save assigns
    /// the new id and this turns true.
    /// </summary>
    protected bool IsEditMode => Id > 0;

    protected Control CurrentControl => IsEditMode ? Control.DeviceAppGroups_Edit : Control.DeviceAppGroups_Add;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            if (IsEditMode)
            {
                _model = await Controller.GetDeviceAppGroup(Id);
                // A null AppNames becomes an empty list so later Contains, Remove and Count calls
                // work.
                _memberApps = _model.AppNames ?? [];
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    #region Actions

    private void NavigateToIndex()
    {
        NavigationManagerHelper.RedirectTo(Nav, UrlInfo.BuildUrl(Control.DeviceAppGroups_Index));
    }

    private async Task Save()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);
            _isSaveLoading = _submitButtons.IsSaveSubmit;
            _isSaveAndExitLoading = _submitButtons.IsSaveAndExitSubmit;

            // On a validation failure the early return still runs the finally block, and the await
            // using disposes the spinner.
            if (!await _form.Validate()) return;

            // Captured before the create branch assigns Id, because that assignment flips
            // IsEditMode; without it a fresh create would reload instead of redirecting.
            var wasEditMode = IsEditMode;

            if (IsEditMode)
            {
                await Controller.UpdateDeviceAppGroup(_model);
            }
            else
            {
                Id = await Controller.CreateDeviceAppGroup(_model);
                _model.Id = Id;
            }

            await JsHelper.ToastSuccess(Js, this.Localize("Message_SaveSuccess"));

            if (_submitButtons.IsSaveAndExitSubmit)
                NavigateToIndex();
            else
            {
                // An existing group is refetched to show server state, while a new one is
                // redirected to the edit route with its id in invariant culture.
                if (wasEditMode)
                {
                    _model = await Controller.GetDeviceAppGroup(Id);
                    _memberApps = _model.AppNames ?? [];
                }
                else
                    NavigationManagerHelper.RedirectTo(Nav, UrlInfo.BuildUrl(Control.DeviceAppGroups_Edit, queryParams: new() { { QueryParam.Id, Id.ToString(System.Globalization.CultureInfo.InvariantCulture) } }));
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, this.Localize("Message_SaveFailed"));
        }
        finally
        {
            _isSaveLoading = false;
            _isSaveAndExitLoading = false;
        }
    }

    private async Task RemoveApp(string appName)
    {
        if (!await JsHelper.Confirm(Js, this.LocalizeFormat("Message_ConfirmRemoveApp", appName))) return;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            // The server call comes first, so if it throws the local list and count stay
            // unchanged.
            await Controller.RemoveAppsFromDeviceAppGroup(
                Id,
                new List<string> { appName });

            _memberApps.Remove(appName);
            _model.AppCount = _memberApps.Count;

            await JsHelper.ToastSuccess(Js, this.Localize("Message_RemoveSuccess"));
            // The reload makes the removed app appear again among the available apps.
            if (_addTable != null) await _addTable.Reload();
            StateHasChanged();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, this.Localize("Message_RemoveFailed"));
        }
    }

    private async Task AddSelectedApps()
    {
        if (_addTable == null) return;

        // Null or blank names are dropped and duplicates merged, so a selection of "Foo", "Foo"
        // and null sends only ["Foo"].
        var selected = _addTable.Selected
            .Select(a => a.Name ?? string.Empty)
            .Where(n => !string.IsNullOrWhiteSpace(n))
            .Distinct()
            .ToList();

        if (selected.Count == 0) return;

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            await Controller.AddAppsToDeviceAppGroup(Id, selected);
            foreach (var n in selected)
            {
                // The case-insensitive check keeps "foo" from being added again when "Foo" is
                // already a member.
                if (!_memberApps.Contains(n, StringComparer.OrdinalIgnoreCase))
                    _memberApps.Add(n);
            }
            _model.AppCount = _memberApps.Count;

            await JsHelper.ToastSuccess(Js, this.Localize("Message_AddSuccess"));
            await _addTable.Reload();
            StateHasChanged();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, this.Localize("Message_AddFailed"));
        }
    }

    /// <summary>
    /// Members are filtered out after the server pages the results, so a page of 10 rows holding 3
    /// members shows 7 rows while Total keeps the server's count.
    /// </summary>
    private async Task<SimpleTablePagedData<ApplicationUi>> LoadAvailableApps(SimpleTablePagedFilter filter)
    {
        var dtoFilter = filter.ToDto(new ApplicationsTablePagedFilter
        {
            IsIntuneAppsOnly = false,
        });
        var result = await ApplicationsController.GetApplicationsPaged(orgItemId: null, filter: dtoFilter);
        var memberSet = new HashSet<string>(_memberApps, StringComparer.OrdinalIgnoreCase);
        var data = result.Data.Where(a => !memberSet.Contains(a.Name ?? string.Empty)).ToArray();
        return new SimpleTablePagedData<ApplicationUi> { Data = data, Total = result.Total };
    }

    #endregion
}
