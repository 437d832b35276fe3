/*
 * Shows one pending active-user request, loaded by the query-string id, and lets a pending item be
 * approved or declined from the same screen. The component builds its markup by hand with
 * RenderTreeBuilder: BuildRenderTree wraps RenderPageContent in the page container and always
 * renders the decline dialog next to it. RenderPageContent picks exactly one state (load error,
 * spinner, not found, or the request) from the _loadFailed, _isLoading and _request fields.
 * LoadAsync fills those fields when the page initializes and again on Retry. ApproveAsync and
 * HandleDeclineAsync call the controller, toast the outcome and re-fetch the request, so the
 * status, the processing section and the action buttons refresh together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.PendingRequests;

/// <summary>
/// Detailed request screen. A faithful render of the submitted request plus the processing outcome,
/// with an explicit Approve / Decline trigger for pending items.
/// </summary>
[Route("/organizations/organization/active-users-request")]
[Layout(typeof(MainLayout))]
[Authorize]
public class PendingUserRequestDetails : ComponentBase
{
    /// <summary>
    /// Placeholder that Text renders for a null, empty or whitespace-only value, styled with the
    /// aurd-empty class so a missing value reads as muted instead of blank.
    /// </summary>
    private const string EmptyValue = "—";
    
    /// <summary>
    /// Payload keys holding a <see cref="System.DateTime"/> rather than a boolean/scalar flag.
    /// These are the only keys rendered with a locale-aware format; every other value is shown
    /// exactly as it was submitted.
    /// </summary>
    private static readonly HashSet<string> PayloadDateKeys = new HashSet<string>
    {
        "ActivationDate",
        "ScheduledDisableDate"
    };

    /// <summary>
    /// The request payload grouped by the fieldset the List New User / Delete User / Change
    /// Subscription forms present it in, so the flat payload renders as factual reading groups
    /// rather than one long alphabetical key=value list.
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item>Group order mirrors the form fieldset order — Account → Contact → Address → Work →
    /// Security → Microsoft365 → Storage → Schedule — because reading a submission in the same
    /// order it was entered means nobody jumps; every fieldset must appear here in order.</item>
    /// <item>Keys are the submitted class properties, not camelCase.</item>
    /// <item>A key the submission did not carry is omitted, which is why every group is filtered
    /// against the payload instead of rendered from a hardcoded list.</item>
    /// </list>
    /// </remarks>
    private static readonly (string Title, string[] Keys)[] PayloadGroups =
    {
        ("Account", new[] { "AccountId", "AccountName", "DomainName", "DisplayName", "FirstName", "Initials", "LastName" }),
        ("Contact", new[]
        {
            "AlternateEmail", "AlternateEmailAddress", "ExternalEmail",
            "BusinessPhone", "Extension1", "PhoneNumber", "ExtensionPhone",
            "DirectPhone", "Extension2", "PhoneNumber2", "ExtensionPhone2",
            "MobilePhone", "SecondaryPhone", "HomePhone", "FaxPhone", "Fax", "Pager",
            "WebPage", "SubscriberNumber"
        }),
        ("Address", new[] { "Address", "Address1", "City", "State", "Zip", "PostalCode", "CountryId" }),
        ("Work", new[]
        {
            "JobTitle", "Department", "Company", "Office", "ManagerAccountId", "Location",
            "OrganizationLocationId", "ServiceLevel", "LevelId", "Vip", "IsVip",
            "BirthDate", "HireDate", "Notes"
        }),
        ("Security", new[]
        {
            "IsSendPasswordRequestEmail", "IsSendPasswordRequestMobile", "SendPasswordRequestMobile",
            "TwoFactorProvider", "Locked", "UserMustChangePassword", "PasswordNeverExpires",
            "AutoRenewPassword", "SavePasswordToVault", "ExcludeFromMFACompliance",
            "ExclusionReasonMFACompliance", "ExcludeFromBlockLegacyAuthentication", "BlockingExclude"
        }),
        ("Microsoft365", new[]
        {
            "IsO365User", "OfferIds", "DisclaimerId", "EmailSignatureId", "ReplySignatureId",
            "BlockLocalSignatures", "DeviceProfileOverride", "IgnoreOversizedMailboxCondition",
            "ExcludeFromMailchimpSync", "ExcludedFromUiReport", "ExcludeFromUsersWithoutManagerReport"
        }),
        ("Storage", new[]
        {
            "IsNeedSetPersonalFolder", "PersonalFolderSize", "DriverLetter",
            "CreateQuotaSoft", "AssignToSharedFolder", "SharedFolderAccessType"
        }),
        ("Schedule", new[] { "ActivationDate", "ScheduledDisableDate" })
    };

    /// <summary>
    /// The loaded request; it stays null until the first successful fetch, and a failed load leaves
    /// the previous value in place. It is also replaced after every successful approve or decline
    /// so the page shows the server's new status.
    /// </summary>
    private ActiveUserRequestDetailsUi? _request;
    /// <summary>
    /// Set when the most recent LoadAsync threw. RenderPageContent checks it before everything
    /// else, so the error panel wins even if an earlier load had filled _request.
    /// </summary>
    private bool _loadFailed;
    /// <summary>
    /// Starts true so the first render, before OnInitializedAsync finishes, shows the spinner and
    /// not the not-found notice.
    /// </summary>
    private bool _isLoading = true;
    /// <summary>
    /// True while an approve or decline call is in flight. It disables both action buttons and
    /// drives the Approve button's loading state, and the finally blocks always reset it.
    /// </summary>
    private bool _isProcessing;
    /// <summary>
    /// Captured by the reference in BuildRenderTree. OpenDeclineDialogAsync calls it with the
    /// null-forgiving operator, which relies on the Decline button only existing after the first
    /// render has captured the dialog.
    /// </summary>
    private DeclinePendingActiveUserRequestDialog? _declineDialog;

    /// <summary>
    /// The pending request being displayed.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int RequestId { get; set; }

    /// <summary>
    /// The hosting subscription — carried back to the pending users grid in the query string so
    /// returning lands the grid on the same subscription instead of its Select step;
    /// 0 for the company-level subscription.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    /// <summary>
    /// The directory the pending users grid was opened into — carried back in the query string
    /// so returning lands on the same directory's pending list instead of its Select step;
    /// 0 when no directory had been chosen.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Inject] private IJSRuntime Js { get; set; } = default!;
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;
    [Inject] private IconsService Icons { get; set; } = default!;
    [Inject] private IActiveUsersIndexController ActiveUsersIndexController { get; set; } = default!;

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are literal constants because Blazor's diff matches frames by them.
        // Keep each number fixed to its source position when editing, and never compute one at run
        // time.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "aurd-page");
        builder.OpenComponent<PageContainerExt>(2);
        // The same control constant is passed as both Control and AccessControl, with Read access,
        // so the page container and every button on this page ask for the same read permission.
        builder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_UserRequestDetails);
        builder.AddComponentParameter(4, "AccessControl", Control.SpaceExchangeServer_UserRequestDetails);
        builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(6, "ContainerClass", string.Empty);
        builder.AddComponentParameter(7, "BodyClass", "aurd-body");
        // The body is passed as a method-group RenderFragment, so RenderPageContent runs again on
        // each re-render and reads the current state fields.
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)RenderPageContent);
        builder.CloseComponent();
        builder.CloseElement();

        // The dialog is rendered outside the page container and outside every state branch, so it
        // exists (and its reference stays captured) whether the request has loaded, failed or is
        // still loading.
        builder.OpenComponent<DeclinePendingActiveUserRequestDialog>(9);
        // The dialog reports the id and reason it was opened with. HandleDeclineAsync uses that id
        // for the reject call but re-fetches using this page's RequestId.
        builder.AddComponentParameter(10, "OnDecline",
            EventCallback.Factory.Create<(int RequestId, string Reason)>(this, HandleDeclineAsync));
        builder.AddComponentReferenceCapture(11, value => _declineDialog = (DeclinePendingActiveUserRequestDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the header in every state, then exactly one body, chosen in this order: load error,
    /// loading spinner, not-found notice, full request. The early returns keep the states mutually
    /// exclusive.
    /// </summary>
    private void RenderPageContent(RenderTreeBuilder builder)
    {
        RenderHeader(builder);

        if (_loadFailed)
        {
            RenderLoadError(builder);
            return;
        }

        // The spinner only appears while nothing is loaded yet. When a request is already shown,
        // the old content stays visible until the new one replaces it.
        if (_isLoading && _request == null)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "aurd-loading");
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-live", "polite");
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        // Reached when the load finished without an exception but returned no request. This shows
        // a neutral not-found notice, which is different from the error panel.
        if (_request == null)
        {
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "aurd-notice");
            builder.AddAttribute(8, "role", "status");
            builder.OpenElement(9, "i");
            builder.AddAttribute(10, "class", Icons.Class(IconUi.InfoCircle, IconSize.Large));
            builder.AddAttribute(11, "aria-hidden", "true");
            builder.CloseElement();
            builder.AddMarkupContent(12, " ");
            builder.OpenElement(13, "span");
            builder.AddContent(14, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "NotFound"));
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        RenderRequest(builder, _request);
    }

    /// <summary>
    /// Renders the header both before and after loading. Until _request arrives, it shows a generic
    /// user icon and the localized page title. After it arrives, it shows the type icon, the
    /// username, a status badge, a type pill and, if present, the email.
    /// </summary>
    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "header");
        builder.AddAttribute(1, "class", "aurd-header");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "aurd-header-icon");
        builder.AddAttribute(4, "aria-hidden", "true");
        builder.OpenElement(5, "i");
        // TypeIcon maps DeleteUser and ChangeSubscription to their own icons; every other type,
        // including an unrecognised one, gets the add-user icon.
        builder.AddAttribute(6, "class", _request != null ? TypeIcon(_request.Type) : "fal fa-user");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "aurd-header-heading");
        builder.OpenElement(9, "h1");
        builder.AddContent(10, _request?.Username ?? LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Title"));
        builder.CloseElement();

        if (_request != null)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "aurd-header-meta");
            builder.OpenElement(13, "span");
            // The CSS modifier comes from StatusModifier, so Approved gives "aurd-status
            // aurd-status--approved", and any status other than Approved or Declined is styled as
            // pending.
            builder.AddAttribute(14, "class", "aurd-status aurd-status--" + StatusModifier(_request.Status));
            builder.AddContent(15, LocalizationHelper.Localize<ActiveUserRequestStatus>(_request.Status));
            builder.CloseElement();
            builder.AddMarkupContent(16, " ");
            builder.OpenElement(17, "span");
            builder.AddAttribute(18, "class", "aurd-header-pill");
            builder.AddContent(19, LocalizationHelper.Localize<ActiveUserRequestType>(_request.Type));
            builder.CloseElement();

            // The email span is skipped for a null or whitespace email, so the meta row has no
            // empty element; the Request section below still shows the em dash for it.
            if (!string.IsNullOrWhiteSpace(_request.Email))
            {
                builder.OpenElement(20, "span");
                builder.AddAttribute(21, "class", "aurd-header-email");
                builder.AddContent(22, _request.Email);
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        builder.CloseElement();

        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "aurd-header-actions");
        builder.OpenComponent<Button>(25);
        builder.AddComponentParameter(26, "Style", ButtonStyle.Outline);
        builder.AddComponentParameter(27, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(28, "IconClass", "fal fa-arrow-left");
        // Back only navigates, so it is available in every state, including the error and loading
        // panels.
        builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, NavigateBack));
        builder.AddComponentParameter(30, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Back"))));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Error panel shown when LoadAsync threw. It gives no detail about the cause, only a generic
    /// title, a description and a Retry button.
    /// </summary>
    private void RenderLoadError(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "aurd-error");
        builder.AddAttribute(2, "role", "alert");

        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "aurd-error-icon");
        builder.AddAttribute(5, "aria-hidden", "true");
        builder.OpenElement(6, "i");
        builder.AddAttribute(7, "class", Icons.Class(IconUi.Warning, IconSize.Large));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "aurd-error-content");
        builder.OpenElement(10, "h3");
        builder.AddContent(11, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Error_LoadFailed"));
        builder.CloseElement();
        builder.OpenElement(12, "p");
        builder.AddContent(13, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Error_LoadFailedDescription"));
        builder.CloseElement();

        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "aurd-error-actions");
        builder.OpenComponent<Button>(16);
        builder.AddComponentParameter(17, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(18, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(19, "IconClass", Icons.Class(IconUi.RedoLight, IconSize.Large));
        // Retry binds straight to LoadAsync, which clears _loadFailed and sets _isLoading before
        // fetching. A retry after a failed first load therefore shows the spinner again, because
        // _request is still null.
        builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, LoadAsync));
        builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Retry"))));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders up to five blocks in a fixed order: request facts, submission facts, the grouped
    /// payload (only when it has fields), the processing outcome (only when not Pending), and the
    /// Decline/Approve actions (only when Pending). The last two are mutually exclusive.
    /// </summary>
    private void RenderRequest(RenderTreeBuilder builder, ActiveUserRequestDetailsUi request)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "aurd-content");

        builder.OpenElement(2, "section");
        builder.AddAttribute(3, "class", "aurd-section");
        builder.AddAttribute(4, "aria-labelledby", "aurd-request");
        builder.OpenElement(5, "h2");
        builder.AddAttribute(6, "id", "aurd-request");
        builder.AddContent(7, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Section_Request"));
        builder.CloseElement();
        builder.OpenElement(8, "dl");
        builder.AddAttribute(9, "class", "aurd-grid");
        // Every fact goes through Field(label, value). Text supplies the em-dash fallback, so a
        // missing organization, username or email still yields a row and does not shift the grid.
        builder.AddContent(10, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Organization"), Text(request.Organization)));
        builder.AddContent(11, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Type"), Text(LocalizationHelper.Localize<ActiveUserRequestType>(request.Type))));
        builder.AddContent(12, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Username"), Text(request.Username)));
        builder.AddContent(13, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Email"), Text(request.Email)));
        builder.AddContent(14, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Source"), Text(LocalizationHelper.Localize<ActiveUserRequestSource>(request.Source))));
        builder.AddContent(15, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Status"), Status(request.Status)));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(16, "section");
        builder.AddAttribute(17, "class", "aurd-section");
        builder.AddAttribute(18, "aria-labelledby", "aurd-submission");
        builder.OpenElement(19, "h2");
        builder.AddAttribute(20, "id", "aurd-submission");
        builder.AddContent(21, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Section_Submission"));
        builder.CloseElement();
        builder.OpenElement(22, "dl");
        builder.AddAttribute(23, "class", "aurd-grid");
        builder.AddContent(24, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, "SubmittedBy"), Text(request.SubmittedBy)));
        // CreatedDate is converted to local time and printed with the general "G" pattern of the
        // current culture, unlike payload dates, which are parsed from strings in
        // FormatPayloadValue.
        builder.AddContent(25, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, "CreatedDate"), Text(request.CreatedDate.ToLocalTime().ToString("G"))));
        builder.CloseElement();
        builder.CloseElement();

        // An empty payload drops the whole section, heading included, instead of rendering a
        // titled block with no rows.
        if (request.PayloadFields.Count > 0)
        {
            builder.OpenElement(26, "section");
            builder.AddAttribute(27, "class", "aurd-section");
            builder.AddAttribute(28, "aria-labelledby", "aurd-payload");
            builder.OpenElement(29, "h2");
            builder.AddAttribute(30, "id", "aurd-payload");
            builder.AddContent(31, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Section_Payload"));
            builder.CloseElement();

            // GroupPayloadFields returns the groups in fieldset order with "Other" last. Sequence
            // numbers 32 to 39 repeat on every iteration, which is valid because each iteration
            // produces the same frame structure.
            foreach (var group in GroupPayloadFields(request.PayloadFields))
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "aurd-payload-group");
                builder.OpenElement(34, "h3");
                builder.AddAttribute(35, "class", "aurd-payload-group-title");
                // The group heading is looked up as "PayloadGroup_" plus the group title, for
                // example "PayloadGroup_Security", or "PayloadGroup_Other" for unmatched keys.
                // Each title therefore needs a matching localization entry.
                builder.AddContent(36, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "PayloadGroup_" + group.Key));
                builder.CloseElement();
                builder.OpenElement(37, "dl");
                builder.AddAttribute(38, "class", "aurd-grid");

                foreach (var field in group)
                {
                    // The row label is looked up by the raw payload key, such as "FirstName".
                    // Dates are formatted first, and then Flag turns a Yes/No value into a pill or
                    // falls back to plain text.
                    builder.AddContent(39, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, field.Key), Flag(FormatPayloadValue(field.Key, field.Value))));
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        // Any non-Pending status gets the processing section. The label is ApprovedBy only for
        // Approved, and DeclinedBy for every other non-Pending status.
        if (request.Status != ActiveUserRequestStatus.Pending)
        {
            builder.OpenElement(40, "section");
            builder.AddAttribute(41, "class", "aurd-section");
            builder.AddAttribute(42, "aria-labelledby", "aurd-processing");
            builder.OpenElement(43, "h2");
            builder.AddAttribute(44, "id", "aurd-processing");
            builder.AddContent(45, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Section_Processing"));
            builder.CloseElement();
            builder.OpenElement(46, "dl");
            builder.AddAttribute(47, "class", "aurd-grid");

            var processedByLabel = request.Status == ActiveUserRequestStatus.Approved
                ? LocalizationHelper.Localize<PendingUserRequestDetails>(this, "ApprovedBy")
                : LocalizationHelper.Localize<PendingUserRequestDetails>(this, "DeclinedBy");
            builder.AddContent(48, Field(processedByLabel, Text(request.ProcessedBy)));
            // ProcessedDate is nullable; the null-conditional chain passes null to Text, which
            // renders the em dash.
            builder.AddContent(49, Field(LocalizationHelper.Localize<PendingUserRequestDetails>(this, "ProcessedDate"), Text(request.ProcessedDate?.ToLocalTime().ToString("G"))));

            // The reason row only appears for Declined requests with a non-blank reason. It is
            // built inline, not with Field, so it can carry the wide modifier and span the grid.
            if (request.Status == ActiveUserRequestStatus.Declined && !string.IsNullOrWhiteSpace(request.RejectionReason))
            {
                builder.OpenElement(50, "div");
                builder.AddAttribute(51, "class", "aurd-field aurd-field--wide");
                builder.OpenElement(52, "dt");
                builder.AddContent(53, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "RejectionReason"));
                builder.CloseElement();
                builder.OpenElement(54, "dd");
                builder.AddAttribute(55, "class", "aurd-reason");
                builder.AddContent(56, request.RejectionReason);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        // Actions are offered only for Pending requests. After a successful approve or decline,
        // the re-fetched status removes this block and shows the processing section in its place.
        if (request.Status == ActiveUserRequestStatus.Pending)
        {
            builder.OpenElement(57, "div");
            builder.AddAttribute(58, "class", "aurd-actions");

            builder.OpenComponent<Button>(59);
            builder.AddComponentParameter(60, "Style", ButtonStyle.Danger);
            builder.AddComponentParameter(61, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddComponentParameter(62, "IconClass", Icons.Class(IconUi.BanSolid, IconSize.Large));
            // Both buttons are disabled together while either operation runs, so an approve and a
            // decline cannot overlap from this page.
            builder.AddComponentParameter(63, "Disabled", _isProcessing);
            builder.AddComponentParameter(64, "OnClick", EventCallback.Factory.Create(this, OpenDeclineDialogAsync));
            builder.AddComponentParameter(65, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Decline"))));
            builder.CloseComponent();

            builder.AddMarkupContent(66, " ");

            builder.OpenComponent<Button>(67);
            builder.AddComponentParameter(68, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(69, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddComponentParameter(70, "IconClass", Icons.Class(IconUi.Check, IconSize.Large));
            builder.AddComponentParameter(71, "Disabled", _isProcessing);
            // Only Approve shows a spinner; Decline stays disabled without one, because its work
            // continues after the dialog submits.
            builder.AddComponentParameter(72, "IsLoading", _isProcessing);
            builder.AddComponentParameter(73, "OnClick", EventCallback.Factory.Create(this, ApproveAsync));
            builder.AddComponentParameter(74, "ChildContent", (RenderFragment)(content =>
                content.AddContent(0, LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Approve"))));
            builder.CloseComponent();

            builder.CloseElement();
        }

        builder.CloseElement();
    }

    /// <inheritdoc />
    protected override Task OnInitializedAsync()
        => LoadAsync();

    /// <summary>
    /// Loads the request for RequestId. Any exception is swallowed into _loadFailed, and _isLoading
    /// is cleared whether the call succeeds or fails. There is no StateHasChanged after the await:
    /// the re-render comes from Blazor when OnInitializedAsync completes, or after the Retry
    /// EventCallback finishes.
    /// </summary>
    private async Task LoadAsync()
    {
        _isLoading = true;
        _loadFailed = false;
        // Forces a render before the await so a retry immediately swaps the error panel for the
        // spinner.
        StateHasChanged();

        try
        {
            // RequestId is 0 when the query string has no "id" (the int default). It is still sent
            // to the controller, and the outcome surfaces as either a null result or the error
            // state.
            _request = await ActiveUsersIndexController.GetActiveUserRequestById(RequestId);
        }
        catch (Exception)
        {
            // The request could not be loaded — an invalid id, the package not containing
            // it, or a failure on the server while requesting it. The page surfaces a
            // load-error state without revealing which one.
            _loadFailed = true;
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// PackageId and OrgItemId are used here only, to rebuild the pending-requests URL; each is 0
    /// when absent from the query string.
    /// </summary>
    private void NavigateBack()
    {
        // Preserve the subscription and directory the page was opened within so returning
        // lands on that package's and directory's pending users instead of resetting both.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_ActiveUserRequests, null, PackageId, OrgItemId));
    }

    /// <summary>
    /// Asks for confirmation, then approves, toasts and re-fetches. An exception from any of the
    /// three awaits, including the reload after a successful approve, ends in the same error toast,
    /// and _isProcessing is always released.
    /// </summary>
    private async Task ApproveAsync()
    {
        // The confirmation message is formatted with the username, or an empty string when
        // _request is null. The remaining arguments are passed through to JsHelper unchanged.
        var confirmed = await JsHelper.ConfirmYesNo(
            Js,
            LocalizationHelper.LocalizeFormat<PendingUserRequestDetails>(this, "ApproveConfirmMessage", _request?.Username ?? string.Empty),
            "brilalin-check",
            true);

        // Declining the prompt leaves all state untouched and makes no server call.
        if (!confirmed)
        {
            return;
        }

        // Set and rendered before the server call so both buttons are disabled during the await;
        // the confirm dialog itself ran before this point.
        _isProcessing = true;
        StateHasChanged();

        try
        {
            await ActiveUsersIndexController.ApproveActiveUserRequest(RequestId);
            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.LocalizeFormat<PendingUserRequestDetails>(this, "Success_Approved", _request?.Username ?? string.Empty));
            
            // Re-fetching replaces the local model with the server's view, so the Approved status,
            // ApprovedBy and ProcessedDate come from the server and are not set locally.
            _request = await ActiveUsersIndexController.GetActiveUserRequestById(RequestId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isProcessing = false;
        }
    }

    /// <summary>
    /// The username is passed as nullable and may be null if _request has not loaded, though the
    /// Decline button only renders once it has.
    /// </summary>
    private Task OpenDeclineDialogAsync()
        => _declineDialog!.OpenDialogAsync(RequestId, _request?.Username);

    /// <summary>
    /// Invoked through the dialog's OnDecline callback after the user submits a reason. It rejects
    /// the request, toasts success and re-fetches, in that order.
    /// </summary>
    private async Task HandleDeclineAsync((int RequestId, string Reason) args)
    {
        // Unlike ApproveAsync, this does not call StateHasChanged before the await, so the
        // disabled buttons appear only on the next render Blazor schedules.
        _isProcessing = true;

        try
        {
            await ActiveUsersIndexController.RejectActiveUserRequest(args.RequestId, args.Reason);
            
            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Success_Declined"));
            
            // The re-fetch uses this page's RequestId, not args.RequestId. The two match as long
            // as the dialog is only opened through OpenDeclineDialogAsync with RequestId.
            _request = await ActiveUsersIndexController.GetActiveUserRequestById(RequestId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
            // After the error toast, the exception is rethrown and propagates to whoever invoked
            // the OnDecline callback; the finally block still resets _isProcessing first.
            throw;
        }
        finally
        {
            _isProcessing = false;
        }
    }

    /// <summary>
    /// Returns the CSS suffix shared by the header badge and the Status fragment; the default arm
    /// covers Pending and any value not listed.
    /// </summary>
    private static string StatusModifier(ActiveUserRequestStatus status) => status switch
    {
        ActiveUserRequestStatus.Approved => "approved",
        ActiveUserRequestStatus.Declined => "declined",
        _ => "pending"
    };

    private static string TypeIcon(ActiveUserRequestType type) => type switch
    {
        ActiveUserRequestType.ChangeSubscription => "fal fa-user-edit",
        ActiveUserRequestType.DeleteUser => "fal fa-user-slash",
        _ => "fal fa-user-plus"
    };

    /// <summary>
    /// Wraps one label/value pair in a div holding dt and dd, which the enclosing dl with the
    /// aurd-grid class lays out. The value fragment is rendered as child content of the dd.
    /// </summary>
    private static RenderFragment Field(string label, RenderFragment value) => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "aurd-field");
        builder.OpenElement(2, "dt");
        builder.AddContent(3, label);
        builder.CloseElement();
        builder.OpenElement(4, "dd");
        builder.AddContent(5, value);
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// Renders a value as plain text, falling back to a muted em dash when it is empty.
    /// </summary>
    private static RenderFragment Text(string? value) => builder =>
    {
        builder.OpenElement(0, "span");
        // A null attribute value makes Blazor omit the class attribute, so a non-empty value
        // renders as a bare span.
        builder.AddAttribute(1, "class", string.IsNullOrWhiteSpace(value) ? "aurd-empty" : null);
        builder.AddContent(2, string.IsNullOrWhiteSpace(value) ? EmptyValue : value);
        builder.CloseElement();
    };

    /// <summary>
    /// The same badge markup as the header's status, reused as a field value in the Request
    /// section.
    /// </summary>
    private static RenderFragment Status(ActiveUserRequestStatus status) => builder =>
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "aurd-status aurd-status--" + StatusModifier(status));
        builder.AddContent(2, LocalizationHelper.Localize<ActiveUserRequestStatus>(status));
        builder.CloseElement();
    };

    /// <summary>
    /// Splits the flat submitted payload into its form fieldsets using <see cref="PayloadGroups"/>
    /// membership, keeping only the keys the submission actually carried, so an absent group
    /// stays off the report rather than rendering as an empty section. Keys matching no group
    /// fall through to a trailing "Other" group so nothing submitted is ever hidden.
    /// </summary>
    private static IEnumerable<IGrouping<string, KeyValuePair<string, string>>> GroupPayloadFields(Dictionary<string, string> fields)
        => fields
            .Select((field, order) => (Field: field, Order: order, Group: GroupIndexOf(field.Key)))
            .OrderBy(x => x.Group)
            .ThenBy(x => GroupKeyIndexOf(x.Group, x.Field.Key))
            .ThenBy(x => x.Order)
            .GroupBy(x => x.Group < PayloadGroups.Length ? PayloadGroups[x.Group].Title : "Other", x => x.Field);

    /// <summary>
    /// Returns the index of the first group whose key list contains the key, so a key listed in two
    /// groups lands in the earlier one. Matching is case-sensitive, since it uses the array's
    /// default Contains.
    /// </summary>
    internal static int GroupIndexOf(string key)
    {
        var index = Array.FindIndex(PayloadGroups, g => g.Keys.Contains(key));
        // An unmatched key gets PayloadGroups.Length, which is one past the last real group, so
        // "Other" always sorts after every defined fieldset.
        return index >= 0 ? index : PayloadGroups.Length;
    }

    /// <summary>
    /// Gives the key's position within its group's list. For the Other group it returns a constant
    /// 0, so unmatched keys keep their submission order through the final ThenBy.
    /// </summary>
    internal static int GroupKeyIndexOf(int group, string key)
        => group >= PayloadGroups.Length ? 0 : Array.IndexOf(PayloadGroups[group].Keys, key);

    /// <summary>
    /// Only ActivationDate and ScheduledDisableDate are parsed, using invariant culture, then
    /// re-printed with the current culture's short "g" pattern. A value that does not parse, or any
    /// other key, is returned unchanged.
    /// </summary>
    private static string FormatPayloadValue(string key, string value)
        => PayloadDateKeys.Contains(key) && DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            ? date.ToString("g", CultureInfo.CurrentCulture)
            : value;

    /// <summary>
    /// A Yes/No payload value as a pill with a check or a minus, so a boolean reads as a
    /// state rather than a word; any other value falls through to plain text.
    /// </summary>
    private RenderFragment Flag(string value)
    {
        // Matching is ordinal and case-insensitive, so "YES" and "no" become pills, while "true",
        // "1" or a blank value fall through to Text.
        var isYes = string.Equals(value, "Yes", StringComparison.OrdinalIgnoreCase);
        // Both checks fail for anything that is neither Yes nor No, which includes the formatted
        // dates from FormatPayloadValue, so those render as plain text.
        if (!isYes && !string.Equals(value, "No", StringComparison.OrdinalIgnoreCase))
        {
            return Text(value);
        }

        return builder =>
        {
            builder.OpenElement(0, "span");
            // Only the Yes pill gets the on modifier. The No pill keeps the base class, with a
            // minus icon and the localized "No" label instead of the submitted text.
            builder.AddAttribute(1, "class", "aurd-pill " + (isYes ? "aurd-pill--on" : null));
            builder.OpenElement(2, "i");
            builder.AddAttribute(3, "class", isYes ? "fal fa-check" : "fal fa-minus");
            builder.AddAttribute(4, "aria-hidden", "true");
            builder.CloseElement();
            builder.AddMarkupContent(5, " ");
            builder.AddContent(6, isYes
                ? LocalizationHelper.Localize<PendingUserRequestDetails>(this, "Yes")
                : LocalizationHelper.Localize<PendingUserRequestDetails>(this, "No"));
            builder.CloseElement();
        };
    }
}
