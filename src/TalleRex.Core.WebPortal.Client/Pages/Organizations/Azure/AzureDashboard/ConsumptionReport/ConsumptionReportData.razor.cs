/*
 * Renders the organization's Azure consumption report for one billing month as a sortable,
 * searchable table, built by hand with a RenderTreeBuilder rather than markup. On initialization
 * the page reads the current user's role, builds the title from the organization and the requested
 * month, then loads the report rows into _reports. The loaded rows feed a resource-group selector
 * in the actions bar, the column set and the footer totals. The selected group is held in
 * _selectedResourceGroup and is applied the same way by the row filter and the totals.
 * Administrators see two extra cost and margin columns and totals.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.ConsumptionReport;

[Route("/reports/organization-azure-consumption-report")]
[Authorize]
[Layout(typeof(ReportsLayout))]
public class ConsumptionReportData : ComponentBase
{
    /// <summary>
    /// Captured from the rendered table by the reference capture in BuildRenderTree, so it stays
    /// null until the first render; OnChanged relies on it being set.
    /// </summary>
    private ISimpleTable _table;
    private bool _isAdmin;
    private string _title;
    /// <summary>
    /// Filled by GetAzureConsumedReports and read by the selector items and GetTotal; while it is
    /// null, both produce null instead of a list or a figure.
    /// </summary>
    private ConsumedReportItemUi[] _reports;
    /// <summary>
    /// A null or empty value means no group is selected and every row passes.
    /// </summary>
    private string _selectedResourceGroup;

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "date")]
    public string Date { get; set; }

    [Inject]
    private AuthStateProvider Auth { get; set; }

    [Inject]
    private IStringLocalizer<ConsumptionReportData> Loc { get; set; }

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; }
    
    [Inject]
    private IAzureDashboardController AzureDashboardController { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<ConsumedReportItemUi>>(0);
        builder.AddComponentParameter(1, "Title", _title);
        // The table gets the fetch method itself as its data source, so whenever the table invokes
        // it, _reports is reloaded as well.
        builder.AddComponentParameter(2, "Data", new Func<Task<ConsumedReportItemUi[]>>(GetAzureConsumedReports));
        builder.AddComponentParameter(3, "DefaultOrderByAsc", (Expression<Func<ConsumedReportItemUi, object>>)(x => x.StartDateTime));
        builder.AddComponentParameter(4, "ShowColumnVisibility", false);
        builder.AddComponentParameter(5, "ShowPager", false);
        builder.AddComponentParameter(6, "ShowPageSize", false);
        builder.AddComponentParameter(7, "DataFilter", new Func<ConsumedReportItemUi, bool>(DataFilter));
        builder.AddAttribute(8, "ActionsBar", (RenderFragment)BuildActionsBar);
        builder.AddAttribute(9, "Columns", (RenderFragment)BuildColumns);
        builder.AddAttribute(10, "Footer", (RenderFragment)BuildFooter);
        // Keeps a reference to the table so that OnChanged can reset it after the selection
        // changes.
        builder.AddComponentReferenceCapture(11, value => _table = (SimpleTable<ConsumedReportItemUi>)value);
        builder.CloseComponent();
    }

    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Select2<Select2Item, string>>(0);
        builder.AddComponentParameter(1, "PlaceHolder", (string)Loc["ResourceGroupPlaceHolder"]);
        builder.AddComponentParameter(2, "Class", "w-auto");
        // Offers each distinct resource group once, using the group name as both value and label.
        builder.AddComponentParameter(3, "Items", _reports?.Select(report => report.ResourceGroup).Distinct().Select(i => new Select2Item(i, i)).ToArray());
        builder.AddComponentParameter(4, "OnChanged", EventCallback.Factory.Create<string[]>(this, OnChanged));
        builder.CloseComponent();
    }

    private void BuildColumns(RenderTreeBuilder builder)
    {
        // Start and end times are converted to local time both for the field used in sorting and
        // searching and for the text shown.
        AddColumn(builder, 0, x => x.StartDateTime.ToLocalTime(), width: 230,
            template: context => b =>
            {
                b.OpenElement(0, "small");
                b.AddContent(1, context?.StartDateTime.ToLocalTime());
                b.CloseElement();
            });

        AddColumn(builder, 1, x => x.EndDateTime.ToLocalTime(), width: 230,
            template: context => b =>
            {
                b.OpenElement(0, "small");
                b.AddContent(1, context?.EndDateTime.ToLocalTime());
                b.CloseElement();
            });

        // The cell shows the category, the localized "Slash" text, a line break and then the
        // subcategory, while sorting and searching use the combined property.
        AddColumn(builder, 2, x => x.ResourceCategorySubcategory,
            template: context => b =>
            {
                b.OpenElement(0, "small");
                b.AddContent(1, context?.ResourceCategory);
                b.AddContent(2, (string)Loc["Slash"]);
                b.CloseElement();
                b.AddMarkupContent(3, "<br>");
                b.OpenElement(4, "small");
                b.AddContent(5, context?.ResourceSubcategory);
                b.CloseElement();
            });

        AddColumn(builder, 3, x => x.ResourceName);

        AddColumn(builder, 4, x => x.ResourceGroup);

        AddColumn(builder, 5, x => x.Resource);

        // Numeric precision differs per column and follows the current culture: six decimals for
        // consumed quantity, four for billable and price, two for money amounts.
        AddColumn(builder, 6, x => x.Consumed, cssClass: "text-right",
            template: context => b => b.AddContent(0, context?.Consumed.ToString("0.000000", CultureInfo.CurrentCulture)));

        AddColumn(builder, 7, x => x.IncludedQuantity, cssClass: "text-right");

        AddColumn(builder, 8, x => x.Unit,
            template: context => b => b.AddContent(0, context?.Unit));

        AddColumn(builder, 9, x => x.Billable, cssClass: "text-right",
            template: context => b => b.AddContent(0, context?.Billable.ToString("0.0000", CultureInfo.CurrentCulture)));

        AddColumn(builder, 10, x => x.Price, cssClass: "text-right",
            template: context => b => b.AddContent(0, context.BillableItem?.PriceWithMargin.ToString("0.0000", CultureInfo.CurrentCulture)));

        AddColumn(builder, 11, x => x.Currency,
            template: context => b => b.AddContent(0, context?.Currency));

        // Cost and margin columns exist only for administrators, which matches the role flag sent
        // when the rows are fetched.
        if (_isAdmin)
        {
            AddColumn(builder, 12, x => x.ExternalCost, cssClass: "text-right",
                template: context => b => b.AddContent(0, context?.ExternalCost.ToString("0.00", CultureInfo.CurrentCulture)));

            AddColumn(builder, 13, x => x.Margin, cssClass: "text-right",
                template: context => b => b.AddContent(0, context?.Margin.ToString("0.00", CultureInfo.CurrentCulture)));
        }

        // The same field is titled "ExtPrice" for administrators and "Cost" for everyone else.
        AddColumn(builder, 14, x => x.ExternalPrice, cssClass: "text-right",
            title: _isAdmin ? Loc["ExtPrice"] : Loc["Cost"],
            template: context => b => b.AddContent(0, context?.ExternalPrice.ToString("0.00", CultureInfo.CurrentCulture)));
    }

    /// <summary>
    /// Opens a region at the given sequence, so the inner sequence numbers 0 to 7 can repeat for
    /// every column without clashing. Width, class, title and template are passed only when
    /// supplied, leaving the column's own defaults in place otherwise. Every column is made
    /// sortable and searchable.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<ConsumedReportItemUi, object>> field,
        int? width = null, string cssClass = null, string title = null, RenderFragment<ConsumedReportItemUi> template = null)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleColumn<ConsumedReportItemUi>>(0);
        if (width.HasValue)
        {
            builder.AddComponentParameter(1, "Width", width);
        }
        builder.AddComponentParameter(2, "Field", field);
        if (cssClass != null)
        {
            builder.AddComponentParameter(3, "Class", cssClass);
        }
        if (title != null)
        {
            builder.AddComponentParameter(4, "Title", title);
        }
        builder.AddComponentParameter(5, "Sortable", true);
        builder.AddComponentParameter(6, "Searchable", true);
        if (template != null)
        {
            builder.AddComponentParameter(7, "ChildContent", template);
        }
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The label cell spans 12 columns, which is the number of columns every user sees before
    /// ExternalPrice. For a non-administrator that leaves one total under ExternalPrice. For an
    /// administrator, cost, margin and price totals follow under columns 13 to 15.
    /// </summary>
    private void BuildFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "colspan", "12");
        builder.AddAttribute(2, "class", "text-right");
        builder.OpenElement(3, "strong");
        builder.AddContent(4, (string)Loc["Total"]);
        builder.CloseElement();
        builder.CloseElement();
        if (_isAdmin)
        {
            AddTotalCell(builder, 5, GetTotal(x => x.ExternalCost));
            AddTotalCell(builder, 6, GetTotal(x => x.Margin));
        }
        AddTotalCell(builder, 7, GetTotal(x => x.ExternalPrice));
    }

    private static void AddTotalCell(RenderTreeBuilder builder, int sequence, string total)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "class", "text-right");
        builder.OpenElement(2, "strong");
        builder.AddContent(3, total);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Uses the same rule as DataFilter: with no group selected, every row compares equal to its
    /// own group and is summed. Otherwise only rows of the selected group count. If nothing
    /// matches, the sum is 0 and renders as zero with two decimals.
    /// </summary>
    private string GetTotal(Func<ConsumedReportItemUi, double> selector)
    {
        return _reports?
            .Where(x => x.ResourceGroup == (string.IsNullOrEmpty(_selectedResourceGroup) ? x.ResourceGroup : _selectedResourceGroup))
            .Sum(selector)
            .ToString("0.00", CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// GetPermission must finish before the fetch, because _isAdmin is passed to the controller and
    /// decides which data is requested.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await GetPermission();
        await GetTitle();
        await GetAzureConsumedReports();
        await base.OnInitializedAsync();
    }

    private async Task GetPermission()
    {
        var user = await Auth.GetCurrentUser();
        _isAdmin = user.Role == UserRoleUi.Administrator;
    }

    private async Task GetTitle()
    {
        var org = await OrganizationSharedController.GetOrgByItemId(OrgItemId);
        // Defaults to the first day of the current month when no Date query value is given.
        var date = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
        if (!string.IsNullOrEmpty(Date))
        {
            // Takes the text before the first hyphen as the year and the text after it as the
            // month. The day is always set to 1, since only year and month appear in the title.
            date = new DateTime(int.Parse(Date.Split('-')[0]), int.Parse(Date.Split('-')[1]), 1);
        }
        _title = $"{Loc["Title"]}: {org.OrganizationId}; Billing period: {date:yyyy-MMM}";
    }

    private async Task<ConsumedReportItemUi[]> GetAzureConsumedReports()
    {
        // When Date is null, the current year and month are sent as "year-month" with no zero
        // padding on the month.
        _reports = await AzureDashboardController.GetAzureConsumedReports(OrgItemId, Date ?? $"{DateTime.Today.Year}-{DateTime.Today.Month}", _isAdmin);
        return _reports;
    }

    private bool DataFilter(ConsumedReportItemUi item)
    {
        return item.ResourceGroup == _selectedResourceGroup || string.IsNullOrEmpty(_selectedResourceGroup);
    }

    private async Task OnChanged(string[] items)
    {
        // Only the first selected item counts, and clearing the selection restores the full list.
        // The table is then reset so the new filter and the footer totals take effect.
        _selectedResourceGroup = items.Length == 0 ? string.Empty : items[0];
        await _table.Reset();
    }
}
