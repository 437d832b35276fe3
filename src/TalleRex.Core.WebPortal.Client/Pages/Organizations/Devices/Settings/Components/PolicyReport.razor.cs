/*
 * Blazor component for viewing, editing, saving and sending the scheduled Windows agent policy
 * report of the current package. On initialization it loads hosted organizations and notification
 * groups into dropdown item arrays. OpenDialog then fetches the saved schedule, maps its
 * organization id to a dropdown item id and opens the modal. Save and send both map the selected
 * dropdown id back onto the model's organization id before calling the devices controller.
 * Failures are shown as error toasts instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;

#nullable disable

public partial class PolicyReport : ComponentBase
{
    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private IDevicesController Controller { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IAzureDashboardController AzureDashboardController { get; set; }

    [Inject]
    private INotificationGroupsController NotificationGroupsController { get; set; }

    private ModalDialog _modalDialog;
    private WindowsAgentPolicyReport _model;
    private bool _sendClicked;
    private DropdownSelectorItem<int>[] _selectItems;
    private OrgUi[] _organizations;
    /// <summary>
    /// Dropdown value of the selected organization; 0 is the value of the leading all-customers
    /// entry and the fallback when no match is found.
    /// </summary>
    private int _organizationId;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // GetOrganizations catches its own errors, so notification groups still load if it
            // fails; only GetNotificationGroups errors reach the handler below.
            await GetOrganizations();
            await GetNotificationGroups();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    public async Task OpenDialog()
    {
        // The modal reference is bound only after the component renders, so a call before that
        // does nothing.
        if (_modalDialog is null)
            return;

        try
        {
            // A null schedule becomes an empty model. If its organization id matches no loaded
            // organization, the selection falls back to 0.
            _model = await Controller.GetWindowsAgentPolicyReportSchedule(await GetPackageId()) ?? new();
            _organizationId = _organizations
                ?.FirstOrDefault(o => o.OrganizationId == _model.OrganizationId)?.OrgItemId ?? 0;
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
            return;
        }

        // Re-renders with the freshly loaded model before the dialog is shown.
        StateHasChanged();
        await _modalDialog.OpenDialog();
    }

    private async Task OnSaveClicked()
    {
        try
        {
            if (_model is null)
                return;
            // Must run before saving so the model carries the organization picked in the dropdown.
            SetOrganizationId();
            await Controller.SaveWindowsAgentPolicyReport(await GetPackageId(), _model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<PolicyReport>(this, "SaveSchedule.Success"), null, 5000);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task GetOrganizations()
    {
        try
        {
            _organizations = await AzureDashboardController.GetAllHostedOrganizations(await GetPackageId(), true);
            // The all-customers item comes first, followed by the organizations sorted by label;
            // Union also drops items that compare equal.
            _selectItems = new[]
            {
                new DropdownSelectorItem<int>(0,
                    LocalizationHelper.Localize<PolicyReport>(this, "AllCustomers"))
            }.Union(
                _organizations
                    .Select(x => new DropdownSelectorItem<int>(x.OrgItemId, x.Name))
                    .OrderBy(x => x.Label)
            ).ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    private async Task GetNotificationGroups()
    {
        // This method has no try/catch, so its exceptions propagate to OnInitializedAsync.
        var userId = (await Menu.Defaults.Value).UserId;
        var response = await NotificationGroupsController.GetAllNotificationGroups(userId, true);
        NotificationGroupUi[] items = response.Data;

        _notificationGroupItems = items
            .Select(g => new DropdownSelectorItem<int>(g.Id, g.Name ?? string.Empty))
            .OrderBy(g => g.Label)
            .ToArray();
    }

    private DropdownSelectorItem<int>[] _notificationGroupItems = [];

    /// <summary>
    /// Replaces the whole group list with the current selection; the change is dropped while no
    /// model is loaded.
    /// </summary>
    private Task OnNotificationGroupsChanged(IReadOnlyList<int> selectedValues)
    {
        if (_model is not null)
            _model.NotificationGroupIds = selectedValues.ToArray();

        return Task.CompletedTask;
    }

    private async Task SendReport()
    {
        try
        {
            if (_model is null)
                return;
            // Set only after the null check and cleared after the try/catch, so it resets on both
            // success and failure.
            _sendClicked = true;
            SetOrganizationId();
            await Controller.SendWindowsAgentPolicyReport(await GetPackageId(), _model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<PolicyReport>(this, "SendReport.Success"), null, 5000);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        _sendClicked = false;
    }

    private void SetOrganizationId()
    {
        // Reverse of the mapping in OpenDialog: when no loaded organization has the selected item
        // id, or none were loaded, the model gets an empty string.
        if (_model is not null)
            _model.OrganizationId = _organizations?.FirstOrDefault(o => o.OrgItemId == _organizationId)?.OrganizationId  ?? string.Empty;
    }

    /// <summary>
    /// A missing package id becomes 0.
    /// </summary>
    private async Task<int> GetPackageId() => (await Menu.Defaults.Value).PackageId ?? default;
}
