/*
 * Snapshot page for a virtual machine that loads the snapshot list and offers take, apply, rename,
 * delete and delete-subtree actions. Every action goes through ApplyAction, which shows a spinner,
 * calls the controller, reloads the list through BaseOnInitializedAsync and reports success or
 * failure as a toast. Renaming takes two steps: OpenRenameModal stores the target id and current
 * name, and Rename later reads them.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/hyper-v/virtual-machines/snapshots")]
    public partial class Snapshots : EditBase
    {
        #region Injections

        // ReSharper disable once InconsistentNaming
        [Inject]
        protected CommonJS CommonJs { get; set; } = null!;

        #endregion

        #region Fields

        /// <summary>
        /// Null until the first load finishes, then replaced as a whole after every action.
        /// </summary>
        private VirtualMachineSnapshotUi[]? _snapshots;
        private ModalDialog? _modal;
        private string? _name;
        private string? _snapshotId;
        /// <summary>
        /// True only while ApplyAction runs.
        /// </summary>
        private bool _isLoading;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Also serves as the reload step after each action, so the CSS import repeats on every
        /// reload.
        /// </summary>
        protected override async Task BaseOnInitializedAsync()
        {
            await CommonJs.ImportCss("./css/tree-view-with-actions.css");
            _snapshots = (
                await VirtualMachinesController.GetVirtualMachineSnapshots(Id))
                .ToArray();
        }

        #endregion

        #region Event handlers

        private async Task TakeSnapshot()
        {
            await ApplyAction(() => VirtualMachinesController.CreateSnapshot(Id));
        }

        private async Task Apply(string? snapshotId)
        {
            if (snapshotId != null)
            {
                await ApplyAction(() => VirtualMachinesController.ApplySnapshot(Id, snapshotId));
            }
        }

        private async Task Rename()
        {
            if (_snapshotId != null && _name != null)
            {
                await ApplyAction(() => VirtualMachinesController.RenameSnapshot(Id, _snapshotId, _name.Trim()));
            }
        }

        private async Task Delete(string? snapshotId)
        {
            // The confirmation is asked before the null check, so a null id still shows the prompt
            // but sends no request.
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Snapshots>(this, "ConfirmDeleteSnapshot"))
                && snapshotId != null)
            {
                await ApplyAction(() => VirtualMachinesController.DeleteSnapshot(Id, snapshotId));
            }
        }

        private async Task DeleteSubtree(string snapshotId)
        {
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<Snapshots>(this, "ConfirmDeleteSnapshotSubtree"))
                && snapshotId != null)
            {
                await ApplyAction(() => VirtualMachinesController.DeleteSnapshotSubtree(Id, snapshotId));
            }
        }

        #endregion

        #region Private members

        private async Task ApplyAction(Func<Task> func)
        {
            try
            {
                _isLoading = true;

                // await using disposes the spinner when the try block exits, also on an exception,
                // so it is gone before the error toast appears.
                await using GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js);

                await func();

                // The success toast appears only if both the action and the reload succeed; a
                // failing reload is reported as an error even though the action already ran.
                await BaseOnInitializedAsync();

                await JsHelper.ToastSuccess(Js, timeout: 5000);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, timeoutMs: 5000);
            }
            finally
            {
                _isLoading = false;
            }
        }

        private async Task OpenRenameModal(string snapshotId, string name)
        {
            _name = name;

            _snapshotId = snapshotId;

            // _modal is dereferenced without a check, so this relies on the dialog reference being
            // assigned before the handler runs.
            await _modal!.OpenDialog();
        }

        #endregion
    }
}
