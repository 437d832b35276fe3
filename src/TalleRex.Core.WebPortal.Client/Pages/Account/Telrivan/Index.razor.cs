/*
 * Shows and saves one user's settings for one package, as a page whose markup is built in code.
 * OnInitializedAsync calls LoadAsync, which fills _model from the settings controller.
 * BuildRenderTree then draws a spinner, an error panel with Cancel and Retry, or an edit form,
 * chosen from the shared _isLoading, _loadFailed and _model fields. Switches in the form write
 * straight into _model and its org items. A valid submit sends that same object back through
 * HandleSubmit. Cancel buttons return to the home page with the same user and package values.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Telrivan;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;
using Microsoft.AspNetCore.Authorization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Telrivan;

[Authorize]
[Route("/account/telrivan/index")]
[Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
    /// <summary>
    /// Placeholder that VersionText shows in place of a missing or blank version string.
    /// </summary>
    private const string EmptyValue = "—";

    /// <summary>
    /// Scope attribute that binds the page markup to its isolated stylesheet.
    /// </summary>
    private const string CssScope = "b-mn9slsdmck";

    /// <summary>
    /// JS runtime used by the shared toast notification helper.
    /// </summary>
    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// Controller used to retrieve and persist the Telrivan settings.
    /// </summary>
    [Inject]
    public ITelrivanSettingsController TelrivanSettingsController { get; set; } = null!;

    /// <summary>
    /// Navigation manager used for cancel navigation.
    /// </summary>
    [Inject]
    public NavigationManager Nav { get; set; } = null!;

    /// <summary>
    /// Menu singleton used to resolve the active PackageId when not passed via the URL.
    /// </summary>
    [Inject]
    public MenuSingleton Menu { get; set; } = null!;

    /// <summary>
    /// UserId of the target settings. 0 means logged-in user.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// PackageId context. 0 means active package.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// Stays null until a load succeeds; the form is only rendered while it is not null. A failed
    /// reload does not clear it, but the error branch is checked first, so a stale model is not
    /// shown.
    /// </summary>
    private TelrivanUi? _model;
    /// <summary>
    /// Starts as true so the first render, which can happen before OnInitializedAsync finishes,
    /// shows the spinner and not an empty page.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// True only while HandleSubmit awaits the update; it is passed to the submit panel as
    /// IsSaveLoading.
    /// </summary>
    private bool _isSaving;
    /// <summary>
    /// Chosen ahead of the form in BuildPageContent, so any load exception replaces the form with
    /// the error panel until a Retry succeeds.
    /// </summary>
    private bool _loadFailed;
    /// <summary>
    /// Holds the exception message of the last failed load; it is shown as the alert detail only
    /// when it is not blank.
    /// </summary>
    private string? _loadError;

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // The base call comes first, then the load is awaited, so the page settles only once the
        // settings or the error are known.
        await base.OnInitializedAsync();
        await LoadAsync();
    }

    /// <summary>
    /// Loads the Telrivan settings for the target user and package.
    /// </summary>
    /// <returns>A task that loads the settings model and updates loading state.</returns>
    private async Task LoadAsync()
    {
        try
        {
            // Every state flag is reset before the request. When Retry calls this method again,
            // the error panel is replaced by the spinner at once, because of the StateHasChanged
            // below.
            _isLoading = true;
            _loadFailed = false;
            _loadError = null;
            StateHasChanged();

            // A PackageId of 0 is resolved from the menu defaults and written back into the
            // parameter, so later saves and home navigation use the resolved id. If the defaults
            // have no package id, the value stays 0.
            if (PackageId == 0)
            {
                var defaults = await Menu.Defaults.Value;
                PackageId = defaults.PackageId ?? 0;
            }

            // UserId is passed as it stands, including 0, which the parameter comment describes as
            // the logged-in user.
            _model = await TelrivanSettingsController.GetTelrivanSettings(UserId, PackageId);
        }
        catch (Exception ex)
        {
            // Any exception from the defaults lookup or the controller ends up here. It is kept
            // for the error panel and also shown as a toast.
            _loadFailed = true;
            _loadError = ex.Message;
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs on success and on failure, so the spinner always goes away. The re-render then
            // shows either the form or the error panel.
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Determines whether the org-specific switches should be editable in the UI.
    /// Enabled only when the bot is installed or the status could not be retrieved.
    /// </summary>
    /// <param name="orgItem">The org item to evaluate.</param>
    /// <returns>True when switches should be interactive; otherwise false.</returns>
    private static bool AreOrgSwitchesEditable(TelrivanOrgItemSettings orgItem)
    {
        // Example: installed false with status unavailable true returns true, so the switches are
        // shown. Installed false with status known returns false, and the card shows only its
        // status.
        return orgItem.IsBotInstalled || orgItem.IsStatusUnavailable;
    }

    /// <summary>
    /// Resolves the resource key for the bot status badge.
    /// </summary>
    /// <param name="orgItem">The org item being rendered.</param>
    /// <returns>The localization key matching the bot status.</returns>
    private static string BotStatusLabelKey(TelrivanOrgItemSettings orgItem)
    {
        // The unavailable flag is checked before the installed flag. An item marked both
        // unavailable and installed gets the "StatusUnavailable" key.
        if (orgItem.IsStatusUnavailable)
        {
            return "StatusUnavailable";
        }

        return orgItem.IsBotInstalled
            ? "BotInstalled"
            : "BotNotInstalled";
    }

    /// <summary>
    /// Returns the version string or a placeholder when empty.
    /// </summary>
    /// <param name="version">The raw version string from the server.</param>
    /// <returns>The version or a placeholder.</returns>
    private static string VersionText(string? version)
    {
        // Null, empty and whitespace-only input such as "  " all become the placeholder. Any other
        // string is returned unchanged.
        return string.IsNullOrWhiteSpace(version) ? EmptyValue : version;
    }

    /// <summary>
    /// Maps the update flag to the badge style class.
    /// </summary>
    /// <param name="needUpdate">True when the installed bot needs update.</param>
    /// <returns>The CSS class for the update badge.</returns>
    private static string BotUpdateBadgeClass(bool needUpdate)
    {
        // Both results keep the base "vb-badge" class and differ only in the modifier: warning
        // when an update is needed, success otherwise.
        return needUpdate ? "vb-badge vb-badge--warning" : "vb-badge vb-badge--success";
    }

    /// <summary>
    /// Navigates back to the HomeController index preserving the current query context.
    /// </summary>
    private void NavigateToHome()
    {
        // Uses the current UserId and PackageId, which after LoadAsync may be the resolved default
        // package and not the 0 from the URL.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, UserId, PackageId));
    }

    /// <summary>
    /// Submits the edited model to the server.
    /// </summary>
    /// <returns>A task that submits the form and updates the saving state.</returns>
    private async Task HandleSubmit()
    {
        // Guard for a submit without a loaded model. The form itself is only rendered when _model
        // is not null.
        if (_model == null) return;

        try
        {
            // The flag is raised and rendered before the await, so the save button shows its
            // loading state for the whole request.
            _isSaving = true;
            StateHasChanged();
            // Sends the same object the switches edited. After success the page is not reloaded,
            // so the shown values stay as the user set them.
            await TelrivanSettingsController.UpdateTelrivanSettings(UserId, PackageId, _model);
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSaving = false;
            StateHasChanged();
        }
    }

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The scope attribute is added to every element built here, so the isolated stylesheet
        // rules match the generated markup.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "telrivan-page");
        builder.AddAttribute(2, CssScope);
        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.Telrivan_Index);
        builder.AddComponentParameter(5, "CustomIconClass", "fal fa-robot");
        // The page draws its own spinner in BuildPageContent, so the container's spinner is turned
        // off.
        builder.AddComponentParameter(6, "ShowSpinner", false);
        builder.AddComponentParameter(7, "Class", "vb-page-container");
        builder.AddComponentParameter(8, "ContainerClass", "");
        builder.AddComponentParameter(9, "BodyClass", "telrivan-page-body");
        // The page body is passed as a method group. It runs each time the container renders its
        // child content, and reads the fields at that moment.
        builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the loading indicator, the load error state or the settings form.
    /// </summary>
    /// <param name="builder">The render tree builder of the page container.</param>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        // The branches are checked in a fixed order: loading, then failure, then model. If a load
        // succeeds but returns a null model, none of them matches and the body stays empty.
        if (_isLoading)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "vb-loading");
            builder.AddAttribute(13, "role", "status");
            // The status role with polite live region lets assistive technology announce the
            // spinner without interrupting.
            builder.AddAttribute(14, "aria-live", "polite");
            builder.AddAttribute(15, CssScope);
            builder.OpenComponent<Spinner>(16);
            builder.AddComponentParameter(17, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_loadFailed)
        {
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "vb-error-state");
            builder.AddAttribute(20, "role", "alert");
            builder.AddAttribute(21, CssScope);
            builder.OpenComponent<Alert>(22);
            builder.AddComponentParameter(23, "Style", AlertStyle.Danger);
            builder.AddComponentParameter(24, "Class", "vb-error");
            builder.AddAttribute(25, "ChildContent", (RenderFragment)(alertBuilder =>
            {
                alertBuilder.OpenElement(26, "span");
                alertBuilder.AddAttribute(27, "class", "vb-alert-title");
                alertBuilder.AddAttribute(28, CssScope);
                alertBuilder.AddContent(29, LocalizationHelper.Localize(this, "Error_LoadFailed", null));
                alertBuilder.CloseElement();

                // The detail line is left out when the stored message is null or blank, so only
                // the localized title remains.
                if (!string.IsNullOrWhiteSpace(_loadError))
                {
                    alertBuilder.OpenElement(30, "span");
                    alertBuilder.AddAttribute(31, "class", "vb-alert-detail");
                    alertBuilder.AddAttribute(32, CssScope);
                    alertBuilder.AddContent(33, _loadError);
                    alertBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(34, "div");
            builder.AddAttribute(35, "class", "vb-actions");
            builder.AddAttribute(36, CssScope);
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "vb-error-actions");
            builder.AddAttribute(39, CssScope);

            builder.OpenComponent<Button>(40);
            builder.AddComponentParameter(41, "Type", ButtonType.Button);
            builder.AddComponentParameter(42, "Style", ButtonStyle.Secondary);
            // Cancel leaves the page through the same home navigation the form's cancel button
            // uses.
            builder.AddComponentParameter(43, "OnClick", EventCallback.Factory.Create(this, NavigateToHome));
            builder.AddAttribute(44, "ChildContent", (RenderFragment)(buttonBuilder =>
                buttonBuilder.AddContent(45, LocalizationHelper.Localize(this, "Cancel", null))));
            builder.CloseComponent();

            builder.AddMarkupContent(46, " ");

            builder.OpenComponent<Button>(47);
            builder.AddComponentParameter(48, "Type", ButtonType.Button);
            builder.AddComponentParameter(49, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(50, "IconClass", "brilalin-refresh");
            // Retry reruns the whole load, including the default package lookup when PackageId is
            // still 0.
            builder.AddComponentParameter(51, "OnClick", EventCallback.Factory.Create(this, LoadAsync));
            builder.AddAttribute(52, "ChildContent", (RenderFragment)(buttonBuilder =>
                buttonBuilder.AddContent(53, LocalizationHelper.Localize(this, "Retry", null))));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        if (_model != null)
        {
            builder.OpenComponent<EditForm>(54);
            builder.AddComponentParameter(55, "Model", _model);
            // HandleSubmit runs only when the form passes validation. Its EditContext argument is
            // accepted by the callback type but not used.
            builder.AddComponentParameter(56, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The child content ignores the EditContext it receives and returns the same
            // form-building method on every render.
            builder.AddAttribute(57, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Renders the service switch, the organization cards and the submit buttons.
    /// </summary>
    /// <param name="builder">The render tree builder of the edit form.</param>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        // This method is only reached from the branch that checked that _model is not null, which
        // is why the null-forgiving operator is used here.
        var model = _model!;

        builder.OpenElement(58, "div");
        builder.AddAttribute(59, "class", "vb-form-content");
        builder.AddAttribute(60, CssScope);

        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "vb-service");
        builder.AddAttribute(63, CssScope);
        builder.OpenComponent<CheckBoxFor<bool>>(64);
        builder.AddComponentParameter(65, "IsSwitch", true);
        builder.AddComponentParameter(66, "Class", "vb-service-switch");
        // The For expression names the bound property for the form's field tracking. Checked gives
        // the current value, and CheckedChanged writes changes back.
        builder.AddComponentParameter(67, "For", (Expression<Func<bool>>)(() => model.IsTelrivanServiceEnabled));
        builder.AddComponentParameter(68, "Checked", model.IsTelrivanServiceEnabled);
        // The callback is created with this page as receiver, so after each toggle the page
        // re-renders. The hint and the organization list swap immediately.
        builder.AddComponentParameter(69, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) =>
        {
            model.IsTelrivanServiceEnabled = value;
        }));
        builder.CloseComponent();
        builder.CloseElement();

        // There are three mutually exclusive outcomes. A disabled service shows only a hint, an
        // empty list shows the empty state, and otherwise the optional warning and the cards
        // follow. Org settings are still in the model and are submitted even while hidden.
        if (!model.IsTelrivanServiceEnabled)
        {
            builder.OpenElement(70, "p");
            builder.AddAttribute(71, "class", "vb-hint");
            builder.AddAttribute(72, CssScope);
            builder.AddContent(73, LocalizationHelper.Localize(this, "ServiceDisabledHint", null));
            builder.CloseElement();
        }
        else if (model.TelrivanOrgItemSettings.Count == 0)
        {
            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "vb-empty-state");
            builder.AddAttribute(76, CssScope);
            // Raw markup bypasses AddAttribute, so the scope attribute is concatenated into the
            // tag text to keep the image styled.
            builder.AddMarkupContent(77, "<img src=\"img/ufo-empty-state.svg\" alt class=\"vb-empty-state-img\" " + CssScope + "> ");
            builder.OpenElement(78, "div");
            builder.AddAttribute(79, "class", "vb-empty-state-text");
            builder.AddAttribute(80, CssScope);
            builder.OpenElement(81, "span");
            builder.AddAttribute(82, "class", "vb-empty-state-title");
            builder.AddAttribute(83, CssScope);
            builder.AddContent(84, LocalizationHelper.Localize(this, "NoOrganizations", null));
            builder.CloseElement();
            builder.AddMarkupContent(85, " ");
            builder.OpenElement(86, "span");
            builder.AddAttribute(87, "class", "vb-empty-state-subtitle");
            builder.AddAttribute(88, CssScope);
            builder.AddContent(89, LocalizationHelper.Localize(this, "NoOrganizationsHint", null));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            // The warning alert appears only when the server text is not blank, under a fixed
            // localized title.
            if (!string.IsNullOrWhiteSpace(model.StatusWarning))
            {
                builder.OpenComponent<Alert>(90);
                builder.AddComponentParameter(91, "Style", AlertStyle.Warning);
                builder.AddComponentParameter(92, "Class", "vb-status-warning");
                builder.AddAttribute(93, "ChildContent", (RenderFragment)(alertBuilder =>
                {
                    alertBuilder.OpenElement(94, "span");
                    alertBuilder.AddAttribute(95, "class", "vb-alert-title");
                    alertBuilder.AddAttribute(96, CssScope);
                    alertBuilder.AddContent(97, LocalizationHelper.Localize(this, "StatusUnavailableWarning", null));
                    alertBuilder.CloseElement();
                    alertBuilder.AddMarkupContent(98, " ");
                    alertBuilder.OpenElement(99, "span");
                    alertBuilder.AddAttribute(100, "class", "vb-alert-detail");
                    alertBuilder.AddAttribute(101, CssScope);
                    alertBuilder.AddContent(102, model.StatusWarning);
                    alertBuilder.CloseElement();
                }));
                builder.CloseComponent();
            }

            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "vb-org-list");
            builder.AddAttribute(105, CssScope);
            // Each card is built with the same sequence numbers, and the cards follow the order of
            // the model's list.
            foreach (var orgItem in model.TelrivanOrgItemSettings)
            {
                BuildOrgCard(builder, orgItem);
            }
            builder.CloseElement();
        }

        builder.CloseElement();
        // Numbering resumes at 185, above the range the org cards use, so sequence numbers still
        // rise through the method.
        builder.AddMarkupContent(185, " ");

        builder.OpenElement(186, "div");
        builder.AddAttribute(187, "class", "vb-actions");
        builder.AddAttribute(188, CssScope);
        // The submit panel is rendered in every branch, including the disabled and empty ones, so
        // the service switch can always be saved.
        builder.OpenComponent<SubmitButtonsPanel>(189);
        builder.AddComponentParameter(190, "ClearContainerStyle", true);
        builder.AddComponentParameter(191, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(192, "CancelAndExitButtonText", LocalizationHelper.Localize(this, "Cancel", null));
        builder.AddComponentParameter(193, "OnCancelAndExitClick", EventCallback.Factory.Create(this, NavigateToHome));
        builder.AddComponentParameter(194, "ShowSaveButton", true);
        builder.AddComponentParameter(195, "SaveButtonText", LocalizationHelper.Localize(this, "SaveChanges", null));
        builder.AddComponentParameter(196, "CompactSaveButtonText", LocalizationHelper.Localize(this, "SaveChangesCompact", null));
        // Ties the save button's loading state to the saving flag, which HandleSubmit raises and
        // clears around the request.
        builder.AddComponentParameter(197, "IsSaveLoading", _isSaving);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders the card of a single organization with its bot status and switches.
    /// </summary>
    /// <param name="builder">The render tree builder of the organization list.</param>
    /// <param name="orgItem">The org item being rendered.</param>
    private void BuildOrgCard(RenderTreeBuilder builder, TelrivanOrgItemSettings orgItem)
    {
        builder.OpenElement(106, "section");
        builder.AddAttribute(107, "class", "vb-org-card");
        // The organization name labels the section for assistive technology and, below, is also
        // the heading tooltip, which helps when the name is cut off.
        builder.AddAttribute(108, "aria-label", orgItem.OrganizationName);
        builder.AddAttribute(109, CssScope);

        builder.OpenElement(110, "header");
        builder.AddAttribute(111, "class", "vb-org-card-header");
        builder.AddAttribute(112, CssScope);
        builder.OpenElement(113, "h3");
        builder.AddAttribute(114, "class", "vb-org-name");
        builder.AddAttribute(115, "title", orgItem.OrganizationName);
        builder.AddAttribute(116, CssScope);
        builder.AddContent(117, orgItem.OrganizationName);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(118, " ");

        builder.OpenElement(119, "div");
        builder.AddAttribute(120, "class", "vb-org-card-body");
        builder.AddAttribute(121, CssScope);

        builder.OpenElement(122, "div");
        builder.AddAttribute(123, "class", "vb-bot-status");
        builder.AddAttribute(124, CssScope);
        builder.OpenElement(125, "span");
        // The installed modifier is appended only for installed bots. Otherwise the class ends
        // with a trailing space, which has no effect.
        builder.AddAttribute(126, "class", "vb-bot-avatar " + (orgItem.IsBotInstalled ? "vb-bot-avatar--installed" : ""));
        builder.AddAttribute(127, "aria-hidden", "true");
        builder.AddAttribute(128, CssScope);
        builder.AddMarkupContent(129, "<i class=\"fal fa-robot\" " + CssScope + "></i>");
        builder.CloseElement();
        builder.AddMarkupContent(130, " ");

        builder.OpenElement(131, "div");
        builder.AddAttribute(132, "class", "vb-bot-status-text");
        builder.AddAttribute(133, CssScope);
        builder.OpenElement(134, "div");
        builder.AddAttribute(135, "class", "vb-bot-status-title");
        builder.AddAttribute(136, CssScope);
        builder.OpenElement(137, "span");
        builder.AddAttribute(138, "class", "vb-bot-status-label");
        builder.AddAttribute(139, CssScope);
        builder.AddContent(140, LocalizationHelper.Localize(this, BotStatusLabelKey(orgItem), null));
        builder.CloseElement();
        // The update badge is shown only for installed bots. NeedUpdate chooses both its style and
        // its text.
        if (orgItem.IsBotInstalled)
        {
            builder.OpenElement(141, "span");
            builder.AddAttribute(142, "class", BotUpdateBadgeClass(orgItem.NeedUpdate));
            builder.AddAttribute(143, CssScope);
            builder.AddContent(144, LocalizationHelper.Localize(this, orgItem.NeedUpdate ? "UpdateAvailable" : "Updated", null));
            builder.CloseElement();
        }
        builder.CloseElement();

        // The version rows appear only for installed bots. The "LocalVersion" label is paired with
        // the LatestVersion value, and each missing value shows the placeholder.
        if (orgItem.IsBotInstalled)
        {
            builder.OpenElement(145, "div");
            builder.AddAttribute(146, "class", "vb-bot-versions");
            builder.AddAttribute(147, CssScope);
            builder.OpenElement(148, "span");
            builder.AddAttribute(149, "class", "vb-bot-version");
            builder.AddAttribute(150, CssScope);
            builder.AddContent(151, LocalizationHelper.Localize(this, "InstalledVersion", null));
            builder.AddMarkupContent(152, ": ");
            builder.OpenElement(153, "strong");
            builder.AddAttribute(154, CssScope);
            builder.AddContent(155, VersionText(orgItem.InstalledVersion));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(156, " ");
            builder.OpenElement(157, "span");
            builder.AddAttribute(158, "class", "vb-bot-version");
            builder.AddAttribute(159, CssScope);
            builder.AddContent(160, LocalizationHelper.Localize(this, "LocalVersion", null));
            builder.AddMarkupContent(161, ": ");
            builder.OpenElement(162, "strong");
            builder.AddAttribute(163, CssScope);
            builder.AddContent(164, VersionText(orgItem.LatestVersion));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();

        // When the switches are not editable they are not rendered at all. Their loaded values
        // stay in the model and are sent back unchanged on save.
        if (AreOrgSwitchesEditable(orgItem))
        {
            builder.OpenElement(165, "div");
            builder.AddAttribute(166, "class", "vb-org-switches");
            builder.AddAttribute(167, CssScope);

            builder.OpenComponent<CheckBoxFor<bool>>(168);
            builder.AddComponentParameter(169, "IsSwitch", true);
            // Each lambda captures this call's orgItem, so a toggle writes only to the card it was
            // rendered in, even though every card shares these sequence numbers.
            builder.AddComponentParameter(170, "For", (Expression<Func<bool>>)(() => orgItem.InstallTelrivanForAllUsers));
            builder.AddComponentParameter(171, "Checked", orgItem.InstallTelrivanForAllUsers);
            builder.AddComponentParameter(172, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) =>
            {
                orgItem.InstallTelrivanForAllUsers = value;
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(173, " ");

            builder.OpenComponent<CheckBoxFor<bool>>(174);
            builder.AddComponentParameter(175, "IsSwitch", true);
            builder.AddComponentParameter(176, "For", (Expression<Func<bool>>)(() => orgItem.ConsentTelrivanAppForAllUsers));
            builder.AddComponentParameter(177, "Checked", orgItem.ConsentTelrivanAppForAllUsers);
            builder.AddComponentParameter(178, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) =>
            {
                orgItem.ConsentTelrivanAppForAllUsers = value;
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(179, " ");

            builder.OpenComponent<CheckBoxFor<bool>>(180);
            builder.AddComponentParameter(181, "IsSwitch", true);
            builder.AddComponentParameter(182, "For", (Expression<Func<bool>>)(() => orgItem.InstallTelrivanForNewUsers));
            builder.AddComponentParameter(183, "Checked", orgItem.InstallTelrivanForNewUsers);
            builder.AddComponentParameter(184, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) =>
            {
                orgItem.InstallTelrivanForNewUsers = value;
            }));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
