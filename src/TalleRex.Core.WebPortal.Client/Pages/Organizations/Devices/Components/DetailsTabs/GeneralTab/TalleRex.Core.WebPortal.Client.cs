/*
 * Lets a user link a device to notification groups. On initialization the incoming ids set the
 * alerts toggle and the dropdown selection. Groups visible to the signed-in user, global ones
 * included, are then fetched and split into dropdown sections by owner. Linked global groups
 * missing from those options are kept as read-only names. Dropdown changes only update
 * _selectedValues until SetNotificationGroups sends them, and unchecking connection alerts clears
 * every link at once.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab
{
    using global::Microsoft.AspNetCore.Components;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Linq;

public partial class DeviceNotificationGroups : ComponentBase
{
    private bool _connectionAlerts = false;

    private IReadOnlyList<DropdownSelectorGroup<int>> _groups = Array.Empty<DropdownSelectorGroup<int>>();

    private IReadOnlyList<int> _selectedValues = Array.Empty<int>();
    private IReadOnlyList<string> _readOnlyGlobalGroupNames = Array.Empty<string>();

    private bool _isLoading = false;

    private bool _isApplying = false;

    [Parameter]
    public int[] SelectedNotificationGroupIds { get; set; }

    [Parameter]
    public int DeviceId { get; set; }

    [Inject]
    private INotificationGroupsController Controller { get; set; }

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // A null or empty selection leaves the alerts toggle off.
        _connectionAlerts = SelectedNotificationGroupIds?.Length > 0;
        _selectedValues = SelectedNotificationGroupIds ?? Array.Empty<int>();
        await LoadGroups();
    }

    private async Task LoadGroups()
    {
        _isLoading = true;
        try
        {
            var userId = (await Menu.Defaults.Value).UserId;
            var result = await Controller.GetAllNotificationGroups(userId, includeGlobal: true);
            var optionIds = result.Data.Select(g => g.Id).ToHashSet();

            var allLinked = await Controller.GetDeviceLinkedGlobalNotificationGroups(DeviceId);
            // Global groups already linked to the device but not among the options can't be picked
            // in the dropdown, so only their names are kept for display.
            _readOnlyGlobalGroupNames = allLinked
                .Where(g => !optionIds.Contains(g.Id))
                .Select(g => g.Name ?? string.Empty)
                .ToArray();

            // Groups are split into sections by owner. Sorting on Key == 1 puts false first, so
            // owner 1 (global) goes last, and the stable sort keeps the other owners in first-seen
            // order: owners 5, 1, 7 become 5, 7, 1. Each section takes its title from its first
            // group's OwnerName and lists its groups by name.
            _groups = result.Data
                .GroupBy(g => g.UserId)
                .OrderBy(scope => scope.Key == 1)
                .Select(scope => new DropdownSelectorGroup<int>(
                    GetScopeTitle(scope.Key, scope.First().OwnerName),
                    scope.OrderBy(g => g.Name)
                         .Select(g => new DropdownSelectorItem<int> { Key = g.Id, Label = g.Name ?? string.Empty })
                         .ToArray()))
                .ToArray();
        }
        catch (Exception ex)
        {
            // On failure a toast is shown, and any field not yet assigned keeps its previous
            // value.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Owner 1 gets the global title; any other owner uses its name, or the localized customer
    /// label when the name is null.
    /// </summary>
    private string GetScopeTitle(int ownerId, string ownerName)
        => ownerId != 1
            ? ownerName ?? LocalizationHelper.Localize(this, "Group.Customer")
            : LocalizationHelper.Localize(this, "Group.Global");

    private void OnSelectedValuesChanged(IReadOnlyList<int> values)
        => _selectedValues = values;

    private async Task OnCheckedChanged(bool connectionAlertsChecked)
    {
        // Checking the box sends nothing to the server; links are saved only through
        // SetNotificationGroups.
        _connectionAlerts = connectionAlertsChecked;
        if (!connectionAlertsChecked)
        {
            try
            {
                // Turning connection alerts off severs every group link for the device.
                SelectedNotificationGroupIds = Array.Empty<int>();
                _selectedValues = Array.Empty<int>();
                await Controller.SetDeviceNotificationGroups(DeviceId, Array.Empty<int>());
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
    }

    private async Task SetNotificationGroups()
    {
        _isApplying = true;
        try
        {
            // The selection is copied so the ids sent and stored don't share the dropdown's list,
            // and the parameter changes only after the server call succeeds.
            var ids = _selectedValues.ToArray();
            await Controller.SetDeviceNotificationGroups(DeviceId, ids);
            SelectedNotificationGroupIds = ids;
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Success.Set"));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isApplying = false;
        }
    }
}
}
