/*
 * Renders the DNS section of a domain edit page as a collapsible panel of action buttons, plus two
 * confirmation dialogs for moving, enabling or disabling DNS and for suspending or activating the
 * zone. On first load three checks run in order: registration and locality, then zone state, then
 * button visibility, each reading flags the previous one set. A confirmed action calls the DNS
 * controller, shows a toast and then reruns the checks. Meanwhile IsLoading swaps the buttons for
 * a spinner. The dialogs are opened through references captured during rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;

public class DnsButtonsPanel : ComponentBase
{
    [Inject]
    protected IStringLocalizer<DnsButtonsPanel> Loc { get; set; } = default!;

    [Inject]
    protected IJSRuntime JS { get; set; } = default!;

    [Inject]
    protected IDomainController DomainController { get; set; } = default!;

    [Inject]
    protected IDomainDnsController DomainDnsController { get; set; } = default!;

    [Inject]
    protected IDomainRegistrarController DomainRegistrarController { get; set; } = default!;

    [Inject]
    protected IPackageQuotasController PackageQuotasController { get; set; } = default!;

    [Inject]
    private Services.IconsService Icons { get; set; } = default!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = default!;


    [Parameter, EditorRequired]
    public DomainUi? Domain { get; set; } = default; // not null - set through binding

    [Parameter, EditorRequired]
    public int? UserId { get; set; }

    [Parameter, EditorRequired]
    public int? PackageId { get; set; }

    [Parameter, EditorRequired]
    public bool RegistrarEnabled { get; set; }

    [Parameter]
    public EventCallback<bool> DnsStatusChanged { get; set; }


    /// <summary>
    /// Both references stay null until the first render captures them, so the Show methods below do
    /// nothing if clicked before that.
    /// </summary>
    private ModalDialog? _dnsDialogRef = default!;
    private ModalDialog? _suspendDnsDialogRef = default!;

    private bool _editButtonVisible;
    private bool _registrarEditButtonVisible;
    private bool _transferButtonVisible;
    private bool _toggleButtonVisible;

    private bool _isRegistered;
    private bool _dnsIsLocal;
    /// <summary>
    /// Starts checked; the dialog's checkbox writes it back and ToggleDnsAsync passes it to
    /// SetLocalDns when DNS moves between the registrar and local hosting.
    /// </summary>
    private bool _copyNsRecords = true;
    private bool _isLoading;
    private DnsZoneStateUi _dnsZoneState;

    /// <summary>
    /// The setter re-renders only on an actual change, so setting the same value twice in a row
    /// triggers no extra render.
    /// </summary>
    private bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value)
                return;

            _isLoading = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// The order is required: the zone-state check reads _dnsIsLocal, and the visibility check
    /// reads _isRegistered and _dnsIsLocal. Without a PackageId the first and last checks return
    /// early, so every flag stays false and only the toggle flag is never set, leaving all buttons
    /// hidden.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        IsLoading = true;
        await CheckDomainIsRegisteredAsync();
        await CheckDnsZoneStateAsync();
        await CheckButtonsVisibilityAsync();
        IsLoading = false;
    }



    /// <summary>
    /// A null response keeps the current Domain, so the later checks still run against the last
    /// known data.
    /// </summary>
    private async Task FetchDomainAsync()
    {
        var domain = await DomainController.GetDomain(Domain!.Id);
        if (domain is not null)
            Domain = domain;
    }

    private async Task CheckDomainIsRegisteredAsync()
    {
        if (PackageId == null)
            return;

        // The && short-circuits, so the registrar is never queried when RegistrarEnabled is false.
        // A null or zero ZoneItemId counts as not local.
        _isRegistered = RegistrarEnabled && await DomainController.IsDomainRegistered(Domain!.Id);
        _dnsIsLocal = (Domain.ZoneItemId ?? 0) > 0;
    }

    private async Task CheckDnsZoneStateAsync()
    {
        // For a non-local zone no server call is made. The state becomes Unknown, which hides the
        // suspend/activate button.
        _dnsZoneState = _dnsIsLocal
            ? await DomainDnsController.GetDomainDnsState(Domain!.Id)
            : DnsZoneStateUi.Unknown;
    }

    private async Task CheckButtonsVisibilityAsync()
    {
        if (PackageId is null)
            return;

        // With the registrar disabled the list is empty, so the transfer button can never show.
        var topLevelDomains = RegistrarEnabled ? await DomainRegistrarController.GetEcProductTopLevelDomains(PackageId.Value, null) : [];
        var hasDnsEditorQuota = await PackageQuotasController.PackageHasQuota(PackageId.Value, QuotaUi.DnsEditor);
        var hasTransferQuota = await PackageQuotasController.PackageHasQuota(PackageId.Value, QuotaUi.DomainTransfer);

        // The record editor is offered to every registered domain, but to a local zone only when
        // the package has the DNS editor quota.
        _editButtonVisible = _isRegistered || (_dnsIsLocal && hasDnsEditorQuota);
        // The leading dot makes the match whole-label: with a top-level domain "co", "example.co"
        // matches but "example.ico" does not. A null Name never matches.
        _transferButtonVisible = !_isRegistered && hasTransferQuota && topLevelDomains.Any(i => Domain!.Name?.EndsWith("." + i.Name) ?? false);
        // The enable/disable toggle is offered only when the domain has no web site name.
        _toggleButtonVisible = string.IsNullOrEmpty(Domain!.WebSiteName);

        _registrarEditButtonVisible = _isRegistered;
    }

    /// <summary>
    /// Builds the link for one of three pages. The transfer page gets no domain id, and any other
    /// page type yields an empty string.
    /// </summary>
    private string GetPageUrl(PageType pageType)
    {
        var queryParams = new QueryParams();
        var userId = UserId;
        var packageId = PackageId;
        var control = null as Control;

        switch (pageType)
        {
            case PageType.DomainRegistrarEdit:
                control = Control.DomainRegistrar_DomainsEdit;
                queryParams.Add(QueryParam.Domains_DomainId, Domain!.Id.ToString());
                break;
            case PageType.DomainRegistrarTransfer:
                control = Control.DomainRegistrar_DomainsAdd;
                break;
            case PageType.DnsRecords:
                control = Control.DnsZoneRecords;
                queryParams.Add(QueryParam.Domains_DomainId, Domain!.Id.ToString());
                break;
            default:
                return "";
        }

        return UrlInfo.BuildUrl((Control)control, userId, packageId, queryParams: queryParams);
    }

    /// <summary>
    /// A registered domain offers moving DNS to the registrar when it is local and to local hosting
    /// otherwise. An unregistered one offers disabling when local and enabling otherwise.
    /// </summary>
    private string GetToggleButtonDesc()
    {
        if (_isRegistered)
        {
            if (_dnsIsLocal)
                return Loc["MoveToRegistrarButton"];

            if (!_dnsIsLocal)
                return Loc["MoveToLocalButton"];
        }

        return _dnsIsLocal ? Loc["DisableDnsButton"] : Loc["EnableDnsButton"];
    }

    /// <summary>
    /// Shown only for a local zone that is Running or Paused. Unknown and any other state hide it.
    /// </summary>
    private bool SuspendActivateButtonVisible =>
        _dnsIsLocal && _dnsZoneState is DnsZoneStateUi.Running or DnsZoneStateUi.Paused;

    /// <summary>
    /// Anything but Running reads as Activate; given the visibility rule, only Paused reaches this
    /// text.
    /// </summary>
    private string GetSuspendActivateButtonDesc() =>
        _dnsZoneState == DnsZoneStateUi.Running ? Loc["SuspendDnsButton"] : Loc["ActivateDnsButton"];

    private string GetSuspendActivateDialogDesc() =>
        _dnsZoneState == DnsZoneStateUi.Running ? Loc["SuspendDnsDesc"] : Loc["ActivateDnsDesc"];

    private Task ShowDnsDialogAsync() => _dnsDialogRef is not null ? _dnsDialogRef.OpenDialog() : Task.CompletedTask;

    private Task ShowSuspendDnsDialogAsync() => _suspendDnsDialogRef is not null ? _suspendDnsDialogRef.OpenDialog() : Task.CompletedTask;

    /// <summary>
    /// Runs when the move/enable/disable dialog is confirmed. The action is chosen from the flags
    /// as they were when the dialog opened.
    /// </summary>
    private async Task ToggleDnsAsync()
    {
        var spinner = await JsHelper.ShowSpinner(JS, Loc["MovingDnsSpinner"], modal: true);

        await using (spinner)
        {
            try
            {
                string successMessage;

                // SetLocalDns gets the inverse of the current locality. The success text is picked
                // from the value before the call, which has not been refreshed yet.
                if (_isRegistered) // hosted by CF
                {
                    await DomainDnsController.SetLocalDns(Domain!.Id, !_dnsIsLocal, _copyNsRecords);
                    successMessage = _dnsIsLocal ? Loc["DnsMovedToRegistrarSuccess"] : Loc["DnsMovedToLocalSuccess"];
                }
                else // local
                {
                    // Disabling deletes all zone records after disabling the zone. The parent is
                    // notified with the new state through DnsStatusChanged.
                    if (_dnsIsLocal)
                    {
                        await DomainDnsController.DisableDomainDns(Domain!.Id);
                        await DomainDnsController.DeleteAllDomainDnsZoneRecords(Domain!.Id);
                        successMessage = Loc["DnsDisabledSuccess"];
                        await DnsStatusChanged.InvokeAsync(false);
                    }
                    else
                    {
                        await DomainDnsController.EnableDomainDns(Domain!.Id);
                        successMessage = Loc["DnsEnabledSuccess"];
                        await DnsStatusChanged.InvokeAsync(true);
                    }
                }

                // The spinner is closed before the toast so it does not cover it. The await using
                // block disposes it a second time on exit.
                await spinner.DisposeAsync();
                await JsHelper.ToastSuccess(JS, successMessage, timeout: 5_000);

                // The domain is fetched again first, so the checks see the updated ZoneItemId and
                // web site name. The checks then run in the same order as on first load.
                IsLoading = true;
                await FetchDomainAsync();
                await CheckDomainIsRegisteredAsync();
                await CheckDnsZoneStateAsync();
                await CheckButtonsVisibilityAsync();
            }
            catch (ApiException ex) when (IsCloudflareZoneNotConfigured(ex))
            {
                await JsHelper.ToastWarning(JS, Loc["Warning_CloudflareZoneNotConfigured"], timeout: 5_000);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, timeoutMs: 5_000);
            }
            finally
            {
                // A failed refresh shows the buttons again rather than the spinner.
                IsLoading = false;
            }
        }
    }

    /// <summary>
    /// Runs when the suspend/activate dialog is confirmed. Running suspends the zone and any other
    /// state activates it. Unlike ToggleDnsAsync, disposal is done by hand: once after success
    /// before the toast, and again in finally on every path.
    /// </summary>
    private async Task ToggleSuspendDnsAsync()
    {
        var spinner = await JsHelper.ShowSpinner(JS, Loc["MovingDnsSpinner"], modal: true);

        try
        {
            string successMessage;

            if (_dnsZoneState == DnsZoneStateUi.Running)
            {
                await DomainDnsController.SuspendDomainDns(Domain!.Id);
                successMessage = Loc["DnsSuspendedSuccess"];
            }
            else
            {
                await DomainDnsController.ActivateDomainDns(Domain!.Id);
                successMessage = Loc["DnsActivatedSuccess"];
            }

            await spinner.DisposeAsync();
            await JsHelper.ToastSuccess(JS, successMessage, timeout: 5_000);

            IsLoading = true;
            // Only the zone state is re-read; it is what the suspend/activate button and its
            // dialog text depend on.
            await CheckDnsZoneStateAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5_000);
        }
        finally
        {
            IsLoading = false;
            if (spinner is not null)
                await spinner.DisposeAsync();
        }
    }

    /// <summary>
    /// Returns true when any error message contains both phrases, ignoring case. For example,
    /// "Cloudflare zone for x.com was not found" matches. Null errors and null messages count as
    /// empty text, and a null exception or an empty error list gives false.
    /// </summary>
    private static bool IsCloudflareZoneNotConfigured(ApiException? ex)
    {
        if (ex?.Errors is null || ex.Errors.Length == 0)
            return false;

        foreach (var err in ex.Errors)
        {
            var msg = err?.Message ?? string.Empty;

            if (msg.IndexOf("Cloudflare zone", StringComparison.OrdinalIgnoreCase) >= 0
                && msg.IndexOf("was not found", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Emits the panel and both dialogs on every render, so the dialog references are always
    /// captured. The sequence numbers are fixed literals, as the diffing requires.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", false);
        builder.AddComponentParameter(2, "BodyClass", "de-section-body");
        builder.AddAttribute(3, "Header", (RenderFragment)(header => header.AddContent(4, Loc["DnsSection"].Value)));
        builder.AddAttribute(5, "Body", (RenderFragment)BuildPanelBody);
        builder.CloseComponent();

        builder.OpenComponent<ModalDialog>(6);
        builder.AddComponentParameter(7, "Title", Loc["DnsDialogTitle"].Value);
        builder.AddComponentParameter(8, "Centered", true);
        builder.AddComponentParameter(9, "ShowCloseButton", true);
        builder.AddComponentParameter(10, "ShowOkButton", true);
        builder.AddComponentParameter(11, "OkButtonCaption", Loc["ConfirmButton"].Value);
        builder.AddComponentParameter(12, "OnOkButtonClick", EventCallback.Factory.Create(this, ToggleDnsAsync));
        builder.AddAttribute(13, "ChildContent", (RenderFragment)BuildDnsDialogContent);
        builder.AddComponentReferenceCapture(14, dialog => _dnsDialogRef = (ModalDialog)dialog);
        builder.CloseComponent();

        builder.OpenComponent<ModalDialog>(15);
        builder.AddComponentParameter(16, "Title", Loc["DnsDialogTitle"].Value);
        builder.AddComponentParameter(17, "Centered", true);
        builder.AddComponentParameter(18, "ShowCloseButton", true);
        builder.AddComponentParameter(19, "ShowOkButton", true);
        builder.AddComponentParameter(20, "OkButtonCaption", Loc["ConfirmButton"].Value);
        builder.AddComponentParameter(21, "OnOkButtonClick", EventCallback.Factory.Create(this, ToggleSuspendDnsAsync));
        // The text is recomputed on each render, so it follows the zone state after a refresh.
        builder.AddAttribute(22, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(23, "p");
            content.AddAttribute(24, "class", "de-dialog-text");
            content.AddContent(25, GetSuspendActivateDialogDesc());
            content.CloseElement();
        }));
        builder.AddComponentReferenceCapture(26, dialog => _suspendDnsDialogRef = (ModalDialog)dialog);
        builder.CloseComponent();
    }

    /// <summary>
    /// While loading, the whole body is replaced by a status region with a labelled spinner.
    /// Otherwise it shows the locality text, then each button whose flag is set.
    /// </summary>
    private void BuildPanelBody(RenderTreeBuilder body)
    {
        if (IsLoading)
        {
            body.OpenElement(0, "div");
            body.AddAttribute(1, "class", "de-panel-loading");
            body.AddAttribute(2, "role", "status");
            body.AddAttribute(3, "aria-live", "polite");
            body.OpenComponent<Spinner>(4);
            body.AddComponentParameter(5, "DisplayLabel", true);
            body.CloseComponent();
            body.CloseElement();
            return;
        }

        body.OpenElement(6, "div");
        body.AddAttribute(7, "class", "de-panel-body");

        body.OpenElement(8, "p");
        body.AddAttribute(9, "class", "de-panel-text");
        body.AddContent(10, _dnsIsLocal ? Loc["DnsEnabledDesc"].Value : Loc["DnsDisabledDesc"].Value);
        body.CloseElement();

        body.OpenElement(11, "div");
        body.AddAttribute(12, "class", "de-panel-actions");

        if (_editButtonVisible)
        {
            body.OpenComponent<LinkButton>(13);
            body.AddComponentParameter(14, "Class", "btn btn-primary de-panel-link-btn");
            body.AddComponentParameter(15, "IconClass", Icons.Class(IconUi.Edit, IconSize.Medium));
            body.AddComponentParameter(16, "Url", GetPageUrl(PageType.DnsRecords));
            body.AddAttribute(17, "ChildContent", (RenderFragment)(content => content.AddContent(18, Loc["EditDnsRecordsBtn"].Value)));
            body.CloseComponent();
        }

        if (_toggleButtonVisible)
        {
            body.OpenComponent<Button>(19);
            body.AddComponentParameter(20, "Style", ButtonStyle.OutlineSecondary);
            body.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, ShowDnsDialogAsync));
            body.AddAttribute(22, "ChildContent", (RenderFragment)(content => content.AddContent(23, GetToggleButtonDesc())));
            body.CloseComponent();
        }

        if (SuspendActivateButtonVisible)
        {
            body.OpenComponent<Button>(24);
            body.AddComponentParameter(25, "Style", ButtonStyle.OutlineSecondary);
            body.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, ShowSuspendDnsDialogAsync));
            // Only this button passes a write access requirement to the Button component.
            body.AddComponentParameter(27, "Access", (AuthAccessType?)AuthAccessType.Write);
            body.AddAttribute(28, "ChildContent", (RenderFragment)(content => content.AddContent(29, GetSuspendActivateButtonDesc())));
            body.CloseComponent();
        }

        if (_registrarEditButtonVisible)
        {
            body.OpenComponent<LinkButton>(30);
            body.AddComponentParameter(31, "Class", "btn btn-outline-secondary de-panel-link-btn");
            body.AddComponentParameter(32, "Url", GetPageUrl(PageType.DomainRegistrarEdit));
            body.AddAttribute(33, "ChildContent", (RenderFragment)(content => content.AddContent(34, Loc["RegistrarEditBtn"].Value)));
            body.CloseComponent();
        }

        if (_transferButtonVisible)
        {
            body.OpenComponent<LinkButton>(35);
            body.AddComponentParameter(36, "Class", "btn btn-outline-secondary de-panel-link-btn");
            body.AddComponentParameter(37, "Url", GetPageUrl(PageType.DomainRegistrarTransfer));
            body.AddAttribute(38, "ChildContent", (RenderFragment)(content => content.AddContent(39, Loc["TransferBtn"].Value)));
            body.CloseComponent();
        }

        body.CloseElement();
        body.CloseElement();
    }

    /// <summary>
    /// A registered domain gets the move text and the checkbox for copying NS records. Any other
    /// domain gets only the enable or disable text.
    /// </summary>
    private void BuildDnsDialogContent(RenderTreeBuilder content)
    {
        if (_isRegistered)
        {
            content.OpenElement(0, "p");
            content.AddAttribute(1, "class", "de-dialog-text");
            content.AddContent(2, _dnsIsLocal ? Loc["MoveToRegistrarDesc"].Value : Loc["MoveToLocalDesc"].Value);
            content.CloseElement();

            content.OpenElement(3, "div");
            content.AddAttribute(4, "class", "de-dialog-option");
            content.OpenComponent<CheckBox>(5);
            content.AddComponentParameter(6, "Label", Loc["CopyNsRecordsLabel"].Value);
            content.AddComponentParameter(7, "Checked", _copyNsRecords);
            // Creating the callback with this as receiver re-renders this component after the
            // value changes, so the checkbox reflects the new value.
            content.AddComponentParameter(8, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => _copyNsRecords = value));
            content.CloseComponent();
            content.CloseElement();
            return;
        }

        content.OpenElement(9, "p");
        content.AddAttribute(10, "class", "de-dialog-text");
        content.AddContent(11, _dnsIsLocal ? Loc["DisableDnsDesc"].Value : Loc["EnableDnsDesc"].Value);
        content.CloseElement();
    }
}
