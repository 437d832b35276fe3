/*
 * Page for moving one virtual machine to a different Hyper-V service; the id and packageId query
 * values pick the machine and the package to return to. On start it loads the machine and every
 * service. It shows the machine's current service read-only and offers the other services in a
 * dropdown. A valid form submit sends the chosen destination to the controller, then returns to
 * the package's virtual machine list. If the machine cannot be found, the page navigates back at
 * once.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/hyper-v/virtual-machines/move")]
public class Move : ComponentBase
{
    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Inject]
    public IVirtualMachinesController VirtualMachinesController { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// True while a move request is in flight; it drives the page spinner and puts both buttons
    /// into their loading state.
    /// </summary>
    private bool _isUpdating;

    /// <summary>
    /// Its DestinationServiceId is bound to the dropdown, whose placeholder entry uses the key 0.
    /// </summary>
    private MoveVirtualMachineModel _model = new();
    private DropdownItem<int>[] _servers = null!;
    /// <summary>
    /// Service that currently hosts the machine; it is null when no listed service matches, which
    /// leaves the source box empty.
    /// </summary>
    private VirtualPrivateServer? _currentServer;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        VirtualMachineUi? vm = await VirtualMachinesController.GetVirtualMachineItem(Id);
        // A missing machine sends the user back to the list instead of showing an empty form.
        if (vm == null)
        {
            NavigationManager.NavigateTo(GetBackUrl());
            return;
        }

        VirtualPrivateServer[] servers = await VirtualMachinesController.GetVirtualPrivateServers();

        _currentServer = Array.Find(servers, x => x.ServiceId == vm.ServiceId);
        // Builds the choices as a placeholder with key 0 followed by every other service. For
        // example, services 3, 5 and 7 with the machine on 5 give 0, 3, 7. Leaving out the current
        // service keeps it from being picked as its own destination, and a null service name shows
        // as empty text.
        _servers = new DropdownItem<int>[]
            {
                new(0, LocalizationHelper.Localize(this, "SelectHyperVService"))
            }
            .Union(servers.Where(x => x.ServiceId != vm.ServiceId)
                .Select(x => new DropdownItem<int>(x.ServiceId, x.FullServiceName ?? string.Empty)))
            .ToArray();
    }

    private async Task MoveVm()
    {
        try
        {
            _isUpdating = true;
            // `await using` hides the spinner as the try block is left, before the catch runs on
            // failure, so the spinner is gone both after success and before the error toast.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);

            // Navigation back happens only after the move call and the success toast finish; on an
            // exception the user stays on the form and sees the error toast.
            await VirtualMachinesController.MovePackageItem(Id, _model);
            await JsHelper.ToastSuccess(Js);
            NavigationManager.NavigateTo(GetBackUrl());
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    /// <summary>
    /// Cancel and a successful move both lead back to the list page for the same package.
    /// </summary>
    private string GetBackUrl() => UrlInfo.BuildUrl(Control.SpaceVPS2016_Index, packageId: PackageId);

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<PageContainerExt>(0);
        __builder.AddComponentParameter(1, "ContainerClass", "container");
        __builder.AddComponentParameter(2, "Control", Control.SpaceVPS2016_VpsToolsMove);
        __builder.AddComponentParameter(3, "ShowSpinner", _isUpdating);
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(5);
            __builder2.AddComponentParameter(6, "Model", _model);
            // MoveVm runs only after the form's validation passes.
            __builder2.AddComponentParameter(7, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, MoveVm));
            __builder2.AddAttribute(8, "ChildContent", (RenderFragment<EditContext>)(context => __builder3 =>
            {
                __builder3.OpenComponent<EditorWithLabel>(9);
                __builder3.AddComponentParameter(10, "Label", LocalizationHelper.Localize(this, "SourceService"));
                __builder3.AddAttribute(11, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<TextInput<string>>(12);
                    // Shown for information only and disabled, so the source service cannot be
                    // changed here.
                    __builder4.AddComponentParameter(13, "Value", _currentServer?.FullServiceName);
                    __builder4.AddComponentParameter(14, "Disabled", true);
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(15, "\r\n\r\n        ");

                __builder3.OpenComponent<EditorWithLabelFor<int>>(16);
                __builder3.AddComponentParameter(17, "For", (Expression<Func<int>>)(() => _model.DestinationServiceId));
                __builder3.AddAttribute(18, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<Dropdown<int>>(19);
                    __builder4.AddComponentParameter(20, "Items", (IEnumerable<DropdownItem<int>>)_servers);
                    __builder4.AddComponentParameter(21, "SelectedKey", _model.DestinationServiceId);
                    __builder4.AddComponentParameter(22, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _model.DestinationServiceId = value));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(23, "\r\n\r\n        ");

                // Submit button, so a click goes through form validation before MoveVm runs.
                __builder3.OpenComponent<Button>(24);
                __builder3.AddComponentParameter(25, "Type", ButtonType.Submit);
                __builder3.AddComponentParameter(26, "Style", ButtonStyle.Primary);
                __builder3.AddComponentParameter(27, "IsLoading", _isUpdating);
                __builder3.AddAttribute(28, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.AddContent(29, LocalizationHelper.Localize(this, "Move"));
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(30, "\r\n        ");

                __builder3.OpenComponent<Button>(31);
                __builder3.AddComponentParameter(32, "NavigateUrl", GetBackUrl());
                __builder3.AddComponentParameter(33, "IsLoading", _isUpdating);
                __builder3.AddAttribute(34, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.AddContent(35, LocalizationHelper.Localize(this, "Cancel"));
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
