/*
 * Renders a page for creating or editing one email security route, building its Blazor render tree
 * by hand. After the first render, LoadAsync asks for package quotas to decide which route types
 * (inbound, outbound) are offered, and fetches the stored route or builds a new one. The page then
 * shows one of three states: a spinner, an error panel with retry, or the header, form,
 * destinations, MX hosts editor (inbound only), connectors slot and submit buttons. Every child
 * component and field callback shares and edits the single _model object. The Save buttons go
 * through HandleSubmit and SaveAsync, which read the captured form, MX editor and button-panel
 * references, so those references must already be set by a render.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Shared.EmailRoutes;

public class EmailRouteEditor : ComponentBase
{
    /// <summary>
    /// Options for the route-type radio, filled by PopulateSecurityTypes with only the types whose
    /// quota allows them; it is passed to the Radio as the same dictionary instance.
    /// </summary>
    private readonly Dictionary<EmailSecurityType, string> _securityTypes = new();
    /// <summary>
    /// Null while loading and after a failed load; BuildPageContent treats null after loading as
    /// the error state.
    /// </summary>
    private EmailRouteUi? _model;
    /// <summary>
    /// Starts true so the first render shows the spinner before OnAfterRenderAsync starts loading.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Taken from the stored route at load time and not changed by the switch, so the "use existing
    /// password" switch stays visible after the user turns it off.
    /// </summary>
    private bool _hasStoredAuthPassword;
    /// <summary>
    /// Set by the reference capture only while the MX hosts editor is rendered; SaveAsync copies
    /// hosts from it only when it is non-null.
    /// </summary>
    private MxHostsEditor? _mxHostsEditor;
    /// <summary>
    /// Read by HandleSubmit to tell which of the two save buttons was pressed.
    /// </summary>
    private SubmitButtonsPanel? _submitButtonsPanel;
    /// <summary>
    /// Used by HandleSubmit to run validation, because the panel buttons do not submit the EditForm
    /// themselves.
    /// </summary>
    private EditForm? _form;
    /// <summary>
    /// Spinner flags passed to SubmitButtonsPanel; SaveAsync sets one of the two save flags per
    /// call.
    /// </summary>
    private bool _isSaveLoading;
    private bool _isSaveAndExitLoading;
    private bool _isDeleting;
    /// <summary>
    /// Set by PopulateSecurityTypes; _inboundEnabled picks the default type of a new route and
    /// _outboundEnabled gates the delivery panel.
    /// </summary>
    private bool _inboundEnabled;
    private bool _outboundEnabled;

    [Inject] private IEmailRoutesController EmailRoutesController { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IPackageQuotasController QuotasController { get; set; } = null!;
    /// <summary>
    /// Null means an account-level route, non-null a customer route; this selects the index and
    /// edit URLs and the type label.
    /// </summary>
    [Parameter] public int? UserId { get; set; }
    /// <summary>
    /// Zero or less means a new route: no fetch, Add access, no delete button.
    /// </summary>
    [Parameter] public int RouteId { get; set; }
    /// <summary>
    /// Null skips the quota checks and enables both route types; otherwise the package quotas
    /// decide.
    /// </summary>
    [Parameter] public int? PackageId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
    /// <summary>
    /// Rendered after the MX hosts editor and before the action buttons.
    /// </summary>
    [Parameter] public RenderFragment? ConnectorsSection { get; set; }
    /// <summary>
    /// When no authorization control cascades in, HasSaveAccess grants saving.
    /// </summary>
    [CascadingParameter] private IAuthorizeControl? AuthControl { get; set; }

    /// <summary>
    /// Maps the checkbox to the auth mechanism: checked writes Login and unchecked writes None. Any
    /// mechanism other than Login reads as unchecked.
    /// </summary>
    private bool IsAuthRequireTls
    {
        get => _model!.SmartHostAuthMechanism == AuthMechanismsUi.Login;
        set
        {
            _model!.SmartHostAuthMechanism = value ? AuthMechanismsUi.Login : AuthMechanismsUi.None;
        }
    }

    #region Life cycle

    /// <summary>
    /// Loading waits until after the first render so the spinner is already on screen. LoadAsync
    /// calls StateHasChanged itself because finishing OnAfterRenderAsync does not re-render.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await LoadAsync();
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Also wired to the Retry button, so it first resets to the loading state and drops any old
    /// model.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        _model = null;
        StateHasChanged();

        try
        {
            var securityTypes = PopulateSecurityTypes();
            // Starts the route fetch before awaiting the quotas so both requests run at once; it
            // stays null for a new route.
            var routeTask = RouteId > 0 ? EmailRoutesController.GetEmailRoute(RouteId) : null;

            // The quotas must finish first, because a new model's default RouteType depends on
            // _inboundEnabled.
            await securityTypes;

            if (routeTask != null)
            {
                ShowStoredRoute(await routeTask);
            }
            else
            {
                // A new route starts as Inbound when the inbound quota allows it, and as Outbound
                // otherwise.
                _model = new EmailRouteUi
                {
                    UseExistingAuthPassword = false,
                    RouteType = _inboundEnabled ? EmailSecurityType.Inbound : EmailSecurityType.Outbound
                };
            }

            // Runs for both branches, since a fetched route replaces the model and a new one has
            // no label yet.
            _model.Type = GetEmailRouteType();
        }
        catch (Exception ex)
        {
            // Any failure in the quota checks or the fetch leaves the model null, which shows the
            // error panel with Cancel and Retry.
            _model = null;
            await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Runs on success and failure, so the spinner is always replaced by either the form or
            // the error panel.
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Public entry that forwards the connector host list to the MX hosts editor. It does nothing
    /// while that editor is not rendered, for example for an outbound route.
    /// </summary>
    public async Task ConnectorsLoaded(List<string> connectorHosts)
    {
        if (_mxHostsEditor != null) await _mxHostsEditor.ConnectorsLoaded(connectorHosts);
    }

    /// <summary>
    /// Adopts a route from the server as the model. An unlimited size is stored as MaxMessageSize
    /// 0, which matches the hidden size field. It also records whether a password is already
    /// stored.
    /// </summary>
    private void ShowStoredRoute(EmailRouteUi route)
    {
        if (route.IsSizeUnlimited)
        {
            route.MaxMessageSize = 0;
        }

        _model = route;
        _hasStoredAuthPassword = route.UseExistingAuthPassword;
    }

    /// <summary>
    /// Leaving Inbound drops the MX editor reference because that editor is no longer rendered, so
    /// SaveAsync will not overwrite MxHosts from it. Switching back to Inbound captures a fresh
    /// reference on the next render.
    /// </summary>
    private void RouteTypeChanged(EmailSecurityType type)
    {
        _model!.RouteType = type;

        if (type != EmailSecurityType.Inbound)
        {
            _mxHostsEditor = null;
        }
    }

    /// <summary>
    /// Goes to the account or customer route list, carrying UserId and PackageId into the URL.
    /// </summary>
    private void RedirectToIndexPage()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(
            UserId == null
                ? TalleRex.Core.WebPortal.Shared.Consts.Control.EmailSecurityRoutes_Index
                : TalleRex.Core.WebPortal.Shared.Consts.Control.CustomerEmailSecurityRoutes_Index,
            UserId,
            PackageId));
    }

    /// <summary>
    /// Builds the edit URL with the route id as the Id query parameter; PackageId is passed only
    /// when it has a value.
    /// </summary>
    private string BuildEditPageUrl(int routeId)
    {
        var control = UserId == null
            ? TalleRex.Core.WebPortal.Shared.Consts.Control.EmailSecurityRoutes_Edit
            : TalleRex.Core.WebPortal.Shared.Consts.Control.CustomerEmailSecurityRoutes_Edit;
        var @params = new TalleRex.Core.WebPortal.Shared.Consts.QueryParams
        {
            [TalleRex.Core.WebPortal.Shared.Consts.QueryParam.Id] = routeId.ToString()
        };

        return PackageId == null
            ? UrlInfo.BuildUrl(control, UserId, null, null, @params)
            : UrlInfo.BuildUrl(control, UserId, PackageId, null, @params);
    }

    #endregion

    #region Header

    /// <summary>
    /// Produces the badge text: the Account value of EmailRouteType when UserId is null, else the
    /// Customer value, followed by " Route".
    /// </summary>
    private string GetEmailRouteType()
    {
        return $"{(UserId == null ? EmailRouteType.Account : EmailRouteType.Customer)} Route";
    }

    /// <summary>
    /// Uses RouteId rather than the model id to spot a new route; a stored route with a blank or
    /// whitespace name shows the UnnamedRoute text.
    /// </summary>
    private string GetHeaderTitle()
    {
        if (RouteId == 0)
        {
            return this.Localize("NewRouteTitle");
        }

        return string.IsNullOrWhiteSpace(_model?.Name)
            ? this.Localize("UnnamedRoute")
            : _model.Name;
    }

    #endregion

    #region Route form

    /// <summary>
    /// Checks Edit access for a stored route and Add access for a new one, granting access when no
    /// AuthControl is present.
    /// </summary>
    private Task<bool> HasSaveAccess()
    {
        return AuthControl?.HasAccess(RouteId > 0 ? AuthAccessType.Edit : AuthAccessType.Add) ?? Task.FromResult(true);
    }

    /// <summary>
    /// Handles EditForm's own valid submit, which has already passed validation; it always saves
    /// without leaving the page.
    /// </summary>
    private async Task HandleValidSubmit()
    {
        if (await HasSaveAccess())
        {
            await SaveAsync(false);
        }
    }

    /// <summary>
    /// Shared by the Save and Save-and-Exit buttons. Since these do not submit the EditForm,
    /// validation runs here; if _form is not yet captured, validation is skipped. The panel's
    /// IsSaveAndExitSubmit picks the exit behaviour.
    /// </summary>
    private async Task HandleSubmit()
    {
        var hasAccess = await HasSaveAccess();

        if (!hasAccess || _form != null && !await _form.Validate())
        {
            return;
        }

        await SaveAsync(_submitButtonsPanel!.IsSaveAndExitSubmit);
    }

    /// <summary>
    /// Saves the model, then takes one of three paths: exit to the list, move a new route to its
    /// edit URL, or reload an existing route from the server. Errors are shown as a toast and the
    /// edited model is kept so the user can retry.
    /// </summary>
    private async Task SaveAsync(bool exitAfterSave)
    {
        if (_model == null)
        {
            return;
        }

        try
        {
            // Exactly one button spinner is on per call: Save-and-Exit when exiting, Save
            // otherwise.
            _isSaveLoading = !exitAfterSave;
            _isSaveAndExitLoading = exitAfterSave;
            // The owner and type label are stamped onto the model just before sending, so they
            // always match the current parameters.
            _model.UserId = UserId;
            _model.Type = GetEmailRouteType();

            if (_mxHostsEditor != null)
            {
                // Selected hosts are sent as one comma-separated string, e.g. "mx1" and "mx2"
                // become "mx1,mx2". MxHosts is left as it was when no editor is rendered.
                _model.MxHosts = string.Join(",", _mxHostsEditor.GetSelectedHosts());
            }

            // Checked before the save call, whose returned id is used afterwards instead of the
            // model's id.
            var isNew = _model.Id == 0;
            var routeId = await EmailRoutesController.SaveEmailRoute(_model);
            var routeName = _model.Name;

            if (exitAfterSave)
            {
                RedirectToIndexPage();
                return;
            }

            if (isNew)
            {
                await JS.ToastSuccess(this.LocalizeFormat("Success_Added", routeName));

                // A new route moves to its own edit URL with replace, so going back in history
                // does not return to the blank "new route" form.
                NavigationManager.NavigateTo(BuildEditPageUrl(routeId), replace: true);
                return;
            }

            // An existing route is re-read after saving, so the form shows the stored values. This
            // also refreshes _hasStoredAuthPassword and the unlimited-size handling.
            RouteId = routeId;
            ShowStoredRoute(await EmailRoutesController.GetEmailRoute(routeId));
            // The fetched route replaces the model, so its type label has to be set again.
            _model.Type = GetEmailRouteType();

            await JS.ToastSuccess(this.LocalizeFormat("Success_Updated", _model.Name));
        }
        catch (Exception ex)
        {
            await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            // Clears the spinners on every path, including the early returns after navigation and
            // the error path.
            _isSaveLoading = false;
            _isSaveAndExitLoading = false;
        }
    }

    /// <summary>
    /// Deletes only a loaded, already stored route and only after the user confirms. On success it
    /// toasts and returns to the list; on failure it stays on the page with a toast.
    /// </summary>
    private async Task DeleteRoute()
    {
        if (_model == null || RouteId == 0)
        {
            return;
        }

        // Returns quietly when the confirmation is declined.
        if (!await JS.Confirm(this.LocalizeFormat("Confirm_Delete", _model.Name), "brilalin-trash"))
        {
            return;
        }

        try
        {
            _isDeleting = true;

            await EmailRoutesController.DeleteEmailRoute(RouteId);
            await JS.ToastSuccess(this.LocalizeFormat("Success_Deleted", _model.Name));

            RedirectToIndexPage();
        }
        catch (Exception ex)
        {
            await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _isDeleting = false;
        }
    }

    /// <summary>
    /// Clears the options first, so a Retry does not hit Dictionary.Add with a duplicate key. Both
    /// quota requests start before either is awaited.
    /// </summary>
    private async Task PopulateSecurityTypes()
    {
        _securityTypes.Clear();

        if (PackageId == null)
        {
            _inboundEnabled = true;
            _outboundEnabled = true;
        }
        else
        {
            var inboundTask = QuotasController.PackageHasQuota(PackageId.Value, QuotaUi.EmailSecurity_Inbound);
            var outboundTask = QuotasController.PackageHasQuota(PackageId.Value, QuotaUi.EmailSecurity_Outbound);

            _inboundEnabled = await inboundTask;
            _outboundEnabled = await outboundTask;
        }

        // Only types that are enabled become radio options, so a package with neither quota offers
        // no choices.
        if (_inboundEnabled)
        {
            _securityTypes.Add(EmailSecurityType.Inbound, EmailSecurityType.Inbound.Localize());
        }

        if (_outboundEnabled)
        {
            _securityTypes.Add(EmailSecurityType.Outbound, EmailSecurityType.Outbound.Localize());
        }
    }

    #endregion

    #region Layout

    /// <summary>
    /// Wraps everything in a PageContainer; ChildContent points at BuildPageContent, so the body is
    /// rebuilt from current state on every render.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "email-route-editor");
        builder.OpenComponent<PageContainer>(2);
        builder.AddComponentParameter(3, "IconClass", "brilalin-path");
        builder.AddComponentParameter(4, "Title", this.Localize("PageTitle"));
        builder.AddComponentParameter(5, "ShowSpinner", false);
        builder.AddComponentParameter(6, "ContainerClass", "");
        builder.AddComponentParameter(7, "BodyClass", "panel-content");
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders exactly one of three states: spinner while _isLoading, error panel when loading
    /// ended with no model, otherwise the full editor. Each branch uses its own sequence range.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ere-loading");
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-live", "polite");
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_model == null)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "ere-error-state");
            builder.AddAttribute(12, "role", "alert");
            builder.OpenComponent<Alert>(13);
            builder.AddComponentParameter(14, "Style", AlertStyle.Danger);
            builder.AddComponentParameter(15, "Class", "ere-error");
            builder.AddComponentParameter(16, "ChildContent",
                (RenderFragment)(content => content.AddContent(0, this.Localize("Error_LoadFailed"))));
            builder.CloseComponent();

            builder.OpenElement(17, "div");
            builder.AddAttribute(18, "class", "ere-error-actions");
            builder.OpenComponent<Button>(19);
            builder.AddComponentParameter(20, "Type", ButtonType.Button);
            builder.AddComponentParameter(21, "Style", ButtonStyle.Secondary);
            // Cancel leaves for the list; Retry below reruns the whole LoadAsync.
            builder.AddComponentParameter(22, "OnClick", EventCallback.Factory.Create(this, new Action(RedirectToIndexPage)));
            builder.AddComponentParameter(23, "ChildContent",
                (RenderFragment)(content => content.AddContent(0, this.Localize("CancelBtn"))));
            builder.CloseComponent();
            builder.OpenComponent<Button>(24);
            builder.AddComponentParameter(25, "Type", ButtonType.Button);
            builder.AddComponentParameter(26, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(27, "IconClass", "brilalin-refresh");
            builder.AddComponentParameter(28, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(LoadAsync)));
            builder.AddComponentParameter(29, "ChildContent",
                (RenderFragment)(content => content.AddContent(0, this.Localize("Retry"))));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "ere-header");
        builder.AddMarkupContent(42, "<span class=\"ere-header-icon\" aria-hidden=\"true\"><i class=\"brilalin-path\"></i></span>");
        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "ere-header-text");
        builder.OpenElement(45, "h3");
        builder.AddAttribute(46, "class", "ere-header-title");
        builder.AddContent(47, GetHeaderTitle());
        builder.CloseElement();
        builder.OpenElement(48, "div");
        builder.AddAttribute(49, "class", "ere-header-badges");
        builder.OpenElement(50, "span");
        builder.AddAttribute(51, "class", "ere-badge");
        builder.AddContent(52, _model.Type);
        builder.CloseElement();
        builder.OpenElement(53, "span");
        builder.AddAttribute(54, "class", "ere-badge ere-badge--accent");
        builder.AddContent(55, _model.RouteType.Localize());
        builder.CloseElement();

        // The SpamExperts badge appears only for inbound routes with the flag on.
        if (_model.RouteType == EmailSecurityType.Inbound && _model.EnableSpamExperts)
        {
            builder.OpenElement(56, "span");
            builder.AddAttribute(57, "class", "ere-badge ere-badge--success");
            builder.AddContent(58, this.Localize("SpamExpertsEnabled"));
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Runs data-annotation validation over _model. The EditContext argument is ignored and the
        // fields come from BuildRouteFields. The captured reference lets HandleSubmit validate on
        // demand.
        builder.OpenComponent<EditForm>(60);
        builder.AddComponentParameter(61, "Model", _model);
        builder.AddComponentParameter(62, "ValidationType", FormValidationType.DataAnnotations);
        builder.AddComponentParameter(63, "OnValidSubmit",
            EventCallback.Factory.Create<EditContext>(this, new Func<EditContext, Task>(_ => HandleValidSubmit())));
        builder.AddComponentParameter(64, "FormClass", "ere-form");
        builder.AddComponentParameter(65, "ChildContent", (RenderFragment<EditContext>)(_ => BuildRouteFields));
        builder.AddComponentReferenceCapture(66, value => _form = (EditForm)value);
        builder.CloseComponent();

        // Destinations and the MX editor sit outside the EditForm, so its validation does not
        // cover them; they receive the same _model instance.
        builder.OpenComponent<EmailRouteDestinations>(70);
        builder.AddComponentParameter(71, "RouteId", (int?)RouteId);
        builder.AddComponentParameter(72, "UserId", UserId);
        builder.AddComponentParameter(73, "EmailRouteModel", _model);
        builder.CloseComponent();

        // The MX hosts editor exists only for inbound routes, which is what keeps _mxHostsEditor
        // null for other types.
        if (_model.RouteType == EmailSecurityType.Inbound)
        {
            builder.OpenComponent<MxHostsEditor>(80);
            builder.AddComponentParameter(81, "RouteId", RouteId);
            builder.AddComponentParameter(82, "UserId", UserId);
            builder.AddComponentParameter(83, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(84, "PackageId", PackageId);
            builder.AddComponentParameter(85, "EmailRouteModel", _model);
            builder.AddComponentParameter(86, "Multiple", true);
            builder.AddComponentReferenceCapture(87, value => _mxHostsEditor = (MxHostsEditor)value);
            builder.CloseComponent();
        }

        builder.AddContent(90, ConnectorsSection);

        builder.OpenElement(100, "div");
        builder.AddAttribute(101, "class", "ere-actions");
        // Both save buttons call HandleSubmit, which tells them apart through the captured panel.
        // Delete shows only for stored routes, and SaveAccess uses the same Edit/Add rule as
        // HasSaveAccess.
        builder.OpenComponent<SubmitButtonsPanel>(102);
        builder.AddComponentParameter(103, "ClearContainerStyle", true);
        builder.AddComponentParameter(104, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(105, "CancelAndExitButtonText", this.Localize("CancelBtn"));
        builder.AddComponentParameter(106, "ShowSaveAndExitButton", true);
        builder.AddComponentParameter(107, "ShowSaveButton", true);
        builder.AddComponentParameter(108, "CompactSaveAndExitButtonText", this.Localize("SaveAndExitCompact"));
        builder.AddComponentParameter(109, "CompactSaveButtonText", this.Localize("SaveCompact"));
        builder.AddComponentParameter(110, "ShowDeleteButton", RouteId > 0);
        builder.AddComponentParameter(111, "DeleteButtonIconClass", "brilalin-trash");
        builder.AddComponentParameter(112, "IsSaveLoading", _isSaveLoading);
        builder.AddComponentParameter(113, "IsSaveAndExitLoading", _isSaveAndExitLoading);
        builder.AddComponentParameter(114, "IsDeleteProcessing", _isDeleting);
        builder.AddComponentParameter(115, "OnSaveClick", EventCallback.Factory.Create(this, new Func<Task>(HandleSubmit)));
        builder.AddComponentParameter(116, "OnSaveAndExitClick", EventCallback.Factory.Create(this, new Func<Task>(HandleSubmit)));
        builder.AddComponentParameter(117, "OnCancelAndExitClick", EventCallback.Factory.Create(this, new Action(RedirectToIndexPage)));
        builder.AddComponentParameter(118, "OnDeleteClick", EventCallback.Factory.Create(this, new Func<Task>(DeleteRoute)));
        builder.AddComponentParameter(119, "SaveAccess", (AuthAccessType?)(RouteId > 0 ? AuthAccessType.Edit : AuthAccessType.Add));
        builder.AddComponentReferenceCapture(120, value => _submitButtonsPanel = (SubmitButtonsPanel)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the General section (name and route type) inside the EditForm. The delivery panel is
    /// added only when Outbound is selected and the outbound quota allows it.
    /// </summary>
    private void BuildRouteFields(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "section");
        builder.AddAttribute(1, "class", "ere-section");
        builder.AddAttribute(2, "aria-labelledby", "email-route-general");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "ere-section-heading");
        builder.OpenElement(5, "h3");
        builder.AddAttribute(6, "id", "email-route-general");
        builder.AddContent(7, this.Localize("Section_General"));
        builder.CloseElement();
        builder.OpenElement(8, "p");
        builder.AddContent(9, this.Localize("Section_GeneralDescription"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "ere-fields-grid");
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "ere-field");
        AddEditorWithLabel(builder, 14, () => _model!.Name,
            editor => AddTextInput(editor, 0, _model!.Name, value => _model!.Name = value));
        builder.CloseElement();
        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "ere-field-wide");
        AddEditorWithLabel(builder, 17, () => _model!.RouteType, editor =>
        {
            editor.OpenComponent<Radio<EmailSecurityType>>(0);
            editor.AddComponentParameter(1, "Class", "ere-radio-group");
            editor.AddComponentParameter(2, "Inline", true);
            editor.AddComponentParameter(3, "SelectedItem", _model!.RouteType);
            editor.AddComponentParameter(4, "Items", (IDictionary<EmailSecurityType, string>)_securityTypes);
            editor.AddComponentParameter(5, "SelectedItemChanged",
                EventCallback.Factory.Create<EmailSecurityType>(this, new Action<EmailSecurityType>(RouteTypeChanged)));
            editor.CloseComponent();
        });
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        if (_model!.RouteType == EmailSecurityType.Outbound && _outboundEnabled)
        {
            builder.OpenComponent<CollapsedPanel>(20);
            builder.AddComponentParameter(21, "ThinLayout", false);
            builder.AddComponentParameter(22, "Bordered", false);
            builder.AddComponentParameter(23, "Class", "ere-panel");
            builder.AddComponentParameter(24, "BodyClass", "ere-panel-body");
            builder.AddComponentParameter(25, "Header",
                (RenderFragment)(header => header.AddContent(0, this.Localize("Section_Delivery"))));
            builder.AddComponentParameter(26, "Body", (RenderFragment)BuildDeliverySection);
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds the outbound delivery fields. The size field is hidden while IsSizeUnlimited is set,
    /// and the authentication subsection is rendered only when IsRequireAuth is on; each toggle
    /// takes effect on the next render.
    /// </summary>
    private void BuildDeliverySection(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "p");
        builder.AddAttribute(1, "class", "ere-section-description");
        builder.AddContent(2, this.Localize("Section_DeliveryDescription"));
        builder.CloseElement();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "ere-fields-grid");

        if (!_model!.IsSizeUnlimited)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "ere-field");
            AddEditorWithLabel(builder, 7, () => _model!.MaxMessageSize,
                editor => AddNumberInput(editor, 0, _model!.MaxMessageSize, value => _model!.MaxMessageSize = value));
            builder.CloseElement();
        }

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "ere-field");
        AddEditorWithLabel(builder, 10, () => _model!.Port,
            editor => AddNumberInput(editor, 0, _model!.Port, value => _model!.Port = value));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(11, "div");
        builder.AddAttribute(12, "class", "ere-checkbox-group");
        AddCheckBoxFor(builder, 13, () => _model!.IsSizeUnlimited, _model.IsSizeUnlimited, value => _model!.IsSizeUnlimited = value);
        AddCheckBoxFor(builder, 14, () => _model!.IsRequireAuth, _model.IsRequireAuth, value => _model!.IsRequireAuth = value);
        builder.CloseElement();

        if (!_model.IsRequireAuth)
        {
            return;
        }

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "ere-subsection");
        builder.OpenElement(22, "h4");
        builder.AddAttribute(23, "class", "ere-subsection-heading");
        builder.AddContent(24, this.Localize("Section_Authentication"));
        builder.CloseElement();

        builder.OpenElement(25, "div");
        builder.AddAttribute(26, "class", "ere-checkbox-group");
        // The first box goes through IsAuthRequireTls, so ticking it sets the mechanism to Login
        // and unticking sets it to None.
        AddCheckBoxFor(builder, 27, () => IsAuthRequireTls, IsAuthRequireTls, value => IsAuthRequireTls = value);
        AddCheckBoxFor(builder, 28, () => _model!.RequireTls, _model.RequireTls, value => _model!.RequireTls = value);
        builder.CloseElement();

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "ere-fields-grid");
        builder.OpenElement(31, "div");
        builder.AddAttribute(32, "class", "ere-field-wide");
        AddEditorWithLabel(builder, 33, () => _model!.AuthUsername,
            editor => AddTextInput(editor, 0, _model!.AuthUsername, value => _model!.AuthUsername = value));
        builder.CloseElement();
        builder.CloseElement();

        // Offered only for a saved route that already had a stored password. Example: a stored
        // route with a password shows the switch, and turning it off reveals the password fields
        // below.
        if (_model.Id > 0 && _hasStoredAuthPassword)
        {
            builder.OpenComponent<CheckBox>(34);
            builder.AddComponentParameter(35, "IsSwitch", true);
            builder.AddComponentParameter(36, "Label", this.Localize("UseExistingAuthPassword"));
            builder.AddComponentParameter(37, "Checked", _model.UseExistingAuthPassword);
            builder.AddComponentParameter(38, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, new Action<bool>(value => _model!.UseExistingAuthPassword = value)));
            builder.CloseComponent();
        }

        // A new route always reaches this point with UseExistingAuthPassword false, set in
        // LoadAsync, so it always asks for a password when authentication is required.
        if (!_model.UseExistingAuthPassword)
        {
            builder.OpenComponent<PasswordComponentFor>(40);
            builder.AddComponentParameter(41, "PasswordPolicyType", PasswordPolicyType.Customer);
            builder.AddComponentParameter(42, "IsPasswordGenerate", false);
            builder.AddComponentParameter(43, "Password", _model.AuthPassword);
            builder.AddComponentParameter(44, "PasswordChanged",
                EventCallback.Factory.Create<string>(this, new Action<string>(value => _model!.AuthPassword = value)));
            builder.AddComponentParameter(45, "PasswordExpression", (Expression<Func<string>>)(() => _model!.AuthPassword));
            builder.AddComponentParameter(46, "ConfirmPassword", _model.AuthConfirmPassword);
            builder.AddComponentParameter(47, "ConfirmPasswordChanged",
                EventCallback.Factory.Create<string>(this, new Action<string>(value => _model!.AuthConfirmPassword = value)));
            builder.AddComponentParameter(48, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => _model!.AuthConfirmPassword));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Wraps an editor in a labelled field bound to the given expression. The region gives the
    /// helper its own sequence numbering, so its inner 0 to 2 never clash with the caller's
    /// numbers.
    /// </summary>
    private static void AddEditorWithLabel<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment editor)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabelFor<TValue>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "ChildContent", editor);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds a string text box inside its own region; edits are written back through setValue on
    /// this component.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<TextInput<string>>(0);
        builder.AddComponentParameter(1, "Value", value);
        builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds a nullable int box with a minimum of 0, used for the message size and the port.
    /// </summary>
    private void AddNumberInput(RenderTreeBuilder builder, int sequence, int? value, Action<int?> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<NumberInput<int?>>(0);
        builder.AddComponentParameter(1, "Min", (int?)0);
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<int?>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds a checkbox bound to a bool expression for label and validation, with the current value
    /// and a setter callback passed separately.
    /// </summary>
    private void AddCheckBoxFor(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CheckBoxFor<bool>>(0);
        builder.AddComponentParameter(1, "For", field);
        builder.AddComponentParameter(2, "Value", value);
        builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    #endregion
}
