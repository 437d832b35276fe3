/*
 * Shows and changes the DVD disk inserted in the virtual machine given by the inherited Id.
 * EditBase's OnInitializedAsync calls BaseOnInitializedAsync once to load the disk, and both eject
 * and insert call it again after the controller call succeeds, so _disk refreshes. Each action
 * then shows a success toast, or a localized error toast if any step throws.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HyperV;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;

public partial class Dvd : EditBase
{
    /// <summary>
    /// Current inserted disk as returned by the controller; it is replaced on every reload after an
    /// eject or insert.
    /// </summary>
    private LibraryItemUi? _disk;

    protected override async Task BaseOnInitializedAsync()
    {
        _disk = await VirtualMachinesController.GetInsertedDvdDisk(Id);
    }

    private async Task EjectDisk()
    {
        try
        {
            await VirtualMachinesController.EjectDvdDisk(Id);
            // Runs only if the eject did not throw, so a failed eject skips the reload and the
            // success toast.
            await BaseOnInitializedAsync();
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Dvd>(this, "SuccessVpsEjectDvdDisk"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<Dvd>(this, "ErrorVpsEjectDvdDisk"));
        }
    }

    private async Task InsertDisk(string? isoPath)
    {
        try
        {
            // A null path returns without calling the controller, reloading or showing any toast.
            if (isoPath != null)
            {
                await VirtualMachinesController.InsertDvdDisk(Id, isoPath);
                await BaseOnInitializedAsync();
                // Unlike eject, this success toast passes no localized message.
                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<Dvd>(this, "ErrorVpsInsertDvdDisk"));
        }
    }
}
