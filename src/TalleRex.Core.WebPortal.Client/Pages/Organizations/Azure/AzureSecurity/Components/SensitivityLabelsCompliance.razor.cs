/*
 * Shows one organization's tenant sensitivity labels and their compliance state, and offers
 * refresh and deploy actions. On initialization it fetches the tenant labels and, only when
 * expected names are given, a compliance status. Until that first load ends only a spinner
 * renders, and OnLoaded fires afterward whether the load succeeded or failed. CheckComplianceAsync
 * repeats the same fetch on demand. DeployLabelsAsync asks for confirmation, sends
 * LabelDefinitions and refreshes on success. The _checking and _deploying flags are read by the
 * render and set by the handlers, so each running operation disables the buttons that could start
 * another.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure.AzureSecurity;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSecurity;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSecurity.Components;

/// <summary>
/// Shows the tenant's sensitivity labels and their compliance with the expected label names,
/// and deploys the given sensitivity label definitions to the tenant after an explicit confirmation.
/// </summary>
public class SensitivityLabelsCompliance : ComponentBase
{
    [Inject]
    private IAzureSecuritySettingsController Controller { get; set; } = null!;

    [Inject]
    private IStringLocalizer<SensitivityLabelsCompliance> L { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// The full Azure Security model from the parent page.
    /// </summary>
    [Parameter, EditorRequired]
    public required AzureSecuritySettingsUi Model { get; set; }

    /// <summary>
    /// Organization ID used to link to the correct Azure environment.
    /// </summary>
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Whether the component should be read-only (deploy button disabled).
    /// </summary>
    [Parameter]
    public bool ReadOnly { get; set; }

    /// <summary>
    /// Occurs when the initial data load completes (buttons and compliance section hidden until then).
    /// </summary>
    [Parameter]
    public EventCallback<bool> OnLoaded { get; set; }

    /// <summary>
    /// Expected label names. If empty, no compliance checks are run.
    /// </summary>
    [Parameter]
    public string[] ExpectedLabelNames { get; set; } = [];

    /// <summary>
    /// Sensitivity label definitions (parent/child structure) to deploy.
    /// </summary>
    [Parameter]
    public SensitivityLabelDefinitionUi[] LabelDefinitions { get; set; } = [];

    /// <summary>
    /// Gates the whole render and is set in a finally block, so it turns true even when the first
    /// load fails. It is never reset, so later refreshes keep the current content on screen instead
    /// of returning to the spinner.
    /// </summary>
    private bool _isLoaded;
    /// <summary>
    /// Set by either fetch path when a call throws and cleared at the start of each fetch. While
    /// true, the error alert replaces the status and label sections and the deploy button is
    /// disabled.
    /// </summary>
    private bool _loadFailed;
    private string? _loadErrorDetail;
    private bool _checking;
    private bool _deploying;
    /// <summary>
    /// Stays null until a label fetch returns, and the rendered count then falls back to 0.
    /// </summary>
    private TenantSensitivityLabelUi[]? _tenantLabels;
    /// <summary>
    /// Null until a compliance check succeeds. It stays null when ExpectedLabelNames is empty,
    /// which also hides the status row and the missing-labels section.
    /// </summary>
    private SensitivityLabelComplianceStatusUi? _complianceStatus;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers 73 to 77 are kept apart from those of the loaded layout, so the spinner
        // branch never shares positions with other frames. The action buttons are not rendered in
        // this state.
        if (!_isLoaded)
        {
            builder.OpenElement(73, "div");
            builder.AddAttribute(74, "class", "asec-inline-loading");
            builder.AddAttribute(75, "role", "status");
            builder.AddAttribute(76, "aria-live", "polite");
            builder.OpenComponent<Spinner>(77);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // On failure only the alert shows, with the exception message as detail. Labels kept from
        // an earlier successful fetch are hidden rather than shown as stale data.
        if (_loadFailed)
        {
            builder.OpenComponent<Alert>(0);
            builder.AddComponentParameter(1, "Style", AlertStyle.Danger);
            builder.AddComponentParameter(2, "Class", "asec-inline-alert");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.AddContent(4, L["Error_LoadingCompliance"].Value);
                if (!string.IsNullOrEmpty(_loadErrorDetail))
                {
                    content.OpenElement(5, "div");
                    content.AddAttribute(6, "class", "asec-label-error-detail");
                    content.AddContent(7, _loadErrorDetail);
                    content.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
        else
        {
            // Appears only after a successful compliance check, which needs a non-empty
            // ExpectedLabelNames.
            if (_complianceStatus is not null)
            {
                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "asec-status-row");
                builder.OpenElement(10, "span");
                builder.AddAttribute(11, "class", "asec-status-label");
                builder.AddContent(12, L["ComplianceStatusLabel"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(13, " ");
                builder.OpenElement(14, "span");
                // The same IsCompliant flag picks the style class, the icon and the localized
                // text, so these three always agree.
                builder.AddAttribute(15, "class", _complianceStatus.IsCompliant
                                                      ? "asec-status asec-status--active"
                                                      : "asec-status asec-status--danger");
                builder.OpenElement(16, "i");
                builder.AddAttribute(17, "class", _complianceStatus.IsCompliant ? "brilalin-check" : "brilalin-cross");
                builder.AddAttribute(18, "aria-hidden", "true");
                builder.CloseElement();
                builder.AddMarkupContent(19, " ");
                builder.AddContent(20, (_complianceStatus.IsCompliant ? L["Status_Compliant"] : L["Status_NotCompliant"]).Value);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "asec-label-group");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "asec-label-group-title");
            builder.AddContent(25, L["ExistingLabels"].Value);
            builder.AddContent(26, " (");
            builder.AddContent(27, _tenantLabels?.Length ?? 0);
            builder.AddContent(28, ")");
            builder.CloseElement();

            // Matches only a non-null array with at least one element, so null and empty both fall
            // through to the "no labels" text.
            if (_tenantLabels is { Length: > 0 })
            {
                builder.OpenElement(29, "div");
                builder.AddAttribute(30, "class", "asec-chips");
                foreach (TenantSensitivityLabelUi label in _tenantLabels)
                {
                    builder.OpenElement(31, "span");
                    builder.AddAttribute(32, "class", "asec-chip");
                    // Child labels show their parent's name followed by " /" before their own
                    // display name; top-level labels show only the display name.
                    if (!string.IsNullOrEmpty(label.ParentName))
                    {
                        builder.OpenElement(33, "span");
                        builder.AddAttribute(34, "class", "asec-chip-parent");
                        builder.AddContent(35, label.ParentName);
                        builder.AddContent(36, " /");
                        builder.CloseElement();
                    }

                    builder.AddContent(37, label.DisplayName);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(38, "span");
                builder.AddAttribute(39, "class", "asec-label-group-empty");
                builder.AddContent(40, L["NoLabelsFound"].Value);
                builder.CloseElement();
            }

            builder.CloseElement();

            // Missing names come from the compliance result, so this section needs a successful
            // check that reported at least one missing label.
            string[]? missingLabels = _complianceStatus?.MissingLabels;
            if (missingLabels is { Length: > 0 })
            {
                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "asec-label-group");
                builder.OpenElement(43, "span");
                builder.AddAttribute(44, "class", "asec-label-group-title");
                builder.AddContent(45, L["MissingLabels"].Value);
                builder.CloseElement();
                builder.AddMarkupContent(46, " ");
                builder.OpenElement(47, "div");
                builder.AddAttribute(48, "class", "asec-chips");
                foreach (string missingLabel in missingLabels)
                {
                    builder.OpenElement(49, "span");
                    builder.AddAttribute(50, "class", "asec-chip asec-chip--missing");
                    builder.AddContent(51, missingLabel);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
        }

        // The action row renders after loading in both the success and failure states, so the user
        // can retry after an error.
        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "asec-actions");

        builder.OpenComponent<Button>(54);
        builder.AddComponentParameter(55, "Type", ButtonType.Button);
        builder.AddComponentParameter(56, "Style", ButtonStyle.Secondary);
        builder.AddComponentParameter(57, "IconClass", "brilalin-refresh");
        builder.AddComponentParameter(58, "IsLoading", _checking);
        // Check stays enabled after a failed load, which makes it the retry path. It is blocked
        // only while a check or a deploy is running.
        builder.AddComponentParameter(59, "Disabled", _checking || _deploying);
        builder.AddComponentParameter(60, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(CheckComplianceAsync)));
        builder.AddAttribute(61, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(62, L["Button_CheckCompliance"].Value);
        }));
        builder.CloseComponent();

        builder.AddMarkupContent(63, " ");

        builder.OpenComponent<Button>(64);
        builder.AddComponentParameter(65, "Type", ButtonType.Button);
        builder.AddComponentParameter(66, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(67, "IconClass", "brilalin-cloud-arrow");
        builder.AddComponentParameter(68, "IsLoading", _deploying);
        // Deploy needs a successful last fetch, an editable component and no other operation in
        // progress.
        builder.AddComponentParameter(69, "Disabled", ReadOnly || _loadFailed || _checking || _deploying);
        builder.AddComponentParameter(70, "OnClick", EventCallback.Factory.Create(this, new Func<Task>(DeployLabelsAsync)));
        builder.AddAttribute(71, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(72, L["Button_DeployLabels"].Value);
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // Data loads before the base call, so the first render after initialization already
        // reflects the fetched state.
        await LoadDataAsync();
        await base.OnInitializedAsync();
    }

    private async Task LoadDataAsync()
    {
        try
        {
            _loadFailed = false;
            _loadErrorDetail = null;
            // Labels are fetched first; if this call throws, the compliance check is skipped and
            // the catch handles both.
            _tenantLabels = await this.Controller.GetTenantSensitivityLabels(this.OrgItemId);

            // With no expected names no check runs and _complianceStatus keeps its initial null.
            if (this.ExpectedLabelNames.Length > 0)
            {
                this._complianceStatus = await this.Controller.CheckSensitivityLabelCompliance(
                                                                               this.OrgItemId, this.ExpectedLabelNames);
            }
        }
        catch (Exception ex)
        {
            this._loadFailed = true;
            this._loadErrorDetail = ex.Message;
            // The failure is reported twice: as a toast here and as the inline alert through
            // _loadFailed and _loadErrorDetail.
            await ErrorHelper.ToastError(this.Js, ex, L["Error_LoadingCompliance"]);
        }
        finally
        {
            // Runs on success and failure alike, so the spinner always goes away and the parent is
            // always notified once.
            _isLoaded = true;
            if (OnLoaded.HasDelegate)
            {
                await OnLoaded.InvokeAsync();
            }
        }
    }

    private async Task CheckComplianceAsync()
    {
        // Set before the first await so that the re-render at that await shows the button as
        // loading and disables deploy.
        _checking = true;
        try
        {
            try
            {
                _loadFailed = false;
                _loadErrorDetail = null;
                _tenantLabels = await Controller.GetTenantSensitivityLabels(OrgItemId);
                if (ExpectedLabelNames.Length > 0)
                {
                    _complianceStatus = await Controller.CheckSensitivityLabelCompliance(OrgItemId, ExpectedLabelNames);
                }
                else
                {
                    // Clears a status left by an earlier check, so no outdated compliance result
                    // stays visible when no names are expected.
                    _complianceStatus = null;
                }
            }
            catch (Exception ex)
            {
                // The inner catch swallows the error after recording it. Callers, including
                // DeployLabelsAsync, therefore never see an exception from this method.
                _loadFailed = true;
                _loadErrorDetail = ex.Message;
                await ErrorHelper.ToastError(Js, ex, L["Error_CheckingCompliance"]);
            }
        }
        finally
        {
            // Reset in the outer finally, so the buttons re-enable whatever the outcome.
            _checking = false;
        }
    }

    private async Task DeployLabelsAsync()
    {
        // A cancelled confirmation returns before any state changes or remote calls.
        if (!await JsHelper.Confirm(this.Js, this.L["Confirm_DeployLabels"], "brilalin-cloud-arrow"))
        {
            return;
        }

        this._deploying = true;

        try
        {
            // The label definitions are sent under a fixed policy name, "Default Sensitivity
            // Policy".
            SensitivityLabelDeploymentResultUi result = await this.Controller.DeployDefaultSensitivityLabels(
                                                                         this.OrgItemId, this.LabelDefinitions,
                                                                         "Default Sensitivity Policy");

            if (result.IsSuccess)
            {
                await JsHelper.ToastSuccess(this.Js, this.L["Success_Deployed"]);
                // The refresh runs while _deploying is still true, so both buttons stay disabled
                // until it ends; its own errors are handled inside CheckComplianceAsync.
                await this.CheckComplianceAsync();
            }
            else
            {
                // Error codes are joined with "; ", so ["A", "B"] becomes "A; B". Null codes give
                // an empty message.
                string errorMsg = string.Join("; ", result.ErrorCodes ?? []);
                await JsHelper.ToastError(this.Js, errorMsg);
            }
        }
        catch (Exception ex)
        {
            // Unlike the load and check paths, this toast passes no localized heading and does not
            // set _loadFailed, so the current display stays as it was.
            await ErrorHelper.ToastError(this.Js, ex);
        }
        finally
        {
            // Cleared in finally so a failed or thrown deploy still re-enables both buttons.
            this._deploying = false;
        }
    }
}
