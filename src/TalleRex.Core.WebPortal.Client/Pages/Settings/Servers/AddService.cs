/*
 * A routed settings page that adds a service to a server for one resource group, with both ids
 * taken from the query string. OnInitializedAsync loads the server name for the title and the
 * group name, which is shown read-only and also used as the default service name. It also loads
 * the group's providers into dropdown items and stamps the server id onto the model. On a valid
 * submit, AddServiceAction asks whether the chosen provider is installed, refuses with a toast if
 * it is clearly not, and otherwise adds the service. It then goes to the edit page for the new
 * service id. Both async methods share _isLoading for the spinner and the save button.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers;

/// <summary>
/// Only authorized users can open the page; it has no route segments, and its inputs arrive through
/// the query string.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/servers/add-service")]
public class AddService : ComponentBase
{
    [Inject] private IJSRuntime JsRuntime { get; set; } = null!;
    [Inject] private IServiceController ServiceController { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;
    [Inject] public CommonJS CommonJs { get; set; } = null!;
    [Inject] public IServerInfoController ServerInfoController { get; set; } = null!;

    /// <summary>
    /// Read from the id query value; it is used for the title lookup, the install check, the
    /// model's ServerId and the edit-page URL after saving.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "id")]
    public int ServerId { get; set; }

    /// <summary>
    /// Read from the groupId query value; it picks both the displayed group name and the provider
    /// list.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "groupId")]
    public int GroupId { get; set; }

    private readonly AddServiceEntryUi _model = new();

    private bool _isLoading;
    /// <summary>
    /// Placeholder shown in the title until GetServerName returns, because the first render happens
    /// when OnInitializedAsync yields; it stays "..." if that call throws.
    /// </summary>
    private string _serverName = "...";
    /// <summary>
    /// Localized group name shown as a read-only label; it is assigned in OnInitializedAsync
    /// together with the default ServiceName.
    /// </summary>
    private string _groupName = null!;
    /// <summary>
    /// Dropdown entries keyed by provider id; they are assigned only if every earlier load in
    /// OnInitializedAsync succeeds.
    /// </summary>
    private DropdownItem<int>[] _providerItems = null!;

    /// <summary>
    /// The loads run in sequence, so a failure in any one of them skips the rest, shows one error
    /// toast, and still clears the spinner.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            _serverName = await ServerInfoController.GetServerName(ServerId);
            // Chained assignment: the localized group name becomes both the label text and the
            // editable default service name. For example, if the group key localizes to "Mail",
            // both read "Mail" until the user edits the name.
            _model.ServiceName = _groupName =
                LocalizationHelper.Localize(typeof(ResourceGroupNames),
                    await ServiceController.GetResourceGroupName(GroupId));

            var providers = await ServiceController.GetProvidersByGroupId(GroupId);
            // Maps each provider to a dropdown item, with ProviderId as the key and DisplayName as
            // the text, in the order the controller returned them.
            _providerItems = providers.Select(x => new DropdownItem<int>(x.ProviderId, x.DisplayName)).ToArray();

            // The model carries the server id from the query so AddService knows the target
            // server; the user has no input for it on the form.
            _model.ServerId = ServerId;

            await base.OnInitializedAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Runs only after EditForm reports a valid submit; it checks the provider, adds the service
    /// and navigates, and any exception becomes an error toast.
    /// </summary>
    private async Task AddServiceAction()
    {
        try
        {
            _isLoading = true;

            // Asks whether the chosen provider is installed on this server before creating
            // anything.
            var res = await ServiceController.ServiceIsInstalled(ServerId, _model.ProviderId);
            // Blocks only when the check succeeded and reported not installed; if the check itself
            // fails (IsSuccess false), the add still goes ahead.
            if (res.IsSuccess && !res.IsInstalled)
            {
                // The localized NotInstalled text is a format string filled with res.Message,
                // using invariant culture so the formatting does not depend on the user's locale.
                await JsHelper.ToastError(JsRuntime,
                    string.Format(CultureInfo.InvariantCulture,
                        LocalizationHelper.Localize<AddService>(this, "NotInstalled"), res.Message));
                // Returning inside try still runs finally, so the spinner clears and the user can
                // pick another provider.
                return;
            }

            // The returned id identifies the new service and goes into the edit-page URL below.
            var serviceId = await ServiceController.AddService(_model);

            await JsHelper.ToastSuccess(JsRuntime);

            // Sends the user to the edit page for the new service: for server 5 and service id 12,
            // the query carries 5 under QueryParam.Id and 12 under QueryParam.ServiceId, with the
            // server id formatted in invariant culture.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Servers_EditService,
                queryParams: new()
                {
                    {QueryParam.Id, ServerId.ToString(CultureInfo.InvariantCulture)}, {QueryParam.ServiceId, $"{serviceId}"}
                }));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JsRuntime, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Builds the page by hand with RenderTreeBuilder; the sequence numbers let Blazor's diff match
    /// frames between renders, so they must stay unique and keep increasing in source order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<PageContainerExt>(0);
        __builder.AddComponentParameter(1, "Control",
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Control.Servers_AddService));
        // The title callback appends the loaded server name: a base title T becomes "T: name", or
        // "T: ..." before the name loads.
        __builder.AddComponentParameter(2, "GetTitle", (Func<string, string>)(s => s + ": " + _serverName));
        __builder.AddComponentParameter(3, "ShowSpinner",
            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_isLoading));
        __builder.AddAttribute(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<EditForm>(5);
            __builder2.AddComponentParameter(6, "Model",
                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(_model));
            // Created with this component as receiver, so the page re-renders after
            // AddServiceAction completes and picks up the reset _isLoading.
            __builder2.AddComponentParameter(7, "OnValidSubmit",
                Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<
                    Microsoft.AspNetCore.Components.EventCallback<
                        Microsoft.AspNetCore.Components.Forms.EditContext>>(
                    Microsoft.AspNetCore.Components.EventCallback.Factory.Create<
                        Microsoft.AspNetCore.Components.Forms.EditContext>(this, AddServiceAction)));
            __builder2.AddAttribute(8, "ChildContent",
                (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(
                    (context) => (__builder3) =>
                    {
                        // Shows the form's validation messages together above the fields.
                        __builder3.OpenComponent<CustomValidationSummary>(9);
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(10, "\r\n        ");
                        __builder3.OpenComponent<EditorWithLabel>(11);
                        __builder3.AddComponentParameter(12, "Label",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                                LocalizationHelper.Localize<AddService>(this, "GroupName")));
                        __builder3.AddAttribute(13, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<FormGroup>(14);
                                __builder4.AddAttribute(15, "ChildContent",
                                    (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                                    {
                                        // A plain label rather than an input, so the group name
                                        // can't be edited; it shows _groupName as loaded.
                                        __builder5.OpenElement(16, "label");
                                        __builder5.AddContent(17, _groupName);
                                        __builder5.CloseElement();
                                    }));
                                __builder4.CloseComponent();
                            }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(18, "\r\n        ");
                        __builder3.OpenComponent<EditorWithLabel>(19);
                        __builder3.AddComponentParameter(20, "Label",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                                LocalizationHelper.Localize<AddService>(this, "ServiceName")));
                        __builder3.AddAttribute(21, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(22);
                                __builder4.AddComponentParameter(23, "Value", _model.ServiceName);
                                // Two-way binding: each edit is written into _model.ServiceName,
                                // replacing the group-name default set during initialization.
                                __builder4.AddComponentParameter(24, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this,
                                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers
                                                .CreateInferredEventCallback(this,
                                                    __value => _model.ServiceName = __value, _model.ServiceName)));
                                __builder4.CloseComponent();
                            }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(25, "\r\n        ");
                        __builder3.OpenComponent<EditorWithLabel>(26);
                        __builder3.AddComponentParameter(27, "Label",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(
                                LocalizationHelper.Localize<AddService>(this, "ServiceProvider")));
                        __builder3.AddAttribute(28, "ChildContent",
                            (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                            {
                                __builder4.OpenComponent<Dropdown<int>>(29);
                                // Reads _providerItems on each render, so the list appears once
                                // initialization has assigned it.
                                __builder4.AddComponentParameter(30, "Items",
                                    Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<
                                        IEnumerable<DropdownItem<int>>>(_providerItems));
                                // With IsFirstSelectedByDefault the dropdown preselects the first
                                // provider, which is meant to give ProviderId a value before the
                                // user picks one.
                                __builder4.AddComponentParameter(31, "IsFirstSelectedByDefault",
                                    Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                                __builder4.AddComponentParameter(32, "Style",
                                    Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                        ButtonStyle.Secondary));
                                __builder4.AddComponentParameter(33, "SelectedKey",
                                    Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(
                                        _model.ProviderId));
                                // Writes the selected provider key into _model.ProviderId, which
                                // AddServiceAction passes to both the install check and the add
                                // call.
                                __builder4.AddComponentParameter(34, "SelectedKeyChanged",
                                    Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<
                                        Microsoft.AspNetCore.Components.EventCallback<int>>(
                                        Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this,
                                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers
                                                .CreateInferredEventCallback(this,
                                                    __value => _model.ProviderId = __value, _model.ProviderId))));
                                __builder4.CloseComponent();
                            }));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(35, "\r\n        ");
                        // A flex container wraps the button panel.
                        __builder3.OpenElement(36, "div");
                        __builder3.AddAttribute(37, "class", "d-flex");
                        __builder3.OpenComponent<SubmitButtonsPanel>(38);
                        __builder3.AddComponentParameter(39, "ShowSaveButton",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                        __builder3.AddComponentParameter(40, "IsSaveLoading",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(_isLoading));
                        __builder3.AddComponentParameter(41, "ShowCancelAndExitButton",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true));
                        // Cancel goes back through CommonJs.NavigateBack instead of to a fixed
                        // URL, so the user returns to whichever page opened this one; the model is
                        // dropped unsaved.
                        __builder3.AddComponentParameter(42, "OnCancelAndExitClick",
                            Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<
                                Microsoft.AspNetCore.Components.EventCallback>(
                                Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this,
                                    async () => await CommonJs.NavigateBack())));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                    }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
