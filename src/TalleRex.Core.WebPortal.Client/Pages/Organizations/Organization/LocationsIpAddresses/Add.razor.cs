/*
 * A Blazor page, with its render tree built by hand, where a user adds an IP address range to one
 * of an organization's locations. On initialization it checks whether the current user may add
 * entries and loads the location dropdown items for the `orgItemId` query value. The form is
 * nested as LocationIpAddressFormLayout, then PageContainerExt, then PortalEditForm, and every
 * input writes straight into one shared model. A valid submit stamps the query ids onto the model,
 * calls the controller, shows a success toast and returns to the list page; a failure shows an
 * error toast and keeps the user on the form.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses;

/// <summary>
/// Add Location IP Address page.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/all-locations-ip-address/add")]
public class Add : ComponentBase
{
    /// <summary>
    /// The single model instance that the edit form validates, and that the inputs' ValueChanged
    /// callbacks change field by field; it is never replaced, so values survive re-renders and
    /// failed submits.
    /// </summary>
    private readonly LocationAddIpAddressModel _model = new();
    /// <summary>
    /// Starts empty rather than null, so the first render, which happens before loading finishes,
    /// gets a dropdown with no items.
    /// </summary>
    private DropdownSelectorItem<int>[] _locationItems = [];
    /// <summary>
    /// True from the start so the dropdown shows its loading state during the render that runs
    /// while OnInitializedAsync is still awaiting.
    /// </summary>
    private bool _isLoadingLocations = true;
    private bool _isSubmitting;
    /// <summary>
    /// False until the permission check returns, so the save button stays hidden in the first
    /// render.
    /// </summary>
    private bool _canAdd;

    [Inject] public required IJSRuntime Js { get; set; }
    [Inject] public required IconsService IconsService { get; set; }
    [Inject] public required NavigationManager NavigationManager { get; set; }
    [Inject] public required ILocationIpAddressesController LocationIpAddressesController { get; set; }
    [Inject] public required IOrganizationSharedController OrganizationShared { get; set; }
    [Inject] public required AuthStateProvider AuthStateProvider { get; set; }

    /// <summary>
    /// Read from the query string; a missing value leaves the int default of 0. Both ids feed the
    /// location lookup, the back URL and the submitted model.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // The permission check is awaited before the location load, so `_canAdd` is already set
        // when the dropdown items arrive.
        _canAdd = AuthHelper.HasPermission(await AuthStateProvider.GetCurrentUser(),
            PeerPerm.SpaceExchangeServerAllLocationsIpAddresses,
            RoleAccessTypeUi.Add);
        // Items depend on OrgItemId only; the loading flag is cleared on the next line, once the
        // items are assigned.
        _locationItems = await LocationIpAddressFormHelper.LoadLocationItems(OrganizationShared, OrgItemId, Js);
        _isLoadingLocations = false;
    }

    /// <summary>
    /// The list page URL carries the same packageId and orgItemId, so returning after a save or a
    /// cancel keeps the user in the same organization context.
    /// </summary>
    private string GetBackUrl() =>
        UrlInfo.BuildUrl(Control.SpaceExchangeServer_AllLocationsIpAddresses, packageId: PackageId, orgItemId: OrgItemId);

    private async Task HandleSubmit()
    {
        // Re-entry guard: a second submit that arrives while the first call is still awaiting
        // returns at once. The flag is reset in finally, so a retry works after a failure.
        if (_isSubmitting) return;
        _isSubmitting = true;
        try
        {
            // The ids come from the query parameters at submit time rather than from form fields,
            // so the user cannot edit them.
            _model.PackageId = PackageId;
            _model.OrgItemId = OrgItemId;
            await LocationIpAddressesController.AddOrganizationLocationIpAddresses(_model);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Add>(this, "Success_Added"));
            // Navigation happens only after the controller call and the toast complete; if either
            // throws, control jumps to the catch block and the page stays put.
            NavigationManager.NavigateTo(GetBackUrl());
        }
        catch (Exception exception)
        {
            // Any exception, including a rejection from the server, ends up as a toast; `_model`
            // keeps the entered values so the user can correct them and submit again.
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isSubmitting = false;
        }
    }

    /// <summary>
    /// Sequence numbers restart at 0 in each builder method because each RenderFragment gets its
    /// own sequence space.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LocationIpAddressFormLayout>(0);
        // BuildPage is handed to the layout as its child content, so the whole page renders inside
        // it.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)BuildPage);
        builder.CloseComponent();
    }

    private void BuildPage(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_AllLocationsIpAddressesAddNew);
        builder.AddComponentParameter(2, "ContainerClass", "");
        builder.AddComponentParameter(3, "BodyClass", "lip-form-body");
        // The container's access gate uses the list control with View access; the right to add is
        // enforced separately through `_canAdd` and SaveAccess. The nullable casts match the
        // parameters' declared types.
        builder.AddComponentParameter(4, "AccessControl", Control.SpaceExchangeServer_AllLocationsIpAddresses);
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildForm);
        builder.CloseComponent();
    }

    private void BuildForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PortalEditForm>(0);
        builder.AddComponentParameter(1, "Model", _model);
        // Fires only after validation of `_model` succeeds; invalid input never reaches
        // HandleSubmit.
        builder.AddComponentParameter(2, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        // The EditContext argument is ignored; the content reads and writes `_model` directly.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.CloseComponent();
    }

    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // The section's aria-labelledby value must match the h3 id set below, or the section loses
        // its accessible name.
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "lip-form-section lip-form-section--lead");
        builder.AddAttribute(2, "aria-labelledby", "lip-add-range");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "lip-form-heading");
        builder.OpenElement(5, "h3");
        builder.AddAttribute(6, "id", "lip-add-range");
        builder.AddContent(7, LocalizationHelper.Localize<Add>(this, "Heading_Addresses"));
        builder.CloseElement();
        builder.OpenElement(8, "p");
        builder.AddContent(9, LocalizationHelper.Localize<Add>(this, "Heading_AddressesDescription"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "lip-form-grid");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "lip-form-field-wide");
        builder.OpenComponent<EditorWithLabelFor<int>>(14);
        // The For expression binds the label and the validation messages to LocationId, while the
        // dropdown supplies the actual input.
        builder.AddComponentParameter(15, "For", (Expression<Func<int>>)(() => _model.LocationId));
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment)BuildLocationSelector);
        builder.CloseComponent();
        builder.CloseElement();

        // BuildTextField takes the outer sequence numbers 17, 19, 23, 24 and 25 and wraps its own
        // 0-based numbers in a region. The value is read at render time and the setter writes it
        // back, which gives two-way binding.
        BuildTextField(builder, 17, () => _model.StartIpAddress, "192.0.2.10",
            _model.StartIpAddress, value => _model.StartIpAddress = value);

        // The end address field shares a div with its hint paragraph, so the hint sits under that
        // field in the grid.
        builder.OpenElement(18, "div");
        BuildTextField(builder, 19, () => _model.EndIpAddress, "192.0.2.20",
            _model.EndIpAddress, value => _model.EndIpAddress = value);
        builder.OpenElement(20, "p");
        builder.AddAttribute(21, "class", "lip-form-hint");
        builder.AddContent(22, LocalizationHelper.Localize<Add>(this, "EndIpHint"));
        builder.CloseElement();
        builder.CloseElement();

        // A null placeholder means the Placeholder parameter is left out entirely.
        BuildTextField(builder, 23, () => _model.NatAddress, null,
            _model.NatAddress, value => _model.NatAddress = value);
        BuildTextField(builder, 24, () => _model.SubnetMask, "255.255.255.0",
            _model.SubnetMask, value => _model.SubnetMask = value);
        BuildTextField(builder, 25, () => _model.GatewayAddress, null,
            _model.GatewayAddress, value => _model.GatewayAddress = value);

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "lip-form-field-wide");
        builder.OpenComponent<EditorWithLabelFor<string>>(28);
        builder.AddComponentParameter(29, "For", (Expression<Func<string>>)(() => _model.Comments));
        builder.AddComponentParameter(30, "ChildContent", (RenderFragment)BuildCommentsInput);
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "lip-form-actions");
        builder.OpenComponent<SubmitButtonsPanel>(33);
        builder.AddComponentParameter(34, "ClearContainerStyle", true);
        builder.AddComponentParameter(35, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(36, "CancelButtonStyle", (ButtonStyle?)ButtonStyle.Secondary);
        builder.AddComponentParameter(37, "CancelAccess", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(38, "CancelAndExitButtonText", LocalizationHelper.Localize<Add>(this, "Cancel"));
        builder.AddComponentParameter(39, "OnCancelAndExitClick",
            EventCallback.Factory.Create(this, () => NavigationManager.NavigateTo(GetBackUrl())));
        // The save button shows only when the permission check passed; the cancel button is always
        // shown.
        builder.AddComponentParameter(40, "ShowSaveButton", _canAdd);
        builder.AddComponentParameter(41, "SaveButtonText", LocalizationHelper.Localize<Add>(this, "Add"));
        builder.AddComponentParameter(42, "SaveAccess", (AuthAccessType?)AuthAccessType.Add);
        // Because HandleSubmit awaits, the EventCallback re-renders after its first await, so the
        // button shows loading while the request runs and clears after finally resets the flag.
        builder.AddComponentParameter(43, "IsSaveLoading", _isSubmitting);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildLocationSelector(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DropdownSelector<int>>(0);
        builder.AddComponentParameter(1, "Class", "styled-as-input");
        // The array is passed as IReadOnlyList to match the parameter's declared type.
        builder.AddComponentParameter(2, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_locationItems);
        builder.AddComponentParameter(3, "DefaultLabel", LocalizationHelper.Localize<Add>(this, "SelectLocation"));
        builder.AddComponentParameter(4, "LeadingIconClass", IconsService.Class(IconUi.Location, IconSize.Small));
        builder.AddComponentParameter(5, "IsLoading", _isLoadingLocations);
        builder.AddComponentParameter(6, "AllowClear", true);
        builder.AddComponentParameter(7, "SelectedValue", _model.LocationId);
        // The selection writes straight into the model, and the next render passes it back as
        // SelectedValue.
        builder.AddComponentParameter(8, "SelectedValueChanged",
            EventCallback.Factory.Create<int>(this, value => _model.LocationId = value));
        builder.CloseComponent();
    }

    private void BuildCommentsInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TextAreaInput>(0);
        // Four visible rows; the nullable cast matches the parameter type.
        builder.AddComponentParameter(1, "Rows", (int?)4);
        builder.AddComponentParameter(2, "Value", _model.Comments);
        builder.AddComponentParameter(3, "ValueChanged",
            EventCallback.Factory.Create<string>(this, value => _model.Comments = value));
        builder.CloseComponent();
    }

    private void BuildTextField(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field,
        string? placeholder, string value, Action<string> setValue)
    {
        // The region isolates the inner sequence numbers, so repeated calls, each with a different
        // outer sequence, do not collide in the diff.
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<string>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(input =>
        {
            input.OpenComponent<TextInput<string>>(0);
            // The parameter is skipped rather than set to null, so the input keeps its own
            // default.
            if (placeholder != null)
            {
                input.AddComponentParameter(1, "Placeholder", placeholder);
            }
            // `value` is the value captured when the fragment was built; a change runs `setValue`
            // to update the model, and the re-render then supplies the new value.
            input.AddComponentParameter(2, "Value", value);
            input.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            input.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
