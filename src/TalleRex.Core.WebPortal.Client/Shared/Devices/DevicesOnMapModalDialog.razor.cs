/*
 * Shows a modal listing location points, each paired with a connection-status icon and popover.
 * OpenDialog rebuilds the item-to-icon map from the given array, re-renders, then opens the modal,
 * while GetDeviceConnectStatusIcon picks label, popover text and colour from each item's status
 * string.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.LocationViewer;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public partial class DevicesOnMapModalDialog : ComponentBase
{
    private ModalDialog? _modal;
    /// <summary>
    /// Dictionary.Add throws on an item equal to one already stored, so the array passed to
    /// OpenDialog must hold no duplicates.
    /// </summary>
    private readonly Dictionary<LocationPointItem, IconWithPopoverModel> _locationItems = new();

    public async Task OpenDialog(LocationPointItem[] items)
    {
        // With no modal instance the call returns without changing the map or opening anything.
        if (_modal != null)
        {
            _locationItems.Clear();
            foreach (var item in items)
            {
                _locationItems.Add(item, GetDeviceConnectStatusIcon(item));
            }

            // Re-rendering first lets the modal show the new entries rather than the previous
            // call's.
            StateHasChanged();
            await _modal.OpenDialog();
        }
    }

    IconWithPopoverModel GetDeviceConnectStatusIcon(LocationPointItem item)
    {
        // Online uses success colour and check-in text, Offline and Orphaned use last-seen text
        // flagged true, and any other status, null included, throws ArgumentOutOfRangeException.
        return item.Status switch
        {
            "Online" => IconWithPopoverHelper.GetStatusIconWithMessage(
                LocalizationHelper.Localize(DeviceConnectStatusUi.Connected),
                IconWithPopoverHelper.GetPopoverMessageModel(string.Format(this.Localize("LastCheckIn"), item.LastHeartbeat), false),
                ColorStyle.Success
            ),
            "Offline" => IconWithPopoverHelper.GetStatusIconWithMessage(
                LocalizationHelper.Localize(DeviceConnectStatusUi.Disconnected),
                IconWithPopoverHelper.GetPopoverMessageModel(string.Format(this.Localize("LastSeen"), item.LastHeartbeat), true),
                ColorStyle.Danger
            ),
            "Orphaned" => IconWithPopoverHelper.GetStatusIconWithMessage(
                LocalizationHelper.Localize(DeviceConnectStatusUi.Orphaned),
                IconWithPopoverHelper.GetPopoverMessageModel(string.Format(this.Localize("LastSeen"), item.LastHeartbeat), true),
                ColorStyle.Primary
            ),
            _ => throw new ArgumentOutOfRangeException()
        };
    }

}
