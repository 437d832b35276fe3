/*
 * Blazor page that deletes the virtual machine named by the "id" query value and then returns to
 * the list for "packageId". On load it fetches the machine, and if the machine has a current task
 * it shows a warning and stops, so no user or export path is loaded. Administrators get the
 * server's default export path filled into the delete model. Deletion goes ahead only after
 * confirmation; it runs under a spinner, shows a success toast and navigates back, while any
 * exception becomes an error toast.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines
{
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/hyper-v/virtual-machines/delete")]
    public partial class Delete
    {
        /// <summary>
        /// True only while the delete request is running; the finally block in DeleteVm resets it
        /// on success or failure.
        /// </summary>
        private bool _isUpdating = false;
        /// <summary>
        /// DeleteVm refuses to send the request until this is true.
        /// </summary>
        private bool _isConfirmed = false;
        private DeleteVirtualMachineModel _model = new DeleteVirtualMachineModel();
        private AuthUser? _currentUser;
        private MessageBox? _messageBox;

        [Inject] public IJSRuntime Js { get; set; } = default!;
        [Inject] public IVirtualMachinesController VirtualMachinesController { get; set; } = default!;
        [Inject] public NavigationManager NavigationManager { get; set; } = default!;
        [Inject] public AuthStateProvider AuthStateProvider { get; set; } = default!;
        [Parameter] [SupplyParameterFromQuery(Name = "id")] public int Id { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            
            var virtualMachine = await VirtualMachinesController.GetVirtualMachineItem(Id);
            // A null machine gives a null task id, which counts as empty, so loading continues.
            if (!string.IsNullOrEmpty(virtualMachine?.CurrentTaskId))
            {
                _messageBox?.ShowMessage(MessageBoxType.Warning, LocalizationHelper.Localize<Delete>(this, "VpsProvisioningProcess"));
                return;
            }
        
            _currentUser = await AuthStateProvider.GetCurrentUser();
            // Only administrators get the export path; for other users it keeps the model's
            // default.
            if (_currentUser.Role == Dto.Users.UserRoleUi.Administrator)
            {
                _model.ExportPath = await VirtualMachinesController.GetDefaultExportPath(Id);
            }
        }
        
        private async Task DeleteVm()
        {
            if (!_isConfirmed)
            {
                _messageBox?.ShowMessage(MessageBoxType.Warning, LocalizationHelper.Localize<Delete>(this, "VpsDeleteConfirm"));
                return;
            }
            
            try
            {
                _isUpdating = true;
                
                // The spinner is disposed when the block ends, including when the delete call
                // throws.
                await using (await JsHelper.ShowSpinner(Js))
                {
                    if (_model is not null)
                    {
                        await VirtualMachinesController.DeleteVirtualMachine(Id, _model);
                        await JsHelper.ToastSuccess(Js);
                        // Navigation happens only after the delete call and the toast succeed; on
                        // an exception the user stays on the page.
                        NavigationManager.NavigateTo(GetBackUrl());
                    }
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isUpdating = false;
            }
        }
        
        private string GetBackUrl()
        {
            return UrlInfo.BuildUrl(Control.SpaceVPS2016_Index, packageId: PackageId);
        }
    }
}
