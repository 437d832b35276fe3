/*
 * A Blazor component that loads, creates, copies, imports, saves and deletes a hosting add-on for
 * the user given by UserId, choosing its mode from the Id and Action parameters. On initialization
 * LoadEditorAsync fetches the user, a reseller template-editing flag, the add-on model and
 * e-commerce product data in that order. The render tree then shows a spinner, an error panel with
 * retry, or the form, depending on that state. Form fields and embedded quota and product editors
 * read from and write back into the shared _model, which HandleSubmit sends to the server from
 * either the full button panel or a compact split button. The _isUpdating and _isDeleting flags
 * block overlapping actions, and component references captured during rendering are read later by
 * the submit paths.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingAddons.Components;
public class EditComponent : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to every element this component renders. The icon markup strings
    /// in the compact menu repeat the same text literally, so changing this constant alone leaves
    /// those icons out of step.
    /// </summary>
    private const string ScopeAttribute = "b-c5rflogb3m";

    /// <summary>
    /// Single instance every editor binds to; BindAddon replaces it wholesale on each load or
    /// retry, so editors must read it through the field, not a captured copy.
    /// </summary>
    private HostingAddonEditModel _model = new();
    private bool _ecommerceProductEnabled;
    /// <summary>
    /// Null until loaded; BuildQuotasBody renders no quota editor while it or the user role is
    /// unknown.
    /// </summary>
    private bool? _isAllowResellerToEditTemplates;
    /// <summary>
    /// Set as a side effect of GetHostingAddonQuotas and passed to the product editor; it stays
    /// false until a quota component has requested the quotas.
    /// </summary>
    private bool _isDomain;
    private bool _isEcommerceOwner;
    private bool _isLoading;
    private bool _isDeleting;
    private string? _errorMessage;
    private UserUi? _selectedUser;
    private bool _isUpdating;
    private SubmitButtonsPanel? _buttonsPanel;
    private EditForm? _editForm;
    /// <summary>
    /// Non-null only while a compact save is running; it overrides the button panel's save-and-exit
    /// flag inside HandleSubmit.
    /// </summary>
    private bool? _compactSaveAndExit;

    [Inject]
    public IJSRuntime Js { get; set; } = null!;
    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;
    [Inject]
    public IPackageController PackageController { get; set; } = null!;
    [Inject]
    public IPackageQuotasController PackageQuotasController { get; set; } = null!;
    [Inject]
    public IDomainDnsController DomainDnsController { get; set; } = null!;
    [Inject]
    public IUsersController UsersController { get; set; } = null!;
    [Inject]
    public ISystemController SystemController { get; set; } = null!;
    [Inject]
    public IEcommerceController EcommerceController { get; set; } = null!;
    [Inject]
    public IconsService IconsService { get; set; } = null!;
    [Parameter]
    public int? Id { get; set; }
    [Parameter]
    public int UserId { get; set; }
    [Parameter]
    public string? Action { get; set; }

    /// <summary>
    /// Guards saving and deleting against each other, and disables the compact cancel button while
    /// either runs.
    /// </summary>
    private bool IsBusy => _isUpdating || _isDeleting;

    /// <summary>
    /// Null when the user has not been loaded, so callers compare with == true or != true and treat
    /// an unknown role as non-admin.
    /// </summary>
    private bool? SelectedUserIsAdmin => _selectedUser is null
        ? null
        : _selectedUser.Role == UserRoleUi.Administrator;

    /// <summary>
    /// Both null and zero count as no source add-on, which puts the page in plain create mode.
    /// </summary>
    private bool HasSourceHostingAddon => Id is > 0;

    /// <summary>
    /// Case-insensitive, so "copy" and "COPY" both select the copy mode.
    /// </summary>
    private bool IsCopyAction => string.Equals(Action, "Copy", StringComparison.OrdinalIgnoreCase);

    private bool IsImportAction => string.Equals(Action, "Import", StringComparison.OrdinalIgnoreCase);

    private bool IsSourceAction => IsCopyAction || IsImportAction;

    private bool ShouldCopyCurrentHostingAddon => HasSourceHostingAddon && IsCopyAction;

    private bool ShouldImportInheritedHostingAddon => HasSourceHostingAddon && IsImportAction;

    /// <summary>
    /// Example: Id 5 with Action "Copy" is new (a copy is created), Id 5 with no Action is an edit,
    /// Id null or 0 is new whatever the Action is.
    /// </summary>
    private bool IsNewHostingAddon => !HasSourceHostingAddon || IsSourceAction;

    /// <summary>
    /// Only a plain edit of an existing add-on can be deleted; copy and import pages show no delete
    /// button or menu option.
    /// </summary>
    private bool CanDelete => HasSourceHostingAddon && !IsSourceAction;

    /// <summary>
    /// An edit page only needs view access to open, while saving it needs edit access (see
    /// SaveAccess); create, copy and import need add access for both.
    /// </summary>
    private AuthAccessType PageAccess => IsNewHostingAddon ? AuthAccessType.Add : AuthAccessType.View;

    private AuthAccessType SaveAccess => IsNewHostingAddon ? AuthAccessType.Add : AuthAccessType.Edit;

    /// <summary>
    /// Receives a format string from the page container and fills {0} with the current plan name;
    /// copy and import use fixed localized titles instead, so the source plan's name never appears
    /// in them.
    /// </summary>
    private string GetTitle(string title)
    {
        if (ShouldCopyCurrentHostingAddon)
        {
            return LocalizationHelper.Localize(this, "CopyPageTitle");
        }

        if (ShouldImportInheritedHostingAddon)
        {
            return LocalizationHelper.Localize(this, "ImportPageTitle");
        }

        return string.Format(CultureInfo.InvariantCulture, title, _model.PlanName ?? string.Empty);
    }

    private string GetEditorDescription()
    {
        return LocalizationHelper.Localize(this, IsNewHostingAddon ? "CreateDescription" : "EditDescription");
    }

    /// <summary>
    /// Base initialization is awaited first, then the whole load sequence; the first render happens
    /// with _isLoading already true, so the spinner shows until loading ends.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadEditorAsync();
    }

    /// <summary>
    /// Order matters: the user is fetched first because BindAddon and SetPackageToModel branch on
    /// its role, and BindEcommerce runs last because it writes into the model that BindAddon has
    /// just replaced. Any exception from the first three steps switches the page to the error
    /// state.
    /// </summary>
    private async Task LoadEditorAsync()
    {
        _isLoading = true;
        // Clearing the old message makes a retry show the spinner instead of the previous error
        // panel.
        _errorMessage = null;

        try
        {
            _selectedUser = await UsersController.GetUserInfo(UserId);
            _isAllowResellerToEditTemplates = await SystemController.GetIsAllowResellerToEditTemplates();
            await BindAddon();
            await BindEcommerce();
        }
        catch (Exception ex)
        {
            _errorMessage = LocalizationHelper.Localize(this, "LoadingError");
            await Helpers.ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Reruns the full sequence, rebuilding _model from the server and dropping any unsaved edits.
    /// </summary>
    private Task RetryLoading()
    {
        return LoadEditorAsync();
    }

    /// <summary>
    /// Three paths: a blank model for plain create, a fetched model edited in place, or a fetched
    /// model turned into a copy or an import. Non-admin users may only create or copy when
    /// resellers are allowed custom plans.
    /// </summary>
    private async Task BindAddon()
    {
        if (!HasSourceHostingAddon)
        {
            // A fresh model carries only the owner; the package and server ids come from
            // SetPackageToModel when the user is a reseller.
            _model = new()
            {
                UserId = UserId
            };
            await SetPackageToModel();

            // Administrators skip the custom-plan permission check entirely.
            if (SelectedUserIsAdmin == true)
            {
                return;
            }

            var isAllowResellerToCreateCustomPlans = await SystemController.GetIsAllowResellerToCreateCustomPlans();
            // Only an explicit false sends the user back; a null answer lets creation continue.
            if (isAllowResellerToCreateCustomPlans == false)
            {
                RedirectBack();
            }

            return;
        }

        // Id is known to be positive here because HasSourceHostingAddon was true.
        var model = await PackageController.GetHostingAddon(Id!.Value);
        if (model is null)
        {
            RedirectBack();
            return;
        }

        _model = model;
        // The owner is overwritten with the page's UserId, so a copy or import belongs to the user
        // being viewed, not to the source plan's owner.
        _model.UserId = UserId;
        await SetPackageToModel();

        if (ShouldCopyCurrentHostingAddon)
        {
            if (SelectedUserIsAdmin != true)
            {
                var isAllowResellerToCreateCustomPlans = await SystemController.GetIsAllowResellerToCreateCustomPlans();
                if (isAllowResellerToCreateCustomPlans == false)
                {
                    RedirectBack();
                }
            }

            _model.PlanId = 0;
            // The localized CopyOf text is used as a format string around the old name, so {0} in
            // it receives the source plan name; PlanId is zeroed before this.
            _model.PlanName = string.Format(LocalizationHelper.Localize(this, "CopyOf"), _model.PlanName);
        }

        if (ShouldImportInheritedHostingAddon)
        {
            // Only add-ons marked as inheritable by resellers may be imported.
            if (!_model.InheritableByReseller)
            {
                RedirectBack();
            }

            // The source id is kept as ParentPlanId before PlanId is zeroed; SaveHostingAddon also
            // receives the import flag.
            _model.ParentPlanId = _model.PlanId;
            _model.PlanId = 0;
        }
    }

    /// <summary>
    /// Only resellers get package and server ids; a reseller without a package gets 0 for both,
    /// which GetHostingAddonQuotas later sends as -1.
    /// </summary>
    private async Task SetPackageToModel()
    {
        if (_selectedUser?.Role == UserRoleUi.Reseller)
        {
            var package = await PackageController.GetPackageByResellerId(_model.UserId);
            _model.PackageId = package?.PackageId ?? 0;
            _model.ServerId = package?.ServerId ?? 0;
        }
    }

    /// <summary>
    /// Always returns to the add-on list of the current UserId, whichever mode the page was in.
    /// </summary>
    private void RedirectBack()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.HostingAddons_Index, UserId));
    }

    /// <summary>
    /// Errors are shown as a toast and swallowed here, so a failing e-commerce service leaves the
    /// editor usable without the product section data.
    /// </summary>
    private async Task BindEcommerce()
    {
        try
        {
            _isEcommerceOwner = await EcommerceController.IsEcommerceOwner(UserId);

            // Copy and import pages also have a source Id, so the source's product is loaded and
            // carried into the new add-on's model.
            if (_isEcommerceOwner && HasSourceHostingAddon)
            {
                var product = await EcommerceController.GetEcProduct(Id!.Value);

                if (product is not null)
                {
                    // A found product turns the product checkbox on; with no product the section
                    // stays unchecked and _model.Product keeps whatever BindAddon loaded.
                    _ecommerceProductEnabled = true;
                    _model.Product = product;
                }
            }
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task DeleteAddon()
    {
        // Blocks deletion outside plain edit mode and a second click while a delete is still
        // running.
        if (!CanDelete || _isDeleting)
        {
            return;
        }

        // The localized confirmation text is a format string that receives the plan name.
        var isConfirmed = await JsHelper.Confirm(
            Js,
            string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize(this, "ConfirmDelete"), _model.PlanName),
            IconsService.Class(IconUi.Trash, IconSize.Large)
            );

        if (!isConfirmed)
        {
            return;
        }

        try
        {
            _isDeleting = true;
            await PackageController.DeleteHostingAddon(Id!.Value);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "HostingAddonDeletedSuccessfully"));
            // Navigation happens only after the success toast; on failure the page stays put and
            // _isDeleting is reset in finally.
            RedirectBack();
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isDeleting = false;
        }
    }

    /// <summary>
    /// The compact buttons are plain buttons rather than submit buttons, so this runs form
    /// validation itself and only then calls HandleSubmit. _editForm is present because the compact
    /// buttons render inside the form.
    /// </summary>
    private async Task CompactSaveAsync(bool saveAndExit)
    {
        if (IsBusy || !await _editForm!.Validate())
        {
            return;
        }

        // Example: the main compact button passes false and keeps the user on the editor; the
        // menu's Save and exit option passes true and returns to the list.
        _compactSaveAndExit = saveAndExit;
        try
        {
            await HandleSubmit();
        }
        finally
        {
            // Reset in finally so a later submit from the full button panel reads the panel's own
            // flag again.
            _compactSaveAndExit = null;
        }
    }

    /// <summary>
    /// Runs both from the EditForm's valid-submit callback and from CompactSaveAsync. The spinner
    /// is disposed when the try block ends, whether the save succeeds or throws.
    /// </summary>
    private async Task HandleSubmit()
    {
        try
        {
            _isUpdating = true;
            await using var spinner = await JsHelper.ShowSpinner(Js);

            // Returns the id of the saved add-on, which the stay-on-page path uses to reopen the
            // editor.
            var addonId = await PackageController.SaveHostingAddon(
                _model,
                ShouldCopyCurrentHostingAddon,
                ShouldImportInheritedHostingAddon
                );
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "HostingAddonSavedSuccessfully"));

            // A null override means the submit came from the full button panel, whose reference
            // was captured while rendering.
            if (_compactSaveAndExit ?? _buttonsPanel!.IsSaveAndExitSubmit)
            {
                RedirectBack();
            }
            else
            {
                // Staying reloads the edit route with the saved id as a query parameter, so after
                // creating, copying or importing, the page reopens in edit mode for the new
                // record.
                Helpers.NavigationManagerHelper.RedirectTo(
                    NavigationManager,
                    UrlInfo.BuildUrl(
                        Control.HostingAddons_Edit,
                        UserId,
                        queryParams: new()
                        {
                             { QueryParam.HostingAddons_PlanId, addonId.ToString(CultureInfo.InvariantCulture) }
                        })
                    );
            }
        }
        catch (Exception ex)
        {
            await Helpers.ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    /// <summary>
    /// Create, copy and import use the add page's control; only plain edits use the edit page's
    /// control.
    /// </summary>
    private Control GetControl()
    {
        return IsNewHostingAddon ? Control.HostingAddons_Add : Control.HostingAddons_Edit;
    }

    /// <summary>
    /// Called by the quota components when they load. Besides returning the quota groups, it sets
    /// _isDomain: true only when a group contains the top-level-domain quota with a nonzero
    /// allocated value.
    /// </summary>
    private async Task<List<DataSetQuotaGroupUi>?> GetHostingAddonQuotas()
    {
        // Zero package and server ids are sent as -1 and a missing Id as 0; for example, an
        // administrator's new add-on sends (-1, 0, -1).
        var quotas = await PackageQuotasController.GetHostingPlanQuotasWithoutOffers(
            _model.PackageId == 0 ? -1 : _model.PackageId,
            Id ?? 0,
            _model.ServerId == 0 ? -1 : _model.ServerId
            );

        var topLevelQuotaId = await DomainDnsController.GetTopLevelDomainsQuotaId();

        // A null result or null group lists leave _isDomain false rather than throwing.
        _isDomain = quotas?
            .SelectMany(x => x.Quotas ?? [])
            .Any(o => o.QuotaId == topLevelQuotaId && o.QuotaAllocatedValue != 0) ?? false;

        return quotas;
    }

    /// <summary>
    /// Unchecking drops the product from the model; checking again starts from an empty product, so
    /// a product loaded by BindEcommerce is lost once the box is toggled off and on.
    /// </summary>
    private void EcommerceProductEnabledChanged(bool ecommerceProductEnabled)
    {
        _ecommerceProductEnabled = ecommerceProductEnabled;
        _model.Product = ecommerceProductEnabled ? new() : null;
    }

    /// <summary>
    /// Sequence numbers are literal constants fixed per call site so Blazor's diffing can match
    /// frames between renders; a new frame needs a number not used elsewhere in this component's
    /// tree.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "hosting-addon-editor");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", GetControl());
        builder.AddComponentParameter(5, "GetTitle", new Func<string, string>(GetTitle));
        builder.AddComponentParameter(6, "ShowSpinner", false);
        builder.AddComponentParameter(7, "Class", "hae-page-container");
        builder.AddComponentParameter(8, "ContainerClass", "");
        builder.AddComponentParameter(9, "BodyClass", "hosting-addon-editor-body");
        builder.AddComponentParameter(10, "AccessControl", Control.HostingAddons_Index);
        // The page container enforces PageAccess against the add-on list's control, not against
        // the add or edit control passed above.
        builder.AddComponentParameter(11, "Access", (AuthAccessType?)PageAccess);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders exactly one of three states, checked in order: loading, error with cancel and retry,
    /// or the form.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "hae-loading");
            builder.AddAttribute(15, "role", "status");
            builder.AddAttribute(16, "aria-live", "polite");
            builder.AddAttribute(17, ScopeAttribute);
            builder.OpenComponent<Spinner>(18);
            builder.AddComponentParameter(19, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // The error panel's Retry reruns LoadEditorAsync and Cancel returns to the list.
        if (!string.IsNullOrWhiteSpace(_errorMessage))
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "hae-error-state");
            builder.AddAttribute(22, "role", "alert");
            builder.AddAttribute(23, ScopeAttribute);
            builder.OpenComponent<Alert>(24);
            builder.AddComponentParameter(25, "Style", AlertStyle.Danger);
            builder.AddComponentParameter(26, "Class", "hae-error");
            builder.AddAttribute(27, "ChildContent", (RenderFragment)(content => content.AddContent(28, _errorMessage)));
            builder.CloseComponent();
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "hae-error-actions");
            builder.AddAttribute(32, ScopeAttribute);
            builder.OpenComponent<Button>(33);
            builder.AddComponentParameter(34, "Type", ButtonType.Button);
            builder.AddComponentParameter(35, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(36, "OnClick", EventCallback.Factory.Create(this, new Action(RedirectBack)));
            builder.AddAttribute(37, "ChildContent", (RenderFragment)(content => content.AddContent(38, LocalizationHelper.Localize(this, "Cancel"))));
            builder.CloseComponent();
            builder.OpenComponent<Button>(40);
            builder.AddComponentParameter(41, "Type", ButtonType.Button);
            builder.AddComponentParameter(42, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(RetryLoading)));
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(content => content.AddContent(45, LocalizationHelper.Localize(this, "Retry"))));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<EditForm>(46);
        builder.AddComponentParameter(47, "Model", _model);
        builder.AddComponentParameter(48, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(HandleSubmit)));
        // The EditContext is ignored; the form content reads _model directly.
        builder.AddAttribute(49, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
        // The captured form is what CompactSaveAsync validates; it is assigned after rendering,
        // and only while the form state is shown.
        builder.AddComponentReferenceCapture(217, value => _editForm = (EditForm)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the general settings, the optional e-commerce panel, the quotas panel, then two
    /// action bars: the full SubmitButtonsPanel and a compact set of cancel and split save buttons.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "hae-form-content");
        builder.AddAttribute(52, ScopeAttribute);

        builder.OpenElement(53, "section");
        builder.AddAttribute(54, "class", "hae-section");
        builder.AddAttribute(55, "aria-labelledby", "hosting-addon-general-settings");
        builder.AddAttribute(56, ScopeAttribute);
        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "hae-section-heading");
        builder.AddAttribute(59, ScopeAttribute);
        builder.OpenElement(60, "h3");
        builder.AddAttribute(61, "id", "hosting-addon-general-settings");
        builder.AddAttribute(62, ScopeAttribute);
        builder.AddContent(63, LocalizationHelper.Localize(this, "GeneralSettings"));
        builder.CloseElement();
        builder.OpenElement(65, "p");
        builder.AddAttribute(66, ScopeAttribute);
        builder.AddContent(67, GetEditorDescription());
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(69, "div");
        builder.AddAttribute(70, "class", "hae-fields-grid");
        builder.AddAttribute(71, ScopeAttribute);

        builder.OpenElement(72, "div");
        builder.AddAttribute(73, "class", "hae-field-wide hae-name-field");
        builder.AddAttribute(74, ScopeAttribute);
        builder.OpenComponent<EditorWithLabelFor<string>>(75);
        builder.AddComponentParameter(76, "For", (Expression<Func<string>>)(() => _model.PlanName));
        builder.AddAttribute(77, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextInput<string>>(78);
            editor.AddComponentParameter(79, "Value", _model.PlanName);
            editor.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => _model.PlanName = value)));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(82, "div");
        builder.AddAttribute(83, "class", "hae-field-wide hae-description-field");
        builder.AddAttribute(84, ScopeAttribute);
        builder.OpenComponent<EditorWithLabelFor<string>>(85);
        builder.AddComponentParameter(86, "For", (Expression<Func<string>>)(() => _model.PlanDescription));
        builder.AddAttribute(87, "ChildContent", (RenderFragment)(editor =>
        {
            editor.OpenComponent<TextAreaInput>(88);
            editor.AddComponentParameter(89, "Value", _model.PlanDescription);
            editor.AddComponentParameter(90, "ValueChanged", EventCallback.Factory.Create<string>(this, new Action<string>(value => _model.PlanDescription = value)));
            editor.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // Only administrators can mark an add-on as inheritable by resellers, the flag that import
        // mode later requires.
        if (SelectedUserIsAdmin == true)
        {
            builder.OpenElement(91, "div");
            builder.AddAttribute(92, "class", "hae-field-wide hae-checkbox-field");
            builder.AddAttribute(93, ScopeAttribute);
            builder.OpenComponent<CheckBoxFor<bool>>(94);
            builder.AddComponentParameter(95, "For", (Expression<Func<bool>>)(() => _model.InheritableByReseller));
            builder.AddComponentParameter(96, "Value", _model.InheritableByReseller);
            builder.AddComponentParameter(97, "ValueChanged", EventCallback.Factory.Create<bool>(this, new Action<bool>(value => _model.InheritableByReseller = value)));
            builder.CloseComponent();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();

        // Resellers or users who do not own e-commerce see no product section at all.
        if (_isEcommerceOwner)
        {
            builder.OpenComponent<CollapsedPanel>(98);
            builder.AddComponentParameter(99, "ThinLayout", false);
            builder.AddComponentParameter(100, "Bordered", false);
            builder.AddComponentParameter(101, "Class", "hae-panel");
            builder.AddComponentParameter(102, "BodyClass", "hae-panel-body");
            builder.AddAttribute(103, "Header", (RenderFragment)(header => header.AddContent(104, LocalizationHelper.Localize(this, "EcommerceProduct"))));
            builder.AddAttribute(105, "Body", (RenderFragment)BuildEcommerceBody);
            builder.CloseComponent();
        }

        builder.OpenComponent<CollapsedPanel>(126);
        builder.AddComponentParameter(127, "ThinLayout", false);
        builder.AddComponentParameter(128, "Bordered", false);
        builder.AddComponentParameter(129, "Class", "hae-panel");
        builder.AddComponentParameter(130, "BodyClass", "hae-panel-body");
        builder.AddAttribute(131, "Header", (RenderFragment)(header => header.AddContent(132, LocalizationHelper.Localize(this, "Quotas"))));
        builder.AddAttribute(133, "Body", (RenderFragment)BuildQuotasBody);
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(156, "div");
        builder.AddAttribute(157, "class", "hae-actions");
        builder.AddAttribute(158, ScopeAttribute);
        // Its reference is captured so HandleSubmit can tell which of its two save buttons was
        // used.
        builder.OpenComponent<SubmitButtonsPanel>(159);
        builder.AddComponentParameter(160, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(161, "CancelAndExitButtonText", LocalizationHelper.Localize(this, "Cancel"));
        builder.AddComponentParameter(162, "OnCancelAndExitClick", EventCallback.Factory.Create(this, new Action(RedirectBack)));
        builder.AddComponentParameter(163, "ShowDeleteButton", CanDelete);
        builder.AddComponentParameter(164, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(165, "ShowSaveButton", true);
        builder.AddComponentParameter(166, "ClearContainerStyle", true);
        // The && short-circuits, so the panel reference is not read while nothing is saving, as on
        // the first render before the reference capture has run.
        builder.AddComponentParameter(167, "IsSaveLoading", _isUpdating && !_buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(168, "IsSaveAndExitLoading", _isUpdating && _buttonsPanel!.IsSaveAndExitSubmit);
        builder.AddComponentParameter(169, "OnDeleteClick", EventCallback.Factory.Create(this, new Func<Task>(DeleteAddon)));
        builder.AddComponentParameter(170, "IsDeleteProcessing", _isDeleting);
        builder.AddComponentParameter(171, "SaveAccess", (AuthAccessType?)SaveAccess);
        builder.AddComponentParameter(172, "DeleteButtonIconClass", "brilalin-trash");
        builder.AddComponentReferenceCapture(173, value => _buttonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();

        builder.OpenElement(175, "div");
        builder.AddAttribute(176, "class", "hae-actions-compact");
        builder.AddAttribute(177, ScopeAttribute);
        builder.OpenComponent<Button>(178);
        builder.AddComponentParameter(179, "Type", ButtonType.Button);
        builder.AddComponentParameter(180, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(181, "Disabled", IsBusy);
        // Cancel only needs view access, so it shows even when saving is not permitted.
        builder.AddComponentParameter(182, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(183, "OnClick", EventCallback.Factory.Create(this, new Action(RedirectBack)));
        builder.AddAttribute(184, "ChildContent", (RenderFragment)(content => content.AddContent(185, LocalizationHelper.Localize(this, "Cancel"))));
        builder.CloseComponent();
        // The compact save button renders only when the user has SaveAccess on the add-on list
        // control; the warning is suppressed so an unauthorized user simply sees no button.
        builder.OpenComponent<Authorize>(187);
        builder.AddComponentParameter(188, "Control", Control.HostingAddons_Index);
        builder.AddComponentParameter(189, "Access", (AuthAccessType?)SaveAccess);
        builder.AddComponentParameter(190, "SuppressWarning", true);
        builder.AddAttribute(191, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(savePerm => BuildCompactSaveButton));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The checkbox drives EcommerceProductEnabledChanged, and the product editor appears only
    /// while it is checked.
    /// </summary>
    private void BuildEcommerceBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(106, "p");
        builder.AddAttribute(107, "class", "hae-section-description");
        builder.AddAttribute(108, ScopeAttribute);
        builder.AddContent(109, LocalizationHelper.Localize(this, "EcommerceProductDescription"));
        builder.CloseElement();
        builder.OpenElement(111, "div");
        builder.AddAttribute(112, "class", "hae-checkbox-field");
        builder.AddAttribute(113, ScopeAttribute);
        builder.OpenComponent<CheckBox>(114);
        builder.AddComponentParameter(115, "Checked", _ecommerceProductEnabled);
        builder.AddComponentParameter(116, "CheckedChanged", EventCallback.Factory.Create<bool>(this, new Action<bool>(EcommerceProductEnabledChanged)));
        builder.AddComponentParameter(117, "Label", LocalizationHelper.Localize(this, "Enabled"));
        builder.CloseComponent();
        builder.CloseElement();

        if (_ecommerceProductEnabled)
        {
            builder.OpenComponent<HostingPlan.Components.Product>(118);
            builder.AddComponentParameter(119, "IsDomain", _isDomain);
            // For copy and import this is the source add-on's id, not the id of the record being
            // created.
            builder.AddComponentParameter(120, "PlanId", Id);
            builder.AddComponentParameter(121, "UserId", UserId);
            builder.AddComponentParameter(122, "IsAddon", true);
            builder.AddComponentParameter(123, "Action", Action);
            builder.AddComponentParameter(124, "ProductModel", _model.Product);
            // Edits from the product editor replace _model.Product, which HandleSubmit then sends
            // with the rest of the model.
            builder.AddComponentParameter(125, "ProductModelChanged", EventCallback.Factory.Create<ProductEditModel>(this, new Action<ProductEditModel>(value => _model.Product = value)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Shows only the description until both the user role and the reseller template flag are
    /// known, so an unloaded user means no quota table.
    /// </summary>
    private void BuildQuotasBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(134, "p");
        builder.AddAttribute(135, "class", "hae-section-description");
        builder.AddAttribute(136, ScopeAttribute);
        builder.AddContent(137, LocalizationHelper.Localize(this, "QuotasDescription"));
        builder.CloseElement();

        if (SelectedUserIsAdmin.HasValue && _isAllowResellerToEditTemplates.HasValue)
        {
            // Administrators, or resellers when the system allows template editing, get the
            // editable quota table; everyone else gets the read-only list.
            if (SelectedUserIsAdmin.Value || _isAllowResellerToEditTemplates.Value)
            {
                builder.OpenElement(138, "div");
                builder.AddAttribute(139, "class", "hae-quotas");
                builder.AddAttribute(140, ScopeAttribute);
                builder.OpenComponent<OverrideQuotas>(141);
                // The method is passed rather than its result, so the quota component fetches when
                // it needs data and _isDomain is refreshed each time.
                builder.AddComponentParameter(142, "ExternalQuotaGroups", new Func<Task<List<DataSetQuotaGroupUi>?>>(GetHostingAddonQuotas));
                builder.AddComponentParameter(143, "GetOffersFromHostingPlan", true);
                builder.AddComponentParameter(144, "EnableHeaderCellToggle", true);
                builder.AddComponentParameter(145, "PackageId", _model.PackageId);
                builder.AddComponentParameter(146, "ServerId", _model.ServerId);
                builder.AddComponentParameter(147, "HostingPlanId", Id);
                builder.AddComponentParameter(148, "QuotaGroups", _model.QuotaGroups);
                builder.AddComponentParameter(149, "QuotaGroupsChanged", EventCallback.Factory.Create<List<DataSetQuotaGroupUi>>(this, new Action<List<DataSetQuotaGroupUi>>(value => _model.QuotaGroups = value)));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(150, "div");
                builder.AddAttribute(151, "class", "hae-quotas");
                builder.AddAttribute(152, ScopeAttribute);
                builder.OpenComponent<DisplayQuotas>(153);
                builder.AddComponentParameter(154, "ExternalQuotaGroups", new Func<Task<List<DataSetQuotaGroupUi>?>>(GetHostingAddonQuotas));
                builder.CloseComponent();
                builder.CloseElement();
            }
        }
    }

    /// <summary>
    /// The main part saves and stays on the page; its drop-down menu comes from BuildCompactMenu.
    /// </summary>
    private void BuildCompactSaveButton(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SplitButton>(192);
        builder.AddComponentParameter(193, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(194, "Class", IsBusy ? "hae-save-split is-busy" : "hae-save-split");
        builder.AddComponentParameter(195, "PopupClass", "hae-actions-popup");
        builder.AddComponentParameter(196, "OnMainClick", EventCallback.Factory.Create(this, new Func<Task>(() => CompactSaveAsync(false))));
        builder.AddAttribute(197, "ChildContent", (RenderFragment)(content => content.AddContent(198, LocalizationHelper.Localize(this, "SaveCompact"))));
        builder.AddAttribute(199, "MenuContent", (RenderFragment)BuildCompactMenu);
        builder.CloseComponent();
    }

    private void BuildCompactMenu(RenderTreeBuilder builder)
    {
        builder.OpenElement(200, "div");
        builder.AddAttribute(201, "class", "actions-option");
        // The click handler goes through CompactSaveAsync, so it validates the form and is ignored
        // while a save or delete is running.
        builder.AddAttribute(202, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(() => CompactSaveAsync(true))));
        builder.AddAttribute(203, ScopeAttribute);
        builder.AddMarkupContent(204, "<i class=\"brilalin-check\" aria-hidden=\"true\" b-c5rflogb3m></i>");
        builder.AddContent(205, LocalizationHelper.Localize(this, "SaveAndExit"));
        builder.CloseElement();

        // The delete option needs both a plain edit (CanDelete) and delete access on the add-on
        // list control.
        if (CanDelete)
        {
            builder.OpenComponent<Authorize>(206);
            builder.AddComponentParameter(207, "Control", Control.HostingAddons_Index);
            builder.AddComponentParameter(208, "Access", (AuthAccessType?)AuthAccessType.Delete);
            builder.AddComponentParameter(209, "SuppressWarning", true);
            builder.AddAttribute(210, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(deletePerm => option =>
            {
                option.OpenElement(211, "div");
                option.AddAttribute(212, "class", "actions-option hae-option-danger");
                option.AddAttribute(213, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, new Func<Task>(DeleteAddon)));
                option.AddAttribute(214, ScopeAttribute);
                option.AddMarkupContent(215, "<i class=\"brilalin-trash\" aria-hidden=\"true\" b-c5rflogb3m></i>");
                option.AddContent(216, LocalizationHelper.Localize(this, "Delete"));
                option.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
