/*
 * Routable import page that loads the virtual networks available for import, then fills the model
 * through three chained dropdowns: network, then a user for that network's service, then a package
 * for that user. Each selection handler fetches the next list from IVirtualNetworksController and
 * resets the later choices to 0. The render code shows a dropdown only once its list is non-null.
 * The _isLoading and _isUpdating flags drive the page spinner and the Save button's loading state.
 * Each server call catches its exception and shows it through ErrorHelper.ToastError instead of
 * letting it escape.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using FormEditContext = Microsoft.AspNetCore.Components.Forms.EditContext;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualNetworks
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/virtual-networks/import")]
    public class Import : ComponentBase
    {
        /// <summary>
        /// The model is bound to the form and filled in place by the dropdown callbacks.
        /// HandleSubmit sends it to the controller as is.
        /// </summary>
        private readonly VirtualNetworkImportModel _model = new VirtualNetworkImportModel();
        private bool _isLoading;
        private bool _isUpdating;
        /// <summary>
        /// Stays null if loading fails. The network dropdown then gets null items.
        /// </summary>
        private DropdownItem<ServiceVirtualNetworkSubnetsUi>[]? _logicalNetworkList;
        /// <summary>
        /// Null until a network is selected. RenderForm uses this null to decide whether to show
        /// the user dropdown.
        /// </summary>
        private DropdownItem<int>[]? _usersList;
        /// <summary>
        /// Null until a user is selected. It is set back to null on each network change, which
        /// hides the package dropdown again.
        /// </summary>
        private DropdownItem<int>[]? _packagesList;
        [Inject] public IJSRuntime Js { get; set; } = null!;
        [Inject] public IconsService IconsService { get; set; } = null!;
        [Inject] public IVirtualNetworksController VirtualNetworksController { get; set; } = null!;
        [Inject] public NavigationManager NavigationManager { get; set; } = null!;
        [Parameter] [SupplyParameterFromQuery(Name = "id")] public int Id { get; set; }
        
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            try
            {
                _isLoading = true;
                // The spinner handle is disposed when the using block ends, so it closes whether
                // the fetch succeeds or throws.
                await using (await JsHelper.ShowSpinner(Js))
                {
                    var logicalNetworks = await VirtualNetworksController.GetAvailableForImportVirtualNetworkSubnets();
                    _logicalNetworkList = logicalNetworks.Select(x =>
                            new DropdownItem<ServiceVirtualNetworkSubnetsUi>(x, $"{x.Name} ({string.Join(",", x.Subnets?.Select(y => $"{y.Subnet} - {y.Vlan}") ?? Array.Empty<string>())})"))
                        .ToArray();
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Cleared in finally so the form renders even after a failed load.
                _isLoading = false;
            }
        }

        /// <summary>
        /// Runs only through the form's OnValidSubmit, so validation has passed before the import
        /// call.
        /// </summary>
        private async Task HandleSubmit()
        {
            try
            {
                _isUpdating = true;
                await using (await JsHelper.ShowSpinner(Js))
                {
                    if (_model != null)
                    {
                        await VirtualNetworksController.ImportVirtualNetwork(_model);
                        await JsHelper.ToastSuccess(Js);
                        
                        // Reached only after the import and toast succeed. On an exception the
                        // page stays open with the user's choices intact.
                        GoBack();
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

        private void GoBack()
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.VirtualNetworks_Index));
        }

        /// <summary>
        /// Runs from the network dropdown's OnItemSelected. It uses the ServiceId of whatever
        /// network _model.Subnets holds when it runs. Does nothing if no network is set.
        /// </summary>
        private async Task NetworkSelected()
        {
            try
            {
                if (_model?.Subnets != null)
                {
                    var users = await VirtualNetworksController.GetUsersForImportNetwork(_model.Subnets.ServiceId);
                    _usersList = users.Select(x => new DropdownItem<int>(x.UserId, x.UserName ?? string.Empty)).ToArray();
                    // Resets the user to 0 because the earlier user may not belong to the new
                    // network's service.
                    _model.UserId = 0;
                    _packagesList = null;
                    _model.PackageId = 0;
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }
        
        /// <summary>
        /// Fetches packages for the current network's ServiceId and the current UserId together.
        /// The package list therefore always matches both earlier choices.
        /// </summary>
        private async Task UserSelected()
        {
            try
            {
                if (_model?.Subnets != null)
                {
                    var packages = await VirtualNetworksController.GetPackagesForImportNetwork(_model.Subnets.ServiceId, _model.UserId);
                    _packagesList = packages.Select(x => new DropdownItem<int>(x.PackageId, x.PackageName ?? string.Empty)).ToArray();
                    _model.PackageId = 0;
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// Sequence numbers in these builder calls are fixed per call site so Blazor can match
        /// frames between renders. They should stay constant, not computed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "ContainerClass", "container");
            builder.AddComponentParameter(2, "Control", Control.VirtualNetworks_Import);
            builder.AddComponentParameter(3, "ShowSpinner", _isLoading);
            builder.AddComponentParameter(4, "AccessControl", Control.VirtualNetworks_Index);
            // Reading the page only needs Read access on the index control. Saving is gated
            // separately by the Write access on the Save button.
            builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)RenderPageContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// While loading, only a labeled spinner is shown, and the method returns before the form
        /// is built.
        /// </summary>
        private void RenderPageContent(RenderTreeBuilder builder)
        {
            if (_isLoading)
            {
                builder.OpenComponent<Spinner>(7);
                builder.AddComponentParameter(8, "DisplayLabel", true);
                builder.CloseComponent();
                return;
            }

            if (_model != null)
            {
                builder.OpenComponent<PortalEditForm>(9);
                builder.AddComponentParameter(10, "Model", _model);
                builder.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<FormEditContext>(this, HandleSubmit));
                // The form's edit context argument is not used. Every render yields the same
                // RenderForm fragment.
                builder.AddAttribute(12, "ChildContent", (RenderFragment<FormEditContext>)(context => RenderForm));
                builder.CloseComponent();
            }
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<ServiceVirtualNetworkSubnetsUi>>(13);
            builder.AddComponentParameter(14, "For", (System.Linq.Expressions.Expression<Func<ServiceVirtualNetworkSubnetsUi>>)(() => _model.Subnets));
            builder.AddComponentParameter(15, "ChildContent", (RenderFragment)(networkBuilder =>
            {
                networkBuilder.OpenComponent<Dropdown<ServiceVirtualNetworkSubnetsUi>>(16);
                networkBuilder.AddComponentParameter(17, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<ServiceVirtualNetworkSubnetsUi>>(this, NetworkSelected));
                networkBuilder.AddComponentParameter(18, "Items", _logicalNetworkList);
                // With IsFirstSelectedByDefault, the dropdown component can preselect the first
                // entry when nothing is selected yet.
                networkBuilder.AddComponentParameter(19, "IsFirstSelectedByDefault", true);
                networkBuilder.AddComponentParameter(20, "SelectedKey", _model.Subnets);
                // SelectedKeyChanged writes the chosen network into the model. NetworkSelected
                // then reads that value to load users.
                networkBuilder.AddComponentParameter(21, "SelectedKeyChanged", EventCallback.Factory.Create<ServiceVirtualNetworkSubnetsUi>(this, value => _model.Subnets = value));
                networkBuilder.CloseComponent();
            }));
            builder.CloseComponent();

            // Hidden until NetworkSelected has loaded users for a network.
            if (_usersList != null)
            {
                builder.OpenComponent<EditorWithLabelFor<int>>(22);
                builder.AddComponentParameter(23, "For", (System.Linq.Expressions.Expression<Func<int>>)(() => _model.UserId));
                builder.AddComponentParameter(24, "ChildContent", (RenderFragment)(userBuilder =>
                {
                    userBuilder.OpenComponent<Dropdown<int>>(25);
                    userBuilder.AddComponentParameter(26, "Items", _usersList);
                    // Only the user dropdown has a follow-up handler. The package dropdown just
                    // stores its value.
                    userBuilder.AddComponentParameter(27, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, UserSelected));
                    userBuilder.AddComponentParameter(28, "IsFirstSelectedByDefault", true);
                    userBuilder.AddComponentParameter(29, "SelectedKey", _model.UserId);
                    userBuilder.AddComponentParameter(30, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _model.UserId = value));
                    userBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            // Shown only after a user selection has loaded packages. It is cleared when the
            // network changes, so packages from the earlier user are not listed until a new user
            // is picked.
            if (_packagesList != null)
            {
                builder.OpenComponent<EditorWithLabelFor<int>>(31);
                builder.AddComponentParameter(32, "For", (System.Linq.Expressions.Expression<Func<int>>)(() => _model.PackageId));
                builder.AddComponentParameter(33, "ChildContent", (RenderFragment)(packageBuilder =>
                {
                    packageBuilder.OpenComponent<Dropdown<int>>(34);
                    packageBuilder.AddComponentParameter(35, "Items", _packagesList);
                    packageBuilder.AddComponentParameter(36, "IsFirstSelectedByDefault", true);
                    packageBuilder.AddComponentParameter(37, "SelectedKey", _model.PackageId);
                    packageBuilder.AddComponentParameter(38, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _model.PackageId = value));
                    packageBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }

            builder.OpenElement(39, "div");
            builder.AddAttribute(40, "class", "card-body mt-2 w-75 ml-auto mr-auto");

            builder.OpenComponent<Button>(41);
            builder.AddComponentParameter(42, "Type", ButtonType.Submit);
            builder.AddComponentParameter(43, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(44, "IconClass", IconsService.Class(IconUi.Save, IconSize.Small));
            builder.AddComponentParameter(45, "IsLoading", _isUpdating);
            // Write access is required for Save, while the page as a whole only needs Read.
            builder.AddComponentParameter(46, "Access", (AuthAccessType?)AuthAccessType.Write);
            builder.AddAttribute(47, "ChildContent", (RenderFragment)(saveBuilder => saveBuilder.AddContent(48, LocalizationHelper.Localize(this, "Save"))));
            builder.CloseComponent();

            // Adds literal whitespace between the Save and Cancel buttons so they do not render
            // touching.
            builder.AddMarkupContent(49, "\r\n                ");

            builder.OpenComponent<Button>(50);
            builder.AddComponentParameter(51, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(52, "IconClass", IconsService.Class(IconUi.Cancel, IconSize.Small));
            // Cancel navigates to the index page without calling the controller, discarding
            // unsaved choices.
            builder.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create(this, GoBack));
            builder.AddAttribute(54, "ChildContent", (RenderFragment)(cancelBuilder => cancelBuilder.AddContent(55, LocalizationHelper.Localize(this, "Cancel"))));
            builder.CloseComponent();

            builder.CloseElement();
        }
    }
}
