/*
 * Renders the Microsoft 365 backup overview page for the organization taken from the menu
 * defaults: a headline on whether backup is protecting, the service state, the controller app
 * state, restore and removal deadlines, per-workload policy cards, navigation links and a
 * technical dump. OnInitializedAsync reads the organization and package ids, then Reload fetches
 * the protection overview and the controller app status through BackupProxy and stores them in
 * _overview and _serviceApp. The render methods and the computed properties only read those two
 * fields plus _isLoading and _hasLoaded, so every label, badge class and alert follows from the
 * last completed Reload. The Refresh button reruns Reload; every other button navigates to a
 * sibling page built from the stored ids.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Linq;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Microsoft365.Microsoft365Backup;

/// <summary>
/// Markup is built by hand through a RenderTreeBuilder; each builder call's sequence number is
/// fixed per call site so the renderer can diff successive renders, so a new call should get a new
/// unused number rather than shifting existing ones.
/// </summary>
[Authorize]
[Route("/organizations/microsoft-365/backup/overview")]
[Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
public class Overview : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute on every element this page emits so that styles scoped by this
    /// attribute match them; a new element needs it too, or the scoped rules will not apply to it.
    /// </summary>
    private const string CssScope = "b-nuvv522j2p";

    /// <summary>
    /// Fixed order of the workload cards in the protection grid; policies are matched to these
    /// names ignoring case, so a policy whose Workload is none of them is counted in Policies but
    /// gets no card.
    /// </summary>
    private static readonly string[] Workloads = ["Exchange", "OneDriveForBusiness", "SharePoint"];

    [Inject]
    private MenuSingleton Menu { get; set; } = null!;

    [Inject]
    private NavigationManager Nav { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Source of both lookups made in Reload; each call takes the organization item id.
    /// </summary>
    [Inject]
    private IMicrosoft365BackupController BackupProxy { get; set; } = null!;

    /// <summary>
    /// Organization item id from the menu defaults; when it is null, Reload marks the page loaded
    /// without calling the backend, which leaves _overview null and shows the unreadable-status
    /// alert.
    /// </summary>
    private int? _orgItemId;
    /// <summary>
    /// Package id from the menu defaults, used only when building the navigation URLs.
    /// </summary>
    private int? _packageId;
    /// <summary>
    /// True while a Reload is running; passed to the Refresh button as its IsLoading state.
    /// </summary>
    private bool _isLoading;
    /// <summary>
    /// False until the first Reload finishes, whether it succeeded or not; while false the page
    /// shows a spinner instead of content.
    /// </summary>
    private bool _hasLoaded;
    /// <summary>
    /// Last protection overview, or a placeholder holding only an error message when the call
    /// threw; null before the first load or when there is no organization id.
    /// </summary>
    private M365BackupProtectionOverviewUi? _overview;
    /// <summary>
    /// Last controller app status; on failure a placeholder with Status "Error" so the controller
    /// badge, label and text show the failure.
    /// </summary>
    private M365BackupServiceAppStatusUi? _serviceApp;

    /// <summary>
    /// Wraps the page in PageContainerExt for this page's control id with Read access and hands it
    /// BuildPageContent as its child content, so everything below renders inside that container.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_M365BackupOverview);
        builder.AddComponentParameter(2, "Access", AuthAccessType.Read);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Always emits the toolbar, then picks exactly one body: a spinner until the first load ends,
    /// a danger alert when there is no overview or it did not succeed, otherwise the full overview.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "m365-backup-overview");
        builder.AddAttribute(6, CssScope);

        // The toolbar stays visible in every state, so the user can retry after a failed load.
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "mbo-toolbar");
        builder.AddAttribute(9, CssScope);
        builder.OpenComponent<Button>(10);
        builder.AddComponentParameter(11, "Style", ButtonStyle.Light);
        builder.AddComponentParameter(12, "Access", AuthAccessType.Read);
        builder.AddComponentParameter(13, "IsLoading", _isLoading);
        builder.AddComponentParameter(14, "IconClass", "fas fa-sync");
        // Reload goes through EventCallback, so the component re-renders when the handler first
        // yields, showing the button as loading, and again when it completes with the new data.
        builder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, Reload));
        builder.AddAttribute(16, "ChildContent", (RenderFragment)(label =>
            label.AddContent(17, LocalizationHelper.Localize<Overview>(this, "Refresh"))));
        builder.CloseComponent();
        // The status date appears only once an overview with a last-modified time has been loaded.
        if (_overview?.ServiceStatusLastModifiedDateTime is not null)
        {
            builder.OpenElement(18, "span");
            builder.AddAttribute(19, "class", "mbo-muted");
            builder.AddAttribute(20, CssScope);
            // The date is shown in local time through FormatDate.
            builder.AddContent(21, LocalizationHelper.LocalizeFormat<Overview>(this, "StatusAsOf", FormatDate(_overview.ServiceStatusLastModifiedDateTime)));
            builder.CloseElement();
        }
        builder.CloseElement();

        // Order matters: _overview is null both before loading and after a load without an
        // organization id, so _hasLoaded is what tells the spinner apart from the error alert.
        if (!_hasLoaded)
        {
            builder.OpenComponent<Spinner>(22);
            builder.AddComponentParameter(23, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else if (_overview is null || !_overview.Succeeded)
        {
            // Reached when the load finished but produced no overview, or one whose Succeeded is
            // false.
            builder.OpenComponent<Alert>(24);
            builder.AddComponentParameter(25, "Style", AlertStyle.Danger);
            builder.AddAttribute(26, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(27, "div");
                content.AddAttribute(28, "class", "mbo-title");
                content.AddAttribute(29, CssScope);
                content.AddContent(30, LocalizationHelper.Localize<Overview>(this, "StatusUnreadableTitle"));
                content.CloseElement();
                content.OpenElement(32, "p");
                content.AddAttribute(33, CssScope);
                content.AddContent(34, LocalizationHelper.Localize<Overview>(this, "StatusUnreadableText"));
                content.CloseElement();
                // Shows the error text, such as the exception message Reload stores when the call
                // throws, under the generic explanation.
                if (!string.IsNullOrEmpty(_overview?.ErrorMessage))
                {
                    content.OpenElement(35, "p");
                    content.AddAttribute(36, "class", "mbo-muted");
                    content.AddAttribute(37, CssScope);
                    content.AddContent(38, _overview.ErrorMessage);
                    content.CloseElement();
                }
                // Adds a consent hint only when the message mentions 403 or Forbidden; see
                // LooksLikeMissingConsent.
                if (LooksLikeMissingConsent(_overview?.ErrorMessage))
                {
                    content.OpenElement(39, "p");
                    content.AddAttribute(40, CssScope);
                    content.AddContent(41, LocalizationHelper.Localize<Overview>(this, "StatusUnreadableConsentHint"));
                    content.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
        else
        {
            BuildOverview(builder, _overview);
        }

        builder.CloseElement();
    }

    /// <summary>
    /// The headline, badge and disable-reason texts come from the computed properties below, which
    /// read _overview directly rather than the parameter; both refer to the same object when called
    /// from BuildPageContent. Later sections, such as the alerts and workload cards, read the
    /// parameter.
    /// </summary>
    private void BuildOverview(RenderTreeBuilder builder, M365BackupProtectionOverviewUi overview)
    {
        builder.OpenElement(42, "div");
        // HeadlineClass picks danger, warning or success from IsProtecting and ErroredUnits.
        builder.AddAttribute(43, "class", "mbo-headline " + HeadlineClass);
        builder.AddAttribute(44, CssScope);
        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "mbo-headline-badge");
        builder.AddAttribute(47, CssScope);
        builder.AddContent(48, HeadlineLabel);
        builder.CloseElement();
        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "mbo-headline-text");
        builder.AddAttribute(52, CssScope);
        builder.OpenElement(53, "div");
        builder.AddAttribute(54, "class", "mbo-title");
        builder.AddAttribute(55, CssScope);
        builder.AddContent(56, HeadlineTitle);
        builder.CloseElement();
        builder.OpenElement(58, "div");
        builder.AddAttribute(59, CssScope);
        builder.AddContent(60, HeadlineDetail);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(61, "h5");
        builder.AddAttribute(62, CssScope);
        builder.AddContent(63, LocalizationHelper.Localize<Overview>(this, "ServiceHeading"));
        builder.CloseElement();

        // Three cells share one grid: service state, controller app, deadlines.
        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "mbo-grid");
        builder.AddAttribute(67, CssScope);

        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "mbo-cell");
        builder.AddAttribute(70, CssScope);
        builder.OpenElement(71, "div");
        builder.AddAttribute(72, "class", "mbo-label");
        builder.AddAttribute(73, CssScope);
        builder.AddContent(74, LocalizationHelper.Localize<Overview>(this, "ServiceState"));
        builder.CloseElement();
        builder.OpenElement(76, "div");
        builder.AddAttribute(77, CssScope);
        builder.OpenElement(78, "span");
        builder.AddAttribute(79, "class", "mbo-badge " + ServiceBadgeClass);
        builder.AddAttribute(80, CssScope);
        builder.AddContent(81, ServiceStateLabel);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(83, "div");
        builder.AddAttribute(84, "class", "mbo-muted");
        builder.AddAttribute(85, CssScope);
        builder.AddContent(86, ServiceStateText);
        builder.CloseElement();
        builder.CloseElement();

        // The controller cell reads _serviceApp, which Reload fills independently of the overview,
        // so it can show an error while the service cell looks fine.
        builder.OpenElement(88, "div");
        builder.AddAttribute(89, "class", "mbo-cell");
        builder.AddAttribute(90, CssScope);
        builder.OpenElement(91, "div");
        builder.AddAttribute(92, "class", "mbo-label");
        builder.AddAttribute(93, CssScope);
        builder.AddContent(94, LocalizationHelper.Localize<Overview>(this, "Controller"));
        builder.CloseElement();
        builder.OpenElement(96, "div");
        builder.AddAttribute(97, CssScope);
        builder.OpenElement(98, "span");
        builder.AddAttribute(99, "class", "mbo-badge " + ControllerBadgeClass);
        builder.AddAttribute(100, CssScope);
        builder.AddContent(101, ControllerLabel);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenElement(103, "div");
        builder.AddAttribute(104, "class", "mbo-muted");
        builder.AddAttribute(105, CssScope);
        builder.AddContent(106, ControllerText);
        builder.CloseElement();
        // Flags the billing mismatch only while this app is the controller; see
        // BillingMisconfigured.
        if (BillingMisconfigured)
        {
            builder.OpenElement(107, "div");
            builder.AddAttribute(108, "class", "mbo-danger");
            builder.AddAttribute(109, CssScope);
            builder.AddContent(110, LocalizationHelper.Localize<Overview>(this, "BillingFirstPartyWhileActive"));
            builder.CloseElement();
        }
        builder.CloseElement();

        builder.OpenElement(112, "div");
        builder.AddAttribute(113, "class", "mbo-cell");
        builder.AddAttribute(114, CssScope);
        builder.OpenElement(115, "div");
        builder.AddAttribute(116, "class", "mbo-label");
        builder.AddAttribute(117, CssScope);
        builder.AddContent(118, LocalizationHelper.Localize<Overview>(this, "Deadlines"));
        builder.CloseElement();
        // With neither deadline set, a single no-deadline line replaces both; otherwise each
        // present deadline gets its own line coloured by how soon it falls.
        if (overview.RestoreAllowedTillDateTime is null && overview.GracePeriodDateTime is null)
        {
            builder.OpenElement(119, "div");
            builder.AddAttribute(120, CssScope);
            builder.AddContent(121, LocalizationHelper.Localize<Overview>(this, "NoDeadline"));
            builder.CloseElement();
        }
        else
        {
            if (overview.RestoreAllowedTillDateTime is not null)
            {
                builder.OpenElement(122, "div");
                // Example: a restore deadline 5 days out gets mbo-danger, 20 days out mbo-warning,
                // 45 days out no extra class.
                builder.AddAttribute(123, "class", DeadlineClass(overview.RestoreAllowedTillDateTime));
                builder.AddAttribute(124, CssScope);
                builder.AddContent(125, LocalizationHelper.LocalizeFormat<Overview>(this, "RestoresPossibleUntil",
                    FormatDate(overview.RestoreAllowedTillDateTime), DaysLeft(overview.RestoreAllowedTillDateTime)));
                builder.CloseElement();
            }
            if (overview.GracePeriodDateTime is not null)
            {
                builder.OpenElement(126, "div");
                builder.AddAttribute(127, "class", DeadlineClass(overview.GracePeriodDateTime));
                builder.AddAttribute(128, CssScope);
                builder.AddContent(129, LocalizationHelper.LocalizeFormat<Overview>(this, "ServiceRemovedOn",
                    FormatDate(overview.GracePeriodDateTime), DaysLeft(overview.GracePeriodDateTime)));
                builder.CloseElement();
            }
        }
        builder.CloseElement();
        builder.CloseElement();

        // The alert appears for any disable reason other than empty or none, even while the
        // service state is enabled, which is also when ServiceBadgeClass turns the enabled badge
        // to warning.
        if (HasDisableReason)
        {
            builder.OpenComponent<Alert>(130);
            builder.AddComponentParameter(131, "Style", AlertStyle.Warning);
            builder.AddAttribute(132, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(133, "div");
                content.AddAttribute(134, "class", "mbo-title");
                content.AddAttribute(135, CssScope);
                content.AddContent(136, DisableReasonTitle);
                content.CloseElement();
                content.OpenElement(138, "p");
                content.AddAttribute(139, CssScope);
                content.AddContent(140, DisableReasonText);
                content.CloseElement();
                content.OpenElement(142, "p");
                content.AddAttribute(143, CssScope);
                content.OpenElement(144, "strong");
                content.AddAttribute(145, CssScope);
                content.AddContent(146, LocalizationHelper.Localize<Overview>(this, "FixLabel"));
                content.CloseElement();
                content.AddContent(147, " ");
                content.AddContent(148, DisableReasonFix);
                content.CloseElement();
                content.OpenComponent<Button>(150);
                content.AddComponentParameter(151, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(152, "Access", AuthAccessType.Write);
                // This button carries Write access, unlike the Read access of the Refresh and link
                // buttons.
                content.AddComponentParameter(153, "OnClick", EventCallback.Factory.Create(this, GoToSettings));
                content.AddAttribute(154, "ChildContent", (RenderFragment)(label =>
                    label.AddContent(155, LocalizationHelper.Localize<Overview>(this, "OpenSettings"))));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        builder.OpenElement(156, "h5");
        builder.AddAttribute(157, CssScope);
        builder.AddContent(158, LocalizationHelper.Localize<Overview>(this, "ProtectionHeading"));
        builder.CloseElement();

        // Driven only by the overview's HasInactivePolicyWhileEnabled flag, not by the per-policy
        // IsInactive values used in the workload cards.
        if (overview.HasInactivePolicyWhileEnabled)
        {
            builder.OpenComponent<Alert>(159);
            builder.AddComponentParameter(160, "Style", AlertStyle.Warning);
            builder.AddAttribute(161, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(162, "div");
                content.AddAttribute(163, "class", "mbo-title");
                content.AddAttribute(164, CssScope);
                content.AddContent(165, LocalizationHelper.Localize<Overview>(this, "InactiveWhileEnabledTitle"));
                content.CloseElement();
                content.OpenElement(167, "p");
                content.AddAttribute(168, CssScope);
                content.AddContent(169, LocalizationHelper.Localize<Overview>(this, "InactiveWhileEnabledText"));
                content.CloseElement();
                content.OpenComponent<Button>(171);
                content.AddComponentParameter(172, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(173, "Access", AuthAccessType.Write);
                content.AddComponentParameter(174, "OnClick", EventCallback.Factory.Create(this, GoToPolicies));
                content.AddAttribute(175, "ChildContent", (RenderFragment)(label =>
                    label.AddContent(176, LocalizationHelper.Localize<Overview>(this, "OpenPolicies"))));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // An empty policy list replaces the cards and links with a danger alert; no workload cards
        // are drawn in that case.
        if (overview.Policies.Count == 0)
        {
            builder.OpenComponent<Alert>(177);
            builder.AddComponentParameter(178, "Style", AlertStyle.Danger);
            builder.AddAttribute(179, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenElement(180, "div");
                content.AddAttribute(181, "class", "mbo-title");
                content.AddAttribute(182, CssScope);
                content.AddContent(183, LocalizationHelper.Localize<Overview>(this, "NoPoliciesTitle"));
                content.CloseElement();
                content.OpenElement(185, "p");
                content.AddAttribute(186, CssScope);
                content.AddContent(187, LocalizationHelper.Localize<Overview>(this, "NoPoliciesText"));
                content.CloseElement();
                content.OpenComponent<Button>(189);
                content.AddComponentParameter(190, "Style", ButtonStyle.Primary);
                content.AddComponentParameter(191, "Access", AuthAccessType.Write);
                content.AddComponentParameter(192, "OnClick", EventCallback.Factory.Create(this, GoToPolicies));
                content.AddAttribute(193, "ChildContent", (RenderFragment)(label =>
                    label.AddContent(194, LocalizationHelper.Localize<Overview>(this, "OpenPolicies"))));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenElement(195, "div");
            builder.AddAttribute(196, "class", "mbo-grid");
            builder.AddAttribute(197, CssScope);
            foreach (string workload in Workloads)
            {
                // Case-insensitive match, so a Workload of "exchange" still lands in the Exchange
                // card.
                List<M365BackupProtectionPolicyUi> policies = overview.Policies
                    .Where(p => string.Equals(p.Workload, workload, StringComparison.OrdinalIgnoreCase))
                    .ToList();

                builder.OpenElement(198, "div");
                builder.AddAttribute(199, "class", "mbo-cell mbo-cell--workload");
                builder.AddAttribute(200, CssScope);
                builder.OpenElement(201, "div");
                builder.AddAttribute(202, "class", "mbo-label");
                builder.AddAttribute(203, CssScope);
                builder.AddContent(204, WorkloadLabel(workload));
                builder.CloseElement();

                // A workload with no matching policy gets a warning card rather than being hidden.
                if (policies.Count == 0)
                {
                    builder.OpenElement(205, "div");
                    builder.AddAttribute(206, CssScope);
                    builder.OpenElement(207, "span");
                    builder.AddAttribute(208, "class", "mbo-badge mbo-badge--warning");
                    builder.AddAttribute(209, CssScope);
                    builder.AddContent(210, LocalizationHelper.Localize<Overview>(this, "WorkloadNoPolicy"));
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.OpenElement(212, "div");
                    builder.AddAttribute(213, "class", "mbo-muted");
                    builder.AddAttribute(214, CssScope);
                    builder.AddContent(215, LocalizationHelper.Localize<Overview>(this, "WorkloadNoPolicyText"));
                    builder.CloseElement();
                }
                else
                {
                    // Counts are summed over all policies of the workload. Example: policies with
                    // 10 of 12 and 5 of 5 protected units show 15 of 17.
                    int protectedUnits = policies.Sum(p => p.ProtectedUnitCount);
                    int totalUnits = policies.Sum(p => p.UnitCount);
                    int erroredUnits = policies.Sum(p => p.ErroredUnitCount);
                    bool anyInactive = policies.Any(p => p.IsInactive);
                    bool anyUpdating = policies.Any(p => p.IsUpdating);

                    builder.OpenElement(216, "div");
                    builder.AddAttribute(217, CssScope);
                    // Badge precedence: inactive beats updating, which beats errors, which beats
                    // active. Example: one updating policy and another with 3 errored units yields
                    // the updating badge, while the error line below still reports 3 units.
                    if (anyInactive)
                    {
                        builder.OpenElement(218, "span");
                        builder.AddAttribute(219, "class", "mbo-badge mbo-badge--danger");
                        builder.AddAttribute(220, CssScope);
                        builder.AddContent(221, LocalizationHelper.Localize<Overview>(this, "PolicyInactive"));
                        builder.CloseElement();
                    }
                    else if (anyUpdating)
                    {
                        builder.OpenElement(222, "span");
                        builder.AddAttribute(223, "class", "mbo-badge mbo-badge--warning");
                        builder.AddAttribute(224, CssScope);
                        builder.AddContent(225, LocalizationHelper.Localize<Overview>(this, "PolicyUpdating"));
                        builder.CloseElement();
                    }
                    else if (erroredUnits > 0)
                    {
                        builder.OpenElement(226, "span");
                        builder.AddAttribute(227, "class", "mbo-badge mbo-badge--warning");
                        builder.AddAttribute(228, CssScope);
                        builder.AddContent(229, LocalizationHelper.Localize<Overview>(this, "PolicyActiveWithErrors"));
                        builder.CloseElement();
                    }
                    else
                    {
                        builder.OpenElement(230, "span");
                        builder.AddAttribute(231, "class", "mbo-badge mbo-badge--success");
                        builder.AddAttribute(232, CssScope);
                        builder.AddContent(233, LocalizationHelper.Localize<Overview>(this, "PolicyActive"));
                        builder.CloseElement();
                    }
                    builder.CloseElement();

                    builder.OpenElement(235, "div");
                    builder.AddAttribute(236, "class", "mbo-count");
                    builder.AddAttribute(237, CssScope);
                    // ProtectedOf receives the protected count first, then the total.
                    builder.AddContent(238, LocalizationHelper.LocalizeFormat<Overview>(this, "ProtectedOf", protectedUnits, totalUnits));
                    builder.CloseElement();

                    if (erroredUnits > 0)
                    {
                        builder.OpenElement(239, "div");
                        builder.AddAttribute(240, "class", "mbo-danger");
                        builder.AddAttribute(241, CssScope);
                        builder.AddContent(242, LocalizationHelper.LocalizeFormat<Overview>(this, "UnitsWithErrors", erroredUnits));
                        builder.CloseElement();
                    }

                    builder.OpenElement(243, "div");
                    builder.AddAttribute(244, "class", "mbo-muted");
                    builder.AddAttribute(245, CssScope);
                    // Auto-enrolment is reported if any one policy of the workload has it, not
                    // only when all do.
                    builder.AddContent(246, policies.Any(p => p.AutoEnrolsNewItems)
                        ? LocalizationHelper.Localize<Overview>(this, "NewItemsAutoEnrolled")
                        : LocalizationHelper.Localize<Overview>(this, "NewItemsManualOnly"));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(247, "div");
            builder.AddAttribute(248, "class", "mbo-links");
            builder.AddAttribute(249, CssScope);
            builder.OpenComponent<LinkButton>(250);
            builder.AddComponentParameter(251, "Access", AuthAccessType.Read);
            builder.AddComponentParameter(252, "OnClick", EventCallback.Factory.Create(this, GoToItems));
            builder.AddAttribute(253, "ChildContent", (RenderFragment)(label =>
                label.AddContent(254, LocalizationHelper.Localize<Overview>(this, "OpenProtectedItems"))));
            builder.CloseComponent();
            // Whitespace between the inline link buttons keeps them from rendering flush against
            // each other.
            builder.AddMarkupContent(255, "\r\n                    ");
            builder.OpenComponent<LinkButton>(256);
            builder.AddComponentParameter(257, "Access", AuthAccessType.Read);
            builder.AddComponentParameter(258, "OnClick", EventCallback.Factory.Create(this, GoToPolicies));
            builder.AddAttribute(259, "ChildContent", (RenderFragment)(label =>
                label.AddContent(260, LocalizationHelper.Localize<Overview>(this, "OpenPolicies"))));
            builder.CloseComponent();
            builder.AddMarkupContent(261, "\r\n                    ");
            builder.OpenComponent<LinkButton>(262);
            builder.AddComponentParameter(263, "Access", AuthAccessType.Read);
            builder.AddComponentParameter(264, "OnClick", EventCallback.Factory.Create(this, GoToRestore));
            builder.AddAttribute(265, "ChildContent", (RenderFragment)(label =>
                label.AddContent(266, LocalizationHelper.Localize<Overview>(this, "OpenRestore"))));
            builder.CloseComponent();
            builder.CloseElement();
        }

        // Technical details show the raw fields without localization; dates use the "u" format,
        // which prints the stored value as is without local-time conversion, unlike FormatDate.
        builder.OpenElement(267, "details");
        builder.AddAttribute(268, "class", "mbo-details");
        builder.AddAttribute(269, CssScope);
        builder.OpenElement(270, "summary");
        builder.AddAttribute(271, CssScope);
        builder.AddContent(272, LocalizationHelper.Localize<Overview>(this, "TechnicalDetails"));
        builder.CloseElement();

        builder.OpenElement(274, "dl");
        builder.AddAttribute(275, CssScope);
        // AddMarkupContent inserts its string as raw HTML, so only constant labels and the scope
        // attribute go through it; the field values below use AddContent, which escapes them.
        builder.AddMarkupContent(276, $"<dt {CssScope}>serviceStatus.status</dt>");
        builder.OpenElement(277, "dd");
        builder.AddAttribute(278, CssScope);
        builder.AddContent(279, overview.ServiceStatus ?? "-");
        builder.CloseElement();
        builder.AddMarkupContent(281, $"<dt {CssScope}>serviceStatus.disableReason</dt>");
        builder.OpenElement(282, "dd");
        builder.AddAttribute(283, CssScope);
        builder.AddContent(284, overview.DisableReason ?? "-");
        builder.CloseElement();
        builder.AddMarkupContent(286, $"<dt {CssScope}>serviceStatus.backupServiceConsumer</dt>");
        builder.OpenElement(287, "dd");
        builder.AddAttribute(288, CssScope);
        builder.AddContent(289, overview.BackupServiceConsumer ?? "-");
        builder.CloseElement();
        builder.AddMarkupContent(291, $"<dt {CssScope}>serviceStatus.lastModifiedDateTime</dt>");
        builder.OpenElement(292, "dd");
        builder.AddAttribute(293, CssScope);
        builder.AddContent(294, overview.ServiceStatusLastModifiedDateTime?.ToString("u") ?? "-");
        builder.CloseElement();
        builder.AddMarkupContent(296, $"<dt {CssScope}>serviceStatus.restoreAllowedTillDateTime</dt>");
        builder.OpenElement(297, "dd");
        builder.AddAttribute(298, CssScope);
        // A missing deadline here reads as the localized Absent text instead of a dash, setting it
        // apart from the other missing fields.
        builder.AddContent(299, overview.RestoreAllowedTillDateTime?.ToString("u") ?? LocalizationHelper.Localize<Overview>(this, "Absent"));
        builder.CloseElement();
        builder.AddMarkupContent(301, $"<dt {CssScope}>serviceStatus.gracePeriodDateTime</dt>");
        builder.OpenElement(302, "dd");
        builder.AddAttribute(303, CssScope);
        builder.AddContent(304, overview.GracePeriodDateTime?.ToString("u") ?? LocalizationHelper.Localize<Overview>(this, "Absent"));
        builder.CloseElement();
        builder.AddMarkupContent(306, $"<dt {CssScope}>controller app</dt>");
        builder.OpenElement(307, "dd");
        builder.AddAttribute(308, CssScope);
        // Controller app id and status share one cell, each falling back to a dash.
        builder.AddContent(309, _serviceApp?.ServiceAppId ?? "-");
        builder.AddContent(310, " (");
        builder.AddContent(311, _serviceApp?.Status ?? "-");
        builder.AddContent(312, ")");
        builder.CloseElement();
        builder.CloseElement();

        // The raw JSON block is emitted only when the overview carries it; AddContent renders it
        // as escaped text inside pre.
        if (!string.IsNullOrEmpty(overview.RawServiceStatusJson))
        {
            builder.OpenElement(313, "pre");
            builder.AddAttribute(314, CssScope);
            builder.AddContent(315, overview.RawServiceStatusJson);
            builder.CloseElement();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Must set _orgItemId and _packageId before Reload runs, since Reload returns early without an
    /// organization id and the navigation methods build URLs from both.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Both ids may be null and are stored as they are.
        MenuDefaults defaults = await Menu.Defaults.Value;
        _orgItemId = defaults.OrgId;
        _packageId = defaults.PackageId;

        await Reload();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Stores results in fields rather than returning them; both lookups are attempted on every
    /// call with an organization id, and each failure becomes a placeholder result so one failing
    /// call never discards the other.
    /// </summary>
    private async Task Reload()
    {
        if (!_orgItemId.HasValue)
        {
            _hasLoaded = true;
            return;
        }

        _isLoading = true;
        try
        {
            // Backup overview and controller app status are independent lookups; running them concurrently
            // avoids paying both aggregation latencies back to back on every page navigation.
            Task<M365BackupProtectionOverviewUi> overviewTask = BackupProxy.GetM365BackupProtectionOverview(_orgItemId.Value);
            Task<M365BackupServiceAppStatusUi> appTask = BackupProxy.GetM365BackupServiceAppStatus(_orgItemId.Value);

            // Awaiting each task in its own try means an exception from the overview call is
            // caught here and the app status is still awaited below.
            try
            {
                _overview = await overviewTask;
            }
            catch (Exception error)
            {
                // The placeholder carries only the message, which the unreadable-status alert
                // prints when shown and LooksLikeMissingConsent inspects.
                _overview = new M365BackupProtectionOverviewUi
                {
                    ErrorMessage = error.Message
                };
            }

            try
            {
                _serviceApp = await appTask;
            }
            catch (Exception error)
            {
                // Status "Error" maps to the danger controller badge and makes ControllerText show
                // this message.
                _serviceApp = new M365BackupServiceAppStatusUi
                {
                    Status = "Error",
                    ErrorMessage = error.Message
                };
            }
        }
        finally
        {
            // Runs even if starting either call throws before any await, so the Refresh button
            // leaves its loading state and the spinner is replaced.
            _isLoading = false;
            _hasLoaded = true;
        }
    }

    /// <summary>
    /// Treats a missing overview as a disabled service.
    /// </summary>
    private bool ServiceEnabled => _overview?.IsServiceEnabled ?? false;

    /// <summary>
    /// Exact, case-sensitive match on the app status; PendingInactive counts as controller,
    /// PendingActive does not.
    /// </summary>
    private bool WeAreController => _serviceApp?.Status == "Active" || _serviceApp?.Status == "PendingInactive";

    /// <summary>
    /// Example: IsProtecting true with ErroredUnits 2 gives the warning class; IsProtecting false
    /// gives danger whatever the error count. HeadlineLabel follows the same branches.
    /// </summary>
    private string HeadlineClass => _overview is null
        ? string.Empty
        : !_overview.IsProtecting
            ? "mbo-headline--danger"
            : _overview.ErroredUnits != 0
                ? "mbo-headline--warning"
                : "mbo-headline--success";

    private string HeadlineLabel => _overview is null
        ? string.Empty
        : !_overview.IsProtecting
            ? LocalizationHelper.Localize<Overview>(this, "HeadlineNotProtected")
            : _overview.ErroredUnits != 0
                ? LocalizationHelper.Localize<Overview>(this, "HeadlineProtectedWithErrors")
                : LocalizationHelper.Localize<Overview>(this, "HeadlineProtected");

    /// <summary>
    /// Checked in order: a protecting overview shows protected and total counts; otherwise service
    /// off beats an inactive policy, which beats no policies, and the remaining case is a partial
    /// title with counts, for example 40 of 120.
    /// </summary>
    private string HeadlineTitle
    {
        get
        {
            if (_overview is null)
            {
                return string.Empty;
            }

            if (_overview.IsProtecting)
            {
                return LocalizationHelper.LocalizeFormat<Overview>(this, "HeadlineProtectedTitle", _overview.ProtectedUnits, _overview.TotalUnits);
            }

            if (!ServiceEnabled)
            {
                return LocalizationHelper.Localize<Overview>(this, "HeadlineServiceOffTitle");
            }

            if (_overview.HasInactivePolicyWhileEnabled)
            {
                return LocalizationHelper.Localize<Overview>(this, "HeadlineInactivePoliciesTitle");
            }

            if (_overview.Policies.Count == 0)
            {
                return LocalizationHelper.Localize<Overview>(this, "HeadlineNoPoliciesTitle");
            }

            return LocalizationHelper.LocalizeFormat<Overview>(this, "HeadlinePartialTitle", _overview.ProtectedUnits, _overview.TotalUnits);
        }
    }

    /// <summary>
    /// Errors are checked before the plain protected case, so a protecting overview with 4 errored
    /// units shows the error count. When the service is off for a real reason, the detail reuses
    /// DisableReasonText so headline and alert agree.
    /// </summary>
    private string HeadlineDetail
    {
        get
        {
            if (_overview is null)
            {
                return string.Empty;
            }

            if (_overview.IsProtecting && _overview.ErroredUnits > 0)
            {
                return LocalizationHelper.LocalizeFormat<Overview>(this, "HeadlineErroredDetail", _overview.ErroredUnits);
            }

            if (_overview.IsProtecting)
            {
                return LocalizationHelper.Localize<Overview>(this, "HeadlineProtectedDetail");
            }

            if (!ServiceEnabled && HasDisableReason)
            {
                return DisableReasonText;
            }

            if (!ServiceEnabled)
            {
                return LocalizationHelper.Localize<Overview>(this, "HeadlineServiceOffDetail");
            }

            if (_overview.HasInactivePolicyWhileEnabled)
            {
                return LocalizationHelper.Localize<Overview>(this, "HeadlineInactivePoliciesDetail");
            }

            if (_overview.Policies.Count == 0)
            {
                return LocalizationHelper.Localize<Overview>(this, "HeadlineNoPoliciesDetail");
            }

            return LocalizationHelper.Localize<Overview>(this, "HeadlinePartialDetail");
        }
    }

    /// <summary>
    /// Status is lowercased first, so Enabled and ENABLED match alike. Enabled gives success only
    /// with no disable reason and warning otherwise; every other value, including a missing one,
    /// ends as danger.
    /// </summary>
    private string ServiceBadgeClass => (_overview?.ServiceStatus ?? string.Empty).ToLowerInvariant() switch
    {
        "enabled" when !HasDisableReason => "mbo-badge--success",
        "enabled" => "mbo-badge--warning",
        "protectionchangelocked" => "mbo-badge--danger",
        "restorelocked" => "mbo-badge--danger",
        _ => "mbo-badge--danger"
    };

    /// <summary>
    /// An unrecognised status is shown as its lowercased raw text, for example SomethingNew becomes
    /// somethingnew; a null status becomes the empty string and shows the unknown label.
    /// </summary>
    private string ServiceStateLabel => (_overview?.ServiceStatus ?? string.Empty).ToLowerInvariant() switch
    {
        "enabled" => LocalizationHelper.Localize<Overview>(this, "ServiceEnabled"),
        "protectionchangelocked" => LocalizationHelper.Localize<Overview>(this, "ServiceProtectionChangeLocked"),
        "restorelocked" => LocalizationHelper.Localize<Overview>(this, "ServiceRestoreLocked"),
        "disabled" => LocalizationHelper.Localize<Overview>(this, "ServiceDisabled"),
        "" => LocalizationHelper.Localize<Overview>(this, "ServiceUnknown"),
        var status => status
    };

    /// <summary>
    /// Unlike the label, an unrecognised or missing status falls to the single unknown text.
    /// </summary>
    private string ServiceStateText => (_overview?.ServiceStatus ?? string.Empty).ToLowerInvariant() switch
    {
        "enabled" => LocalizationHelper.Localize<Overview>(this, "ServiceEnabledText"),
        "protectionchangelocked" => LocalizationHelper.Localize<Overview>(this, "ServiceProtectionChangeLockedText"),
        "restorelocked" => LocalizationHelper.Localize<Overview>(this, "ServiceRestoreLockedText"),
        "disabled" => LocalizationHelper.Localize<Overview>(this, "ServiceDisabledText"),
        _ => LocalizationHelper.Localize<Overview>(this, "ServiceUnknownText")
    };

    /// <summary>
    /// Empty, null and none in any case all count as no reason; the first test short-circuits, so
    /// the comparison only runs on a non-empty value.
    /// </summary>
    private bool HasDisableReason => !string.IsNullOrEmpty(_overview?.DisableReason)
                                      && !string.Equals(_overview.DisableReason, "none", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Lowercased before matching, so the default branch passes the lowercased code into the title
    /// format.
    /// </summary>
    private string DisableReasonTitle => (_overview?.DisableReason ?? string.Empty).ToLowerInvariant() switch
    {
        "invalidbillingprofile" => LocalizationHelper.Localize<Overview>(this, "ReasonInvalidBillingProfileTitle"),
        "controllerserviceappdeleted" => LocalizationHelper.Localize<Overview>(this, "ReasonControllerDeletedTitle"),
        "userrequested" => LocalizationHelper.Localize<Overview>(this, "ReasonUserRequestedTitle"),
        // Unknown codes are surfaced rather than silently mapped.
        var reason => LocalizationHelper.LocalizeFormat<Overview>(this, "ReasonOtherTitle", reason)
    };

    private string DisableReasonText => (_overview?.DisableReason ?? string.Empty).ToLowerInvariant() switch
    {
        "invalidbillingprofile" => LocalizationHelper.Localize<Overview>(this, "ReasonInvalidBillingProfileText"),
        "controllerserviceappdeleted" => LocalizationHelper.Localize<Overview>(this, "ReasonControllerDeletedText"),
        "userrequested" => LocalizationHelper.Localize<Overview>(this, "ReasonUserRequestedText"),
        _ => LocalizationHelper.Localize<Overview>(this, "ReasonOtherText")
    };

    /// <summary>
    /// Shown after the bold fix label in the disable-reason alert; unknown codes get a generic fix.
    /// </summary>
    private string DisableReasonFix => (_overview?.DisableReason ?? string.Empty).ToLowerInvariant() switch
    {
        "invalidbillingprofile" => LocalizationHelper.Localize<Overview>(this, "ReasonInvalidBillingProfileFix"),
        "controllerserviceappdeleted" => LocalizationHelper.Localize<Overview>(this, "ReasonControllerDeletedFix"),
        "userrequested" => LocalizationHelper.Localize<Overview>(this, "ReasonUserRequestedFix"),
        _ => LocalizationHelper.Localize<Overview>(this, "ReasonOtherFix")
    };

    /// <summary>
    /// Controller statuses are matched exactly and with case, unlike the service status; Inactive,
    /// NotRegistered, null and anything unrecognised fall to danger.
    /// </summary>
    private string ControllerBadgeClass => _serviceApp?.Status switch
    {
        "Active" => "mbo-badge--success",
        "PendingActive" or "PendingInactive" => "mbo-badge--warning",
        "Error" => "mbo-badge--danger",
        _ => "mbo-badge--danger"
    };

    private string ControllerLabel => _serviceApp?.Status switch
    {
        "Active" => LocalizationHelper.Localize<Overview>(this, "ControllerActive"),
        "PendingActive" => LocalizationHelper.Localize<Overview>(this, "ControllerPendingActive"),
        "PendingInactive" => LocalizationHelper.Localize<Overview>(this, "ControllerPendingInactive"),
        "Inactive" => LocalizationHelper.Localize<Overview>(this, "ControllerInactive"),
        "NotRegistered" => LocalizationHelper.Localize<Overview>(this, "ControllerNotRegistered"),
        "Error" => LocalizationHelper.Localize<Overview>(this, "ControllerError"),
        null => LocalizationHelper.Localize<Overview>(this, "ControllerUnknown"),
        _ => LocalizationHelper.Localize<Overview>(this, "ControllerUnknown")
    };

    /// <summary>
    /// PendingActive and PendingInactive include the effective date through FormatDate, a dash if
    /// it is null. NotRegistered splits on TakeoverRequired, where only true selects the
    /// ControllerOtherVendorText message; unknown or null statuses give empty text.
    /// </summary>
    private string ControllerText => _serviceApp?.Status switch
    {
        "Active" => LocalizationHelper.Localize<Overview>(this, "ControllerActiveText"),
        "PendingActive" => LocalizationHelper.LocalizeFormat<Overview>(this, "ControllerPendingActiveText", FormatDate(_serviceApp.EffectiveDateTime)),
        "PendingInactive" => LocalizationHelper.LocalizeFormat<Overview>(this, "ControllerPendingInactiveText", FormatDate(_serviceApp.EffectiveDateTime)),
        "Inactive" => LocalizationHelper.Localize<Overview>(this, "ControllerInactiveText"),
        "NotRegistered" => _serviceApp?.TakeoverRequired == true
            ? LocalizationHelper.Localize<Overview>(this, "ControllerOtherVendorText")
            : LocalizationHelper.Localize<Overview>(this, "ControllerNotRegisteredText"),
        "Error" => _serviceApp?.ErrorMessage ?? string.Empty,
        _ => string.Empty
    };

    /// <summary>
    /// Compares BackupServiceConsumer to firstparty ignoring case, and only while WeAreController
    /// holds; a null consumer never matches.
    /// </summary>
    private bool BillingMisconfigured => WeAreController &&
        string.Equals(_overview?.BackupServiceConsumer, "firstparty", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// Plain substring test on the message: any text containing 403 exactly, or Forbidden in any
    /// case, counts; null or empty never does.
    /// </summary>
    private static bool LooksLikeMissingConsent(string? error) => !string.IsNullOrEmpty(error)
        && (error.Contains("403", StringComparison.Ordinal) || error.Contains("Forbidden", StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Unknown workload names pass through unlocalized; from BuildOverview only the three Workloads
    /// entries reach here.
    /// </summary>
    private string WorkloadLabel(string workload) => workload switch
    {
        "Exchange" => LocalizationHelper.Localize<Overview>(this, "WorkloadExchange"),
        "OneDriveForBusiness" => LocalizationHelper.Localize<Overview>(this, "WorkloadOneDrive"),
        "SharePoint" => LocalizationHelper.Localize<Overview>(this, "WorkloadSharePoint"),
        _ => workload
    };

    /// <summary>
    /// Converts to local time and uses the culture's short date and time pattern; ToLocalTime
    /// treats a value of Unspecified kind as UTC. Null gives a dash.
    /// </summary>
    private static string FormatDate(DateTime? value) => value?.ToLocalTime().ToString("g") ?? "-";

    /// <summary>
    /// Rounds partial days up and clamps past dates to 0, measuring against UtcNow, so the value is
    /// taken as UTC. Example: 2.3 days ahead gives 3; a deadline yesterday gives 0; null also gives
    /// 0.
    /// </summary>
    private static int DaysLeft(DateTime? value) => value is null
        ? 0
        : Math.Max(0, (int)Math.Ceiling((value.Value - DateTime.UtcNow).TotalDays));

    /// <summary>
    /// Seven days or fewer, including past deadlines, is danger; 8 to 30 is warning; beyond 30 has
    /// no class.
    /// </summary>
    private static string DeadlineClass(DateTime? value)
    {
        int days = DaysLeft(value);
        if (days <= 7)
        {
            return "mbo-danger";
        }

        return days <= 30 ? "mbo-warning" : string.Empty;
    }

    /// <summary>
    /// Each navigation method builds the target URL from its control id plus the stored package and
    /// organization ids, passing null as the second argument.
    /// </summary>
    private void GoToSettings()
    {
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_M365BackupSettings, null, _packageId, _orgItemId));
    }

    private void GoToPolicies()
    {
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_M365BackupPolicies, null, _packageId, _orgItemId));
    }

    private void GoToItems()
    {
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_M365BackupProtectedItems, null, _packageId, _orgItemId));
    }

    private void GoToRestore()
    {
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_M365BackupRestore, null, _packageId, _orgItemId));
    }
}
