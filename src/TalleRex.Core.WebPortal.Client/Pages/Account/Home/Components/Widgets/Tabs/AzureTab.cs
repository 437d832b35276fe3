/*
 * Renders the Azure tab of the account home widgets: an optional burn-rate chart followed by a row
 * of link buttons to Azure pages. Each link appears only when its Control value is in MenuItems,
 * and its URL comes from BuildUrl. The chart appears only when OrgItemId has a value and the
 * current user has read access on the Azure dashboard permission. That access is worked out in
 * OnInitializedAsync. Once the chart's component reference has been captured during rendering,
 * OnAfterRenderAsync asks it to load its data exactly once.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

/// <summary>
/// Tab component whose shared inputs (OrgItemId, MenuItems, BuildUrl) are inherited from BaseTab;
/// the chart state below is its own.
/// </summary>
public class AzureTab : BaseTab
{
    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = default!;

    [Inject]
    private IJSRuntime JS { get; set; } = default!;

    [Inject]
    private IAzureDashboardController AzureDashboardController { get; set; } = default!;

    /// <summary>
    /// Filled by the reference capture in BuildRenderTree, so it stays null until a render actually
    /// includes the chart branch.
    /// </summary>
    private AzureBurnRateChart? _burnRateChart;
    /// <summary>
    /// Remains false until OnInitializedAsync finishes, so any render that happens while the user
    /// lookup is still pending leaves the chart out.
    /// </summary>
    private bool _canViewBurnRate;
    /// <summary>
    /// One-shot guard so BindChartData is requested only once per component instance, however many
    /// times the tab re-renders.
    /// </summary>
    private bool _burnRateBound;

    /// <summary>
    /// Sequence numbers are fixed per code position and must not shift with conditions, because
    /// Blazor's diffing matches frames across renders by them.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "azure");
        // The b- attribute repeated on each element is Blazor's CSS isolation marker, which lets
        // the component's scoped stylesheet apply to these elements.
        __builder.AddAttribute(2, "b-t2roegw8td");
        // Both checks are needed: a user with permission but no OrgItemId gets no chart, and an
        // organization without the permission gets none either. Only the links row renders in
        // those cases.
        if (OrgItemId.HasValue && _canViewBurnRate)
        {
            __builder.OpenElement(3, "div");
            __builder.AddAttribute(4, "class", "azure-chart");
            __builder.AddAttribute(5, "b-t2roegw8td");
            __builder.OpenComponent<AzureBurnRateChart>(6);
            // Reading .Value is safe here only because the enclosing condition has already checked
            // HasValue.
            __builder.AddComponentParameter(7, "OrgItemId", RuntimeHelpers.TypeCheck(OrgItemId.Value));
            // The chart is fixed to a height of 240, simple mode and month-to-date priority for
            // this compact widget; none of these come from BaseTab.
            __builder.AddComponentParameter(8, "ChartHeight", RuntimeHelpers.TypeCheck<int?>(240));
            __builder.AddComponentParameter(9, "SimpleMode", RuntimeHelpers.TypeCheck<bool?>(true));
            __builder.AddComponentParameter(10, "IsMonthToDateHighPriority", RuntimeHelpers.TypeCheck(true));
            // The currency icon is passed to the chart as a static markup fragment rather than as
            // a string.
            __builder.AddAttribute(11, "CurrencyIcon", (RenderFragment)(__builder2 =>
            {
                __builder2.AddMarkupContent(12, "<span class=\"currency-icon\" b-t2roegw8td><span class=\"brilalin-dollar\" b-t2roegw8td></span></span>");
            }
            ));
            // Runs when the chart instance is created or re-attached, giving OnAfterRenderAsync
            // the instance it needs to call BindChartData.
            __builder.AddComponentReferenceCapture(13, __value =>
            {
                _burnRateChart = (global::TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts.AzureBurnRateChart)__value;
            }
            );
            __builder.CloseComponent();
            __builder.CloseElement();
        }

        // The links container sits inside the outer azure div. Links are tested one by one in a
        // fixed order, so their on-screen order is this code order, and if none match the div is
        // simply empty.
        __builder.OpenElement(14, "div");
        __builder.AddAttribute(15, "class", "links");
        __builder.AddAttribute(16, "b-t2roegw8td");
        if (MenuItems.Contains(Control.SpaceExchangeServer_OrganizationSettingsO365Settings))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(17);
            __builder.AddComponentParameter(18, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_OrganizationSettingsO365Settings)));
            __builder.AddComponentParameter(19, "IconClass", "brilalin-cloud-gear");
            __builder.AddComponentParameter(20, "Class", "organizations-item");
            __builder.AddAttribute(21, "ChildContent", (RenderFragment)(__builder2 =>
            {
                // Each label is looked up by key through LocalizationHelper with a null fallback;
                // other links repeat this pattern with their own key.
                __builder2.AddContent(22, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AzureTab>(this, "AzureSettings", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_EditSettingsAzureAlerts))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(23);
            __builder.AddComponentParameter(24, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_EditSettingsAzureAlerts)));
            __builder.AddComponentParameter(25, "IconClass", "brilalin-bell-attention");
            __builder.AddComponentParameter(26, "Class", "organizations-item");
            __builder.AddAttribute(27, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(28, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AzureTab>(this, "AlertTemplates", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_AzureSubscriptions))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(29);
            __builder.AddComponentParameter(30, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_AzureSubscriptions)));
            __builder.AddComponentParameter(31, "IconClass", "brilalin-star-stroke");
            __builder.AddComponentParameter(32, "Class", "organizations-item");
            __builder.AddAttribute(33, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(34, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AzureTab>(this, "AzureSubscriptions", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_DelegatedAdminRelationships))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(35);
            __builder.AddComponentParameter(36, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_DelegatedAdminRelationships)));
            __builder.AddComponentParameter(37, "IconClass", "brilalin-heart-hands");
            __builder.AddComponentParameter(38, "Class", "organizations-item");
            __builder.AddAttribute(39, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(40, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AzureTab>(this, "AdminRelationships", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_AzureDomainService))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(41);
            __builder.AddComponentParameter(42, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_AzureDomainService)));
            __builder.AddComponentParameter(43, "IconClass", "brilalin-ad-domain");
            __builder.AddComponentParameter(44, "Class", "organizations-item");
            __builder.AddAttribute(45, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(46, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AzureTab>(this, "EntraIDDomainService", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_OrganizationAzureGuestUsers))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(47);
            __builder.AddComponentParameter(48, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_OrganizationAzureGuestUsers)));
            __builder.AddComponentParameter(49, "IconClass", "brilalin-ufos");
            __builder.AddComponentParameter(50, "Class", "organizations-item");
            __builder.AddAttribute(51, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(52, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AzureTab>(this, "GuestUser", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_AzureSecuritySettings))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(53);
            __builder.AddComponentParameter(54, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_AzureSecuritySettings)));
            __builder.AddComponentParameter(55, "IconClass", "brilalin-azure-security");
            __builder.AddComponentParameter(56, "Class", "organizations-item");
            __builder.AddAttribute(57, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(58, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AzureTab>(this, "AzureSecurity", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        if (MenuItems.Contains(Control.SpaceExchangeServer_OrganizationAzureDashboard))
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.LinkButton>(59);
            __builder.AddComponentParameter(60, "Url", RuntimeHelpers.TypeCheck<string>(BuildUrl(Control.SpaceExchangeServer_OrganizationAzureDashboard)));
            __builder.AddComponentParameter(61, "IconClass", "brilalin-dashboard");
            __builder.AddComponentParameter(62, "Class", "organizations-item");
            __builder.AddAttribute(63, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddContent(64, global::TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<AzureTab>(this, "AzureDashboard", (string)null));
            }
            ));
            __builder.CloseComponent();
        }

        // The first close ends the links div and the second ends the outer azure div opened at the
        // top.
        __builder.CloseElement();
        __builder.CloseElement();
    }

    /// <summary>
    /// Runs the base initialization first, then fetches the current user and stores whether the
    /// chart may be shown. Blazor re-renders after this task completes, which is when the chart
    /// branch can first appear.
    /// </summary>
    protected override async System.Threading.Tasks.Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        var user = await AuthStateProvider.GetCurrentUser();
        // Read access is enough; the check covers only the burn-rate chart, while the links depend
        // on MenuItems alone.
        _canViewBurnRate = AuthHelper.HasPermission(user, PeerPerm.SpaceExchangeServerOrganizationAzureDashboard, WebPortal.Dto.Auth.RoleAccessTypeUi.Read);
    }

    /// <summary>
    /// This does not rely on firstRender. The chart usually appears only in the render that follows
    /// OnInitializedAsync, so the guard waits for a captured reference instead. For example, if
    /// render 1 has no chart and render 2 captures it, binding happens after render 2.
    /// </summary>
    protected override async System.Threading.Tasks.Task OnAfterRenderAsync(bool firstRender)
    {
        if (!_burnRateBound && OrgItemId.HasValue && _burnRateChart != null)
        {
            // The flag is set before awaiting so that a render completing while binding is still
            // pending cannot start a second bind. As a result, a failed bind is not retried.
            _burnRateBound = true;
            try
            {
                // The chart receives the current UTC time as the reference point for its data.
                await _burnRateChart.BindChartData(DateTime.UtcNow);
            }
            catch (Exception ex)
            {
                // The exception is shown to the user as a toast and swallowed, so the base
                // after-render logic below still runs.
                await ErrorHelper.ToastError(JS, ex, null, 5000);
            }
        }

        await base.OnAfterRenderAsync(firstRender);
    }
}
