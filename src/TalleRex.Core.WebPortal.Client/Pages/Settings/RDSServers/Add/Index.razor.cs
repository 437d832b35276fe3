/*
 * Blazor page that adds an RDS server. On initialization it loads Azure services, virtual servers
 * and organizations into dropdown item arrays, then renders a form bound to the shared _model
 * through a hand-built render tree. A valid submit goes CreateAsync, then
 * BackgroundActions.RunActionAsync, then Create, then RdsController.AddRdsServer, and the page
 * moves to the server list only when that chain does not throw. The loading flag and the captured
 * submit panel reference are shared between rendering and Create.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.RDSServers.Add;

[Layout(typeof(MainLayout))]
[Authorize]
[Route("/settings/rds-servers/add")]
public class Index : ComponentBase
{
    #region DI

    [Inject]
    protected IJSRuntime JS { get; set; }

    [Inject]
    private IconsService Icon { get; set; }

    [Inject]
    protected IRdsController RdsController { get; set; }

    [Inject]
    protected IServerController ServerController { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; }

    #endregion

    /// <summary>
    /// Because the render tree is built by hand, the isolation attribute is added explicitly to
    /// each element that the component's scoped styles must match.
    /// </summary>
    private const string ScopeAttribute = "b-f7h3iz1wc2";

    private readonly RdsServerUi _model = new();
    private SubmitButtonsPanel _submitButtonsPanel;
    private bool _isLoading = false;

    /// <summary>
    /// The setter calls StateHasChanged, so the spinner and the button loading state redraw when
    /// the flag changes. Assigning _isLoading directly changes the value without forcing a render.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// The arrays start empty, so anything rendered before loading finishes shows disabled
    /// dropdowns, because Dropdown disables a selector whose item list has no entries.
    /// </summary>
    private DropdownSelectorItem<int?>[] _azureServices { get; set; } = [];

    private DropdownSelectorItem<int?>[] _virtualServers { get; set; } = [];

    private DropdownSelectorItem<string>[] _orgs { get; set; } = [];

    /// <summary>
    /// The three loads run one after another in a single try. If GetVirtualServersList throws,
    /// _azureServices is already filled, but _virtualServers and _orgs stay empty. Their dropdowns
    /// stay disabled and only one error toast is shown.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            var azureServices = await RdsController.GetAzureServices();
            _azureServices = azureServices.Select(x =>
                new DropdownSelectorItem<int?>(x.ServiceId, x.ServiceName)).ToArray();

            var virtualServers = await ServerController.GetVirtualServersList();
            _virtualServers = virtualServers.Select(x =>
               new DropdownSelectorItem<int?>(x.ServerId, x.ServerName)).ToArray();

            var orgs = await RdsController.GetAllExchangeOrganizations();
            // The organization name is both the value and the label, so the model's ItemName
            // receives the name itself.
            _orgs = orgs.Select(x =>
               new DropdownSelectorItem<string>(x.OrganizationName, x.OrganizationName)).ToArray();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Navigation happens right after RunActionAsync returns, and only when Create did not
    /// throw, so the form keeps its input after a failure.
    /// </summary>
    private async Task CreateAsync()
    {
        var title = LocalizationHelper.Localize<Index>(this, "Message_Create");
        var message = LocalizationHelper.Localize<Index>(this, "Message_CreateSuccess");

        // Any exception that escapes RunActionAsync ends the method before navigation.
        try
        {
            await BackgroundActions.RunActionAsync(Create, title, message);
        }
        catch (Exception)
        {
            return;
        }

        NavigateToListPage();
    }

    /// <summary>
    /// Failures are not caught here, so the background action sees an exception from
    /// AddRdsServer and shows it as its error toast.
    /// </summary>
    private async Task Create()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS);
            // This sets the flag only when the save-and-exit button caused the submit. The field
            // is written directly, so no extra render is requested here, and the JS spinner covers
            // the wait.
            _isLoading = _submitButtonsPanel.IsSaveAndExitSubmit;
            await RdsController.AddRdsServer(_model);
        }
        finally
        {
            // Resetting through the property in finally clears the loading state and redraws on
            // both success and failure.
            IsLoading = false;
        }
    }

    private void NavigateToListPage()
    {
        // The list page URL comes from the RDS servers index control constant rather than a
        // literal path.
        var url = UrlInfo.BuildUrl(Control.RDSServers_Index);
        NavigationManager.NavigateTo(url);
    }

    private void Cancel()
    {
        NavigateToListPage();
    }

    #region Markup

    /// <summary>
    /// Sequence numbers are fixed per call site so Blazor's diffing can match frames between
    /// renders. They must not be computed from loops or changing values.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "rds-add-server-page");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.RDSServers_Index_Add);
        // The page container's spinner follows the same loading flag that the save-and-exit button
        // uses.
        builder.AddComponentParameter(5, "ShowSpinner", IsLoading);
        builder.AddComponentParameter(6, "ContainerClass", "");
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)BuildForm);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PortalEditForm>(8);
        builder.AddComponentParameter(9, "Model", _model);
        builder.AddComponentParameter(10, "ValidationType", FormValidationType.DataAnnotations);
        // The callback wraps the parameterless CreateAsync and ignores the EditContext argument.
        // Because the receiver is this component, it re-renders after the submit completes.
        builder.AddComponentParameter(11, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, CreateAsync));
        // The EditContext given to the child content is discarded, and every context renders the
        // same BuildFormContent fragment.
        builder.AddComponentParameter(12, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "rds-add-server-fields");
        builder.AddAttribute(15, ScopeAttribute);

        builder.OpenComponent<EditorWithLabelFor<string>>(16);
        builder.AddComponentParameter(17, "For", (Expression<Func<string>>)(() => _model.FqdName));
        builder.AddComponentParameter(18, "ChildContent", (RenderFragment)BuildFqdnInput);
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(26);
        builder.AddComponentParameter(27, "For", (Expression<Func<string>>)(() => _model.ItemName));
        // Dropdown captures the current ItemName when the form renders. The setter lambda writes
        // the selection back to _model, and the next render passes the new value in as
        // SelectedValue.
        builder.AddComponentParameter(28, "ChildContent", Dropdown(29, _orgs, _model.ItemName,
            val => _model.ItemName = val, LocalizationHelper.Localize<Index>(this, "Label_Org")));
        builder.CloseComponent();

        // Dropdown uses its starting sequence plus seven further numbers. Dropdown(29) takes 29 to
        // 36, Dropdown(41) takes 41 to 48 and Dropdown(53) takes 53 to 60, so the gaps between
        // call sites leave room for all of them.
        builder.OpenComponent<EditorWithLabelFor<int?>>(38);
        builder.AddComponentParameter(39, "For", (Expression<Func<int?>>)(() => _model.ServerId));
        builder.AddComponentParameter(40, "ChildContent", Dropdown(41, _virtualServers, _model.ServerId,
            val => _model.ServerId = val, LocalizationHelper.Localize<Index>(this, "Label_Servers")));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<int?>>(50);
        builder.AddComponentParameter(51, "For", (Expression<Func<int?>>)(() => _model.AzureServiceId));
        builder.AddComponentParameter(52, "ChildContent", Dropdown(53, _azureServices, _model.AzureServiceId,
            val => _model.AzureServiceId = val, LocalizationHelper.Localize<Index>(this, "Label_SelectAzureService")));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabelFor<string>>(62);
        builder.AddComponentParameter(63, "For", (Expression<Func<string>>)(() => _model.Description));
        builder.AddComponentParameter(64, "ChildContent", (RenderFragment)BuildDescriptionInput);
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(69, "div");
        builder.AddAttribute(70, "class", "rds-add-server-actions");
        builder.AddAttribute(71, ScopeAttribute);
        builder.OpenComponent<SubmitButtonsPanel>(72);
        // Only the save-and-exit and cancel buttons are shown. That is why Create checks
        // IsSaveAndExitSubmit before showing the loading state.
        builder.AddComponentParameter(73, "ShowSaveButton", false);
        builder.AddComponentParameter(74, "IsSaveAndExitLoading", IsLoading);
        builder.AddComponentParameter(75, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(76, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(77, "SaveAndExitButtonText", LocalizationHelper.Localize<Index>(this, "Button_AddServer"));
        builder.AddComponentParameter(78, "OnCancelAndExitClick", EventCallback.Factory.Create(this, Cancel));
        // The reference is assigned after the panel renders. Create depends on it, and a submit
        // can only come from the rendered panel, so the reference is set by then.
        builder.AddComponentReferenceCapture(79, value => _submitButtonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildFqdnInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TrailingIconWrapper>(19);
        builder.AddComponentParameter(20, "IconClass", Icon.Class(IconUi.Server, IconSize.Small));
        builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(inner =>
        {
            inner.OpenComponent<TextInput<string>>(22);
            inner.AddComponentParameter(23, "Value", _model.FqdName);
            // Each keystroke commit is written straight into _model. The callback's receiver is
            // this page, so the page re-renders with the new value.
            inner.AddComponentParameter(24, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
            {
                _model.FqdName = value;
            }));
            inner.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildDescriptionInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextAreaInput>(65);
        builder.AddComponentParameter(66, "Value", _model.Description);
        // The description is stored on the model just as the FQDN input stores its value.
        // Validation still runs only on submit through the form's DataAnnotations setting.
        builder.AddComponentParameter(67, "ValueChanged", EventCallback.Factory.Create<string>(this, value =>
        {
            _model.Description = value;
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// This builds a selector fragment for any value type and takes eight consecutive sequence
    /// numbers starting at sequence. Items and the selected value are captured when the fragment is
    /// created, not when it renders.
    /// </summary>
    private RenderFragment Dropdown<T>(int sequence, DropdownSelectorItem<T>[] items, T selectedValue,
        Action<T> onItemSelected, string defaultLabel) => builder =>
    {
        builder.OpenComponent<DropdownSelector<T>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Class", "styled-as-input");
        builder.AddComponentParameter(sequence + 2, "Items", (IReadOnlyList<DropdownSelectorItem<T>>)items);
        builder.AddComponentParameter(sequence + 3, "SelectedValue", selectedValue);
        builder.AddComponentParameter(sequence + 4, "OnItemSelected", EventCallback.Factory.Create<T>(this, onItemSelected));
        builder.AddComponentParameter(sequence + 5, "DefaultLabel", defaultLabel);
        // AllowClear lets the user reset the selection, so the bound model property can go back to
        // null for the int? fields, or to the cleared value for string fields.
        builder.AddComponentParameter(sequence + 6, "AllowClear", true);
        // An empty list disables the selector. This happens before loading finishes and after a
        // load failure.
        builder.AddComponentParameter(sequence + 7, "Disabled", !items.Any());
        builder.CloseComponent();
    };

    #endregion
}
