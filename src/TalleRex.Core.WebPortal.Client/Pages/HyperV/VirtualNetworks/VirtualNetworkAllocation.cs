/*
 * Lets the user allocate a virtual network to a package. On first initialization it loads the
 * networks once into dropdown items. While loading it shows a spinner, then a form whose dropdown
 * writes the chosen network id into a single model. A valid submit sends that model with PackageId
 * to the controller, shows a success toast and navigates back to the package's virtual network
 * list. Any failure is shown as an error toast. _isLoading and _isUpdating drive the spinner and
 * the save button state across renders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;
using MainLayout = TalleRex.Core.WebPortal.Client.Shared.MainLayout;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualNetworks
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/hyper-v/virtual-networks/allocation")]
    public class VirtualNetworkAllocation : ComponentBase
    {
        /// <summary>
        /// One instance lives as long as the component does: the dropdown writes into it and the
        /// submit sends this same instance.
        /// </summary>
        private readonly VirtualNetworkAllocationModel _model = new VirtualNetworkAllocationModel();
        /// <summary>
        /// True only during OnInitializedAsync; it swaps the form for a spinner and is also passed
        /// to the container's ShowSpinner.
        /// </summary>
        private bool _isLoading;
        private bool _isUpdating;

        /// <summary>
        /// Stays null until the load succeeds, and remains null if the load throws, so the dropdown
        /// then gets null Items.
        /// </summary>
        private DropdownItem<int>[]? _networkList;

        [Inject]
        public IJSRuntime Js { get; set; } = null!;

        [Inject]
        public IconsService IconsService { get; set; } = null!;

        [Inject]
        public IVirtualNetworksController VirtualNetworksController { get; set; } = null!;

        [Inject]
        public NavigationManager NavigationManager { get; set; } = null!;

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            try
            {
                // This is set before the first await, so the render that happens while the fetch
                // is pending already shows the spinner.
                _isLoading = true;

                // The returned handle is disposed when the block exits, so the global spinner is
                // hidden whether the fetch succeeds or throws.
                await using (await JsHelper.ShowSpinner(Js))
                {
                    var networks = await VirtualNetworksController.GetVirtualNetworks(0);
                    _networkList = networks.Select(x => new DropdownItem<int>(x.Id, $"{x.Ip} - {x.Vlan}")).ToArray();
                }
            }
            catch (Exception ex)
            {
                // The error is shown as a toast instead of being thrown, so the page still renders
                // after a failed load.
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Clearing the flag in finally means the form replaces the spinner even when the
                // load failed.
                _isLoading = false;
            }
        }

        private async Task HandleSubmit()
        {
            try
            {
                _isUpdating = true;

                await using (await JsHelper.ShowSpinner(Js))
                {
                    if (_model is not null)
                    {
                        // If this throws, control skips the success toast and GoBack, so the user
                        // stays on the form with the selection kept.
                        await VirtualNetworksController.AllocateVirtualNetwork(PackageId, _model);

                        await JsHelper.ToastSuccess(Js);

                        GoBack();
                    }
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // This resets the save button's loading state on both success and failure.
                _isUpdating = false;
            }
        }

        private void GoBack()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceVPS2016_VdcVirtualNetwork, packageId: PackageId));
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "ContainerClass", "container");
            builder.AddComponentParameter(2, "Control", Control.SpaceVPS2016_VirtualNetworkAllocation);
            builder.AddComponentParameter(3, "ShowSpinner", _isLoading);
            // The method group is evaluated on every render, so it always sees the current
            // _isLoading.
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildPageContent);
            builder.CloseComponent();
        }

        private void BuildPageContent(RenderTreeBuilder builder)
        {
            // While loading, the form is not built at all, so the dropdown never renders during
            // the fetch.
            if (_isLoading)
            {
                builder.OpenComponent<Spinner>(5);
                builder.AddComponentParameter(6, "DisplayLabel", true);
                builder.CloseComponent();
            }
            else if (_model is not null)
            {
                builder.OpenComponent<PortalEditForm>(7);
                builder.AddComponentParameter(8, "Model", _model);
                builder.AddComponentParameter(9, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
                // The EditContext passed to the template is ignored; every render uses the same
                // form body.
                builder.AddComponentParameter(10, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
                builder.CloseComponent();
            }
        }

        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<int>>(11);
            // The For expression ties the editor to _model.NetworkId.
            builder.AddComponentParameter(12, "For", (System.Linq.Expressions.Expression<Func<int>>)(() => _model.NetworkId));
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<Dropdown<int>>(14);
                editor.AddComponentParameter(15, "Items", (IEnumerable<DropdownItem<int>>?)_networkList);
                editor.AddComponentParameter(16, "IsFirstSelectedByDefault", true);
                editor.AddComponentParameter(17, "SelectedKey", _model.NetworkId);
                // Because the callback's receiver is this component, the component re-renders
                // after each selection, and SelectedKey then shows the new value.
                editor.AddComponentParameter(18, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, v => _model.NetworkId = v));
                editor.CloseComponent();
            }));
            builder.CloseComponent();

            // The jump in sequence numbers is harmless, because they only need to stay fixed and
            // increasing within this builder.
            builder.OpenComponent<SubmitButtonsPanel>(20);
            builder.AddComponentParameter(21, "ShowSaveButton", true);
            builder.AddComponentParameter(22, "IsSaveLoading", _isUpdating);
            builder.AddComponentParameter(23, "ShowCancelAndExitButton", true);
            builder.AddComponentParameter(24, "SaveButtonText", LocalizationHelper.Localize<VirtualNetworkAllocation>(this, "Save"));
            // Cancel navigates back without saving anything, since it calls only GoBack and not
            // HandleSubmit.
            builder.AddComponentParameter(25, "OnCancelAndExitClick", EventCallback.Factory.Create(this, GoBack));
            builder.CloseComponent();
        }
    }
}
