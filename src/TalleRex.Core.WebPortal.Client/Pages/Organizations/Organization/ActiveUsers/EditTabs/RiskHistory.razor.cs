/*
 * Renders the risk-history tab for an organization user as a table of risk detections.
 * OnInitializedAsync fetches the detections for OrgItemId and AccountId from the risky-users
 * controller into _detections, and every render branches on that field. Null means the call has
 * not finished and spinners show; an empty array shows a localized notice; otherwise one row is
 * written per detection. Column headers and the notice text come from the injected localizer, and
 * missing detection fields are shown as a dash.
 */
using System.Globalization;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

[Authorize]
[Route("/organizations/organization/active-users/edit-tabs/risk-history")]
[Layout(typeof(MainLayout))]
public class RiskHistory : ComponentBase
{
    /// <summary>
    /// Placeholder written into any cell whose string field is null, so every row shows all seven
    /// cells with visible content.
    /// </summary>
    private const string EmptyValue = "—";

    /// <summary>
    /// Null until GetUserRiskHistory returns. The difference between null and an empty array
    /// decides whether the spinner or the no-detections notice is shown.
    /// </summary>
    private RiskDetectionUi[] _detections;

    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { set; get; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { set; get; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { set; get; }

    protected override async Task OnInitializedAsync()
    {
        // Query parameters are already bound when this runs, so both ids are available. The lookup
        // runs once per component instance, during initialization.
        _detections = await RiskyUsersController.GetUserRiskHistory(OrgItemId, AccountId);
        await base.OnInitializedAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "table-view");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<PageContainerExt>(3);
            layout.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EditUser);
            // Shows the container spinner only while the fetch is pending; an empty result turns
            // it off just like a full one.
            layout.AddComponentParameter(5, "ShowSpinner", _detections == null);
            layout.AddComponentParameter(6, "ContainerClass", "");
            layout.AddAttribute(7, "ChildContent", (RenderFragment)RenderContent);
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder content)
    {
        content.OpenComponent<UserTabs>(8);
        content.AddComponentParameter(9, "AccountId", AccountId);
        content.AddComponentParameter(10, "PackageId", PackageId);
        content.AddComponentParameter(11, "OrgItemId", OrgItemId);
        content.AddComponentParameter(12, "SelectedTabType", UserTabType.RiskHistory);
        content.CloseComponent();

        // The tabs render even while loading. After them, the inner Spinner takes the table's
        // place and the early return skips everything below.
        if (_detections == null)
        {
            content.OpenComponent<Spinner>(13);
            content.AddComponentParameter(14, "DisplayLabel", true);
            content.CloseComponent();
            return;
        }

        // An empty array means the lookup finished with no rows. It is shown as an info alert from
        // the No_Detections resource instead of an empty table.
        if (_detections.Length == 0)
        {
            content.OpenElement(15, "div");
            content.AddAttribute(16, "class", "alert alert-info mt-3");
            content.AddContent(17, L["No_Detections"].Value);
            content.CloseElement();
            return;
        }

        // Header and body cells follow the same seven-column order, so adding a column means
        // adding a th here and a matching td in the row loop.
        content.OpenElement(18, "table");
        content.AddAttribute(19, "class", "table table-sm mt-3");

        content.OpenElement(20, "thead");
        content.OpenElement(21, "tr");
        content.OpenElement(22, "th");
        content.AddContent(23, L["Column_DetectedDateTime"].Value);
        content.CloseElement();
        content.OpenElement(25, "th");
        content.AddContent(26, L["Column_RiskEventType"].Value);
        content.CloseElement();
        content.OpenElement(28, "th");
        content.AddContent(29, L["Column_RiskLevel"].Value);
        content.CloseElement();
        content.OpenElement(31, "th");
        content.AddContent(32, L["Column_RiskState"].Value);
        content.CloseElement();
        content.OpenElement(34, "th");
        content.AddContent(35, L["Column_Activity"].Value);
        content.CloseElement();
        content.OpenElement(37, "th");
        content.AddContent(38, L["Column_IpAddress"].Value);
        content.CloseElement();
        content.OpenElement(40, "th");
        content.AddContent(41, L["Column_Location"].Value);
        content.CloseElement();
        content.CloseElement();
        content.CloseElement();

        content.OpenElement(43, "tbody");
        // Each iteration reuses the same sequence numbers 44 to 64, which Blazor allows because
        // the numbers mark code positions rather than unique rows. The rows carry no key, so
        // Blazor matches them by position when the list changes.
        foreach (var detection in _detections)
        {
            content.OpenElement(44, "tr");
            content.OpenElement(45, "td");
            // The timestamp is converted to the local time zone and formatted with the current
            // culture's general pattern, which is a short date followed by a long time.
            content.AddContent(46, detection.DetectedDateTime.ToLocalTime().ToString("G", CultureInfo.CurrentCulture));
            content.CloseElement();
            content.OpenElement(48, "td");
            // Each string field falls back to EmptyValue on null. For example, a detection with no
            // IpAddress shows — in that column.
            content.AddContent(49, detection.RiskEventType ?? EmptyValue);
            content.CloseElement();
            content.OpenElement(51, "td");
            content.AddContent(52, detection.RiskLevel ?? EmptyValue);
            content.CloseElement();
            content.OpenElement(54, "td");
            content.AddContent(55, detection.RiskState ?? EmptyValue);
            content.CloseElement();
            content.OpenElement(57, "td");
            content.AddContent(58, detection.Activity ?? EmptyValue);
            content.CloseElement();
            content.OpenElement(60, "td");
            content.AddContent(61, detection.IpAddress ?? EmptyValue);
            content.CloseElement();
            content.OpenElement(63, "td");
            content.AddContent(64, detection.Location ?? EmptyValue);
            content.CloseElement();
            content.CloseElement();
        }
        content.CloseElement();

        content.CloseElement();
    }

    [Inject]
    private IRiskyUsersController RiskyUsersController { set; get; }

    [Inject]
    private IStringLocalizer<RiskHistory> L { get; set; }
}
