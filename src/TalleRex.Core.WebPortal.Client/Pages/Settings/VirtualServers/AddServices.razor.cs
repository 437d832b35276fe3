/*
 * Blazor page that reads a server id from the "id" query string, loads the virtual services that
 * server can take and submits the user's chosen service ids. Initialization fetches the model
 * through the controller under a spinner, and submission sends the ids, shows a success toast and
 * navigates back. Both paths catch any exception, show it as an error toast and clear the loading
 * flag in finally.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualServers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualServers
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/virtual-servers/add-services")]
    public partial class AddServices : ComponentBase
    {
        /// <summary>
        /// Starts as an empty array rather than null, so the Any() check never sees null before a
        /// selection is made.
        /// </summary>
        private int[] _selectedServices = Array.Empty<int>();
        /// <summary>
        /// Stays null if loading fails, because the exception is only caught and toasted.
        /// </summary>
        private AddServicesEntryUi _model;
        private bool _isLoading;

        [Inject] public IJSRuntime Js { get; set; }
        [Inject] public IVirtualServersController VirtualServersController { get; set; }
        [Inject] public NavigationManager NavigationManager { get; set; }
        [Inject] public CommonJS CommonJs { get; set; }
        
        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public int ServerId { get; set; }
        
        protected override async Task OnInitializedAsync()
        {
            try
            {
                _isLoading = true;
                // The spinner is disposed asynchronously when the try block exits, including on an
                // exception, before the catch runs.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                _model = await VirtualServersController.GetAvailableVirtualServices(ServerId);
            }
            catch (Exception e)
            {
                await Helpers.ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isLoading = false;
            }
            
            await base.OnInitializedAsync();
        }

        private async Task AddVirtualServices()
        {
            try
            {
                // An empty selection returns with no call or toast, and finally still clears the
                // flag.
                if (!_selectedServices.Any()) return;

                _isLoading = true;
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await VirtualServersController.AddVirtualServices(ServerId, _selectedServices);
                await JsHelper.ToastSuccess(Js);
                // Navigation happens only after a successful add, so a failure toasts and leaves
                // the user on the page.
                await CommonJs.NavigateBack();
            }
            catch (Exception e)
            {
                await Helpers.ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isLoading = false;
            }
        }
    }
}
