/*
 * Shows the general details of a deleted user and lets an authorized user start restoring that
 * account. On initialization it first loads the detail model, then asks the deleted-users
 * controller whether a restore is already running and whether the account can be restored. Those
 * two flags drive the header button's enabled, loading and tooltip states. The body shows a
 * spinner while loading, a retry panel when the model is null, or label/value sections built by
 * Field with Text, Flag and Chips formatting. The restore dialog is rendered next to the layout
 * and captured by reference; its OnRestored callback marks a restore as running and reloads the
 * model.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers;

[Layout(typeof(MainLayout))]
[Authorize]
[Route("/organizations/organization/deleted-user")]
public class DeletedUserGeneral : ComponentBase
{
    /// <summary>
    /// Placeholder that Text shows for null, empty or whitespace-only values.
    /// </summary>
    private const string EmptyValue = "—";

    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private IDeletedUsersController DeletedUsersController { get; set; } = default!;
    [Inject] private IDeletedUserGeneralController DeletedUserGeneralController { get; set; } = default!;
    [Inject] private IStringLocalizer<DeletedUserGeneralModel> FieldL { get; set; } = default!;
    [Inject] private IStringLocalizer<DeletedUserGeneral> L { get; set; } = default!;

    /// <summary>
    /// Null after a failed load, which makes RenderContent show the retry panel instead of the
    /// details.
    /// </summary>
    private DeletedUserGeneralModel? _model;
    /// <summary>
    /// Set by the reference capture in BuildRenderTree once the dialog has rendered, and null
    /// before that.
    /// </summary>
    private RestoreUserDialog? _restoreDialog;
    /// <summary>
    /// Starts true so the first render, which can happen before OnInitializedAsync finishes, shows
    /// the spinner rather than the error panel.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// Null means the check has not answered yet, and the button shows as loading. True or false is
    /// the controller's answer, and a failed check counts as false.
    /// </summary>
    private bool? _restorable;
    /// <summary>
    /// True when the controller reports a running restore, or after the dialog signals a restore.
    /// It disables the button and takes priority in the tooltip.
    /// </summary>
    private bool _restoreInProgress;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DeletedUserPageLayout>(0);
        builder.AddComponentParameter(1, "PageControl", Control.SpaceExchangeServer_ViewDeletedUser);
        builder.AddComponentParameter(2, "TabType", DeletedUserTabType.General);
        builder.AddComponentParameter(3, "AccountId", AccountId);
        builder.AddComponentParameter(4, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(5, "PackageId", PackageId);
        // The header and content fragments use their own sequence ranges, 7–18 and 20–107. These
        // don't overlap the numbers used here.
        builder.AddAttribute(6, "HeaderActions", (RenderFragment)RenderHeaderActions);
        builder.AddAttribute(19, "ChildContent", (RenderFragment)RenderContent);
        builder.CloseComponent();
        builder.AddMarkupContent(108, "\r\n\r\n");
        builder.OpenComponent<RestoreUserDialog>(109);
        builder.AddComponentParameter(110, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(111, "PackageId", PackageId);
        // When the dialog reports a restore, OnUserRestored locks the restore button and reloads
        // the details.
        builder.AddComponentParameter(112, "OnRestored", EventCallback.Factory.Create<int>(this, OnUserRestored));
        builder.AddComponentReferenceCapture(113, value => _restoreDialog = (RestoreUserDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the restore button inside a tooltip whose text comes from RestoreTooltip. The
    /// button's state follows the two restore flags.
    /// </summary>
    private void RenderHeaderActions(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Tooltip>(7);
        builder.AddComponentParameter(8, "Title", RestoreTooltip);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.OpenComponent<Button>(10);
            tooltip.AddComponentParameter(11, "Style", ButtonStyle.Secondary);
            tooltip.AddComponentParameter(12, "Access", (AuthAccessType?)AuthAccessType.Write);
            tooltip.AddComponentParameter(13, "IconClass", "fal fa-undo");
            // The button is enabled only when no restore is running and the check returned exactly
            // true. Null (still checking) and false both disable it.
            tooltip.AddComponentParameter(14, "Disabled", _restoreInProgress || _restorable != true);
            // The button spins while the restorable check is pending, unless a restore is already
            // known to be running. For example, _restorable null and _restoreInProgress false
            // gives a loading, disabled button.
            tooltip.AddComponentParameter(15, "IsLoading", !_restorable.HasValue && !_restoreInProgress);
            tooltip.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, OpenRestoreDialog));
            tooltip.AddAttribute(17, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(18, L["RestoreUser"].Value);
            }));
            tooltip.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder builder)
    {
        // Three mutually exclusive states, checked in this order: loading, load failed (_model
        // null), then the details.
        if (_isLoading)
        {
            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "deleted-user-general-state");
            builder.AddAttribute(22, "role", "status");
            builder.OpenComponent<Spinner>(24);
            builder.AddComponentParameter(25, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_model is null)
        {
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "deleted-user-general-state deleted-user-general-error");
            builder.OpenElement(29, "span");
            builder.AddContent(31, L["Error_LoadFailed"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(32, " ");
            builder.OpenComponent<Button>(33);
            builder.AddComponentParameter(34, "Style", ButtonStyle.Secondary);
            builder.AddComponentParameter(35, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddComponentParameter(36, "IconClass", "brilalin-refresh");
            // Retry re-runs LoadModel only, so the restore flags are not queried again. LoadModel
            // sets _isLoading before its first await, so the event's re-render shows the spinner
            // during the retry.
            builder.AddComponentParameter(37, "OnClick", EventCallback.Factory.Create(this, LoadModel));
            builder.AddAttribute(38, "ChildContent", (RenderFragment)(button =>
            {
                button.AddContent(39, L["Retry"].Value);
            }));
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(40, "div");
        builder.AddAttribute(41, "class", "deleted-user-general");

        builder.OpenElement(43, "section");
        builder.AddAttribute(44, "class", "deleted-user-general-section");
        builder.OpenElement(46, "h2");
        builder.AddContent(48, L["Deleted User"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(49, " ");
        builder.OpenElement(50, "dl");
        builder.AddAttribute(51, "class", "deleted-user-general-grid");
        builder.AddContent(53, Field("UserPrincipalName", Text(_model.UserPrincipalName)));
        builder.AddMarkupContent(54, " ");
        builder.AddContent(55, Field("DisplayName", Text(_model.DisplayName)));
        // The subscriber number row appears only when the model says so, and a hidden row leaves
        // no placeholder.
        if (_model.SubscriberNumberVisible)
        {
            builder.AddContent(56, Field("SubscriberNumber", Text(_model.SubscriberNumber)));
        }
        // A location of "No", in any case, is treated as unset and shown as the dash.
        builder.AddContent(57, Field("Location", Text(IsNo(_model.Location) ? null : _model.Location)));
        builder.AddMarkupContent(58, " ");
        builder.AddContent(59, Field("DeletedOn", Text(_model.DeletedOn)));
        builder.AddMarkupContent(60, " ");
        builder.AddContent(61, Field("DeletedBy", Text(_model.DeletedBy)));
        builder.AddMarkupContent(62, " ");
        builder.AddContent(63, Field("IsAzureUser", Flag(_model.IsAzureUser)));
        builder.AddMarkupContent(64, " ");
        builder.AddContent(65, Field("EmailSignature", Flag(_model.EmailSignature)));
        builder.AddMarkupContent(66, " ");
        builder.AddContent(67, Field("EnableEmailSecurity", Flag(_model.EnableEmailSecurity)));
        builder.AddMarkupContent(68, " ");
        builder.AddContent(69, Field("EnableEmailProtectionReport", Flag(_model.EnableEmailProtectionReport)));
        builder.AddMarkupContent(70, " ");
        builder.AddContent(71, Field("AccessToRds", Flag(_model.AccessToRds)));
        builder.AddMarkupContent(72, " ");
        builder.AddContent(73, Field("HavePersonalFolderWithInformation", Flag(_model.HavePersonalFolderWithInformation)));
        builder.AddMarkupContent(74, " ");
        // List-valued fields are wide rows, and their comma- or semicolon-separated text becomes
        // chips.
        builder.AddContent(75, Field("KindOfLicenses", Chips(_model.KindOfLicenses), true));
        builder.AddMarkupContent(76, " ");
        builder.AddContent(77, Field("EmailAliases", Chips(_model.EmailAliases), true));
        builder.AddMarkupContent(78, " ");
        builder.AddContent(79, Field("GroupsAndDistributionLists", Chips(_model.GroupsAndDistributionLists), true));
        builder.AddMarkupContent(80, " ");
        builder.AddContent(81, Field("AccessToCloudFolder", Chips(_model.AccessToCloudFolder), true));
        builder.AddMarkupContent(82, " ");
        builder.AddContent(83, Field("Notes", Text(_model.Notes), true));
        builder.CloseElement();
        builder.CloseElement();

        // The service-level section is rendered only when the model flags it as visible.
        if (_model.ServiceLevelsVisible)
        {
            builder.OpenElement(84, "section");
            builder.AddAttribute(85, "class", "deleted-user-general-section");
            builder.OpenElement(87, "h2");
            builder.AddContent(89, L["Service Levels"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(90, " ");
            builder.OpenElement(91, "dl");
            builder.AddAttribute(92, "class", "deleted-user-general-grid");
            builder.AddContent(94, Field("ServiceLevelName", Text(_model.ServiceLevelName)));
            builder.AddMarkupContent(95, " ");
            // VipChecked is a bool, mapped to "Yes" or "No" so that Flag renders it as an on/off
            // pill.
            builder.AddContent(96, Field("VipChecked", Flag(_model.VipChecked ? "Yes" : "No")));
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(97, "section");
        builder.AddAttribute(98, "class", "deleted-user-general-section");
        builder.OpenElement(100, "h2");
        builder.AddContent(102, L["Advanced Settings"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(103, " ");
        builder.OpenElement(104, "dl");
        builder.AddAttribute(105, "class", "deleted-user-general-grid");
        builder.AddContent(107, Field("UserDomainName", Text(_model.UserDomainName)));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// The two loads run in sequence, so the details appear before the restore state is known. A
    /// failure in LoadModel is caught there and does not stop LoadRestoreState.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await LoadModel();
        await LoadRestoreState();
    }

    private async Task LoadModel()
    {
        // Set again here so that a retry returns the page to the spinner.
        _isLoading = true;

        try
        {
            // Any exception clears the model and is reported to the user through ErrorHelper with
            // the JS runtime. The finally block always ends the loading state.
            _model = await DeletedUserGeneralController.GetDeletedUserGeneralModel(PackageId, OrgItemId, AccountId);
        }
        catch (Exception e)
        {
            _model = null;
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task LoadRestoreState()
    {
        try
        {
            // The two checks run one after the other. If the in-progress query throws, the
            // restorable query is skipped and the catch still marks the user non-restorable.
            _restoreInProgress = await DeletedUsersController.IsRestoreInProgress(AccountId);
            _restorable = await DeletedUsersController.IsUserRestorable(OrgItemId, AccountId);
        }
        catch
        {
            // A failure from either controller call ends the pending state with false. The button
            // then stops spinning and shows the not-restorable tooltip.
            _restorable = false;
        }
    }

    /// <summary>
    /// Tooltip precedence is in progress, then still checking, then the restorable answer. For
    /// example, _restoreInProgress true gives the in-progress text even when _restorable is true.
    /// </summary>
    private string RestoreTooltip
    {
        get
        {
            if (_restoreInProgress)
                return L["Restore_InProgress"];
            if (!_restorable.HasValue)
                return L["Checking_Restorable"];
            return _restorable.Value ? L["RestoreUser"] : L["Error_NotRestorable"];
        }
    }

    /// <summary>
    /// Does nothing until the dialog reference has been captured. It passes the display name, which
    /// is null when the model failed to load.
    /// </summary>
    private async Task OpenRestoreDialog()
    {
        if (_restoreDialog is not null)
            await _restoreDialog.OpenDialog(AccountId, _model?.DisplayName);
    }

    /// <summary>
    /// Marks a restore as running so the button locks, then reloads the details. The restorable
    /// flag keeps its current value.
    /// </summary>
    private async Task OnUserRestored(int accountId)
    {
        _restoreInProgress = true;
        await LoadModel();
    }

    /// <summary>
    /// Wraps a value fragment in a dt/dd pair whose label comes from the model's localizer by
    /// property name, and wide adds the modifier class. AddContent gives each fragment its own
    /// sequence region, so the same numbers repeat across rows without clashing.
    /// </summary>
    private RenderFragment Field(string property, RenderFragment value, bool wide = false)
    {
        return builder =>
        {
            builder.OpenElement(114, "div");
            builder.AddAttribute(115, "class", "deleted-user-general-field " + (wide ? "deleted-user-general-field--wide" : null));
            builder.OpenElement(117, "dt");
            builder.AddContent(119, FieldL[property].Value);
            builder.CloseElement();
            builder.AddMarkupContent(120, " ");
            builder.OpenElement(121, "dd");
            builder.AddContent(123, value);
            builder.CloseElement();
            builder.CloseElement();
        };
    }

    private static RenderFragment Text(string? value)
    {
        return builder =>
        {
            builder.OpenElement(124, "span");
            // Empty values get the muted class and the dash. A null class value leaves the
            // attribute out of the output.
            builder.AddAttribute(125, "class", IsEmpty(value) ? "deleted-user-general-empty" : null);
            builder.AddContent(127, IsEmpty(value) ? EmptyValue : value);
            builder.CloseElement();
        };
    }

    /// <summary>
    /// Recognizes Yes/No and True/False, ignoring case, and shows a pill with a check or minus icon
    /// and localized text. Anything else, including null, falls back to Text; for example, "true"
    /// becomes the on pill and "Pending" stays plain text.
    /// </summary>
    private RenderFragment Flag(string? value)
    {
        var isOn = string.Equals(value, "Yes", StringComparison.OrdinalIgnoreCase)
            || string.Equals(value, bool.TrueString, StringComparison.OrdinalIgnoreCase);

        var isOff = string.Equals(value, "No", StringComparison.OrdinalIgnoreCase)
            || string.Equals(value, bool.FalseString, StringComparison.OrdinalIgnoreCase);

        if (!isOn && !isOff)
            return Text(value);

        return builder =>
        {
            builder.OpenElement(128, "span");
            builder.AddAttribute(129, "class", "deleted-user-general-pill " + (isOn ? "deleted-user-general-pill--on" : null));
            builder.OpenElement(131, "i");
            builder.AddAttribute(132, "class", isOn ? "fal fa-check" : "fal fa-minus");
            builder.AddAttribute(133, "aria-hidden", "true");
            builder.CloseElement();
            builder.AddMarkupContent(135, " ");
            builder.AddContent(136, isOn ? L["Yes"].Value : L["No"].Value);
            builder.CloseElement();
        };
    }

    /// <summary>
    /// Splits on commas and semicolons, trimming entries and dropping blanks; for example, " a;
    /// b,,c " gives chips a, b and c. Null, blank or "No" values, and input made only of
    /// separators, fall back to the dash.
    /// </summary>
    private static RenderFragment Chips(string? value)
    {
        var items = IsEmpty(value) || IsNo(value)
            ? Array.Empty<string>()
            : value!.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        if (items.Length == 0)
            return Text(null);

        return builder =>
        {
            builder.OpenElement(137, "span");
            builder.AddAttribute(138, "class", "deleted-user-general-chips");
            foreach (var item in items)
            {
                builder.OpenElement(140, "span");
                builder.AddAttribute(141, "class", "deleted-user-general-chip");
                builder.AddContent(143, item);
                builder.CloseElement();
            }
            builder.CloseElement();
        };
    }

    private static bool IsEmpty(string? value) => string.IsNullOrWhiteSpace(value);

    /// <summary>
    /// Case-insensitive match for the literal "No", which Location and Chips treat as no value.
    /// </summary>
    private static bool IsNo(string? value)
        => string.Equals(value, "No", StringComparison.OrdinalIgnoreCase);
}
