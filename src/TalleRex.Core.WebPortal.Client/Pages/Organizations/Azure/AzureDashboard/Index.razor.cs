/*
 * Runs an authorized Azure cost dashboard page for the organization item named by the orgItemId
 * query value. On initialization it loads the organization, builds a thirteen-month picker set to
 * the current month, and fills the resource group and subscription lists from cost data for the
 * chosen date. After the first render, and again when the month changes or SetResourceGroups runs,
 * InitChartsBind sends that date to whichever of the four charts exist. The selected month key is
 * the shared state: GetDropdownDateOptions sets it, DateChanged replaces it and GetWorkDate turns
 * it into the date every load uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard;

[Authorize]
[Route("/organizations/azure/azure-dashboard/index")]
[Layout(typeof(MainLayout))]
public partial class Index : ComponentBase
{

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [CascadingParameter]
    private ViewMode ViewMode { get; set; }

    /// <summary>
    /// Chart references start null; InitChartsBind polls until at least one is set and binds only
    /// those that are.
    /// </summary>
    private AzureCostByResourcesChart _costByResourcesChart;

    private Charts.AzureCostByResources _costByResourcesVwChart;

    private AzureBurnRateChart _burnRateChart;

    private PerDaysChart _perDaysPerResourcesCategoryChart;

    private OrgUi _organization;

    private List<KeyValuePair<string, string>> _dropdownDateOptions;

    /// <summary>
    /// Key in year-month form without zero padding, such as a year followed by -3 for March;
    /// GetWorkDate splits it on the hyphen, so the form must stay.
    /// </summary>
    private string _selectedDateOption;

    private string[] _selectedResourceGroups = Array.Empty<string>();
    private string[] _selectedSubscriptions = Array.Empty<string>();

    private List<string> _resourceGroups;

    private List<Select2Item> _subscriptions;

    [Inject] private IJSRuntime JS { get; set; }

    [Inject] private IStringLocalizer<Index> Loc { get; set; }

    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; }

    [Inject] private IAzureDashboardController AzureDashboardController { get; set; }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // Order matters: GetDropdownDateOptions sets the selected key that GetWorkDate reads
            // inside GetSelect2Items. GetOrganization and GetSelect2Items toast their own errors,
            // so this catch mostly sees failures from building the options.
            await GetOrganization();
            GetDropdownDateOptions();
            await GetSelect2Items();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        { 
            try
            {
                // Charts are bound only after the first render because their references are set
                // during rendering.
                await InitChartsBind();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task GetOrganization()
    {
        try
        {
            _organization = await OrganizationSharedController.GetOrgByItemId(OrgItemId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task GetSelect2Items()
    {
        try 
        {
            var workDate = GetWorkDate();
            // The cost data is fetched here only for its resource group and subscription lists,
            // with empty filters and an empty array. If Items or Subscriptions is null, the
            // matching list becomes null rather than empty.
            var data = await AzureDashboardController.GetAzureCostByResourcesData(OrgItemId, workDate.Year, workDate.Month, workDate.Day, string.Empty, string.Empty, true, Array.Empty<string>(), string.Empty);
            // Blank names are dropped, and names that differ only in case collapse to the first
            // spelling seen.
            _resourceGroups = data.Items?
                .Select(i => i.ResourceGroup)
                .Where(x => !string.IsNullOrEmpty(x))
                .Distinct(StringComparer.OrdinalIgnoreCase)
                .ToList();

            // An entry needs both an id and a friendly name to become a selectable item.
            _subscriptions = data.Subscriptions?
                .Where(i => !string.IsNullOrEmpty(i.Id) && !string.IsNullOrEmpty(i.FriendlyName))
                .Select(i => new Select2Item{Id = i.Id, Text = i.FriendlyName })
                .ToList();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task InitChartsBind()
    {
        try
        {
            // Keeps looping until any one chart reference is set, checking every 100 ms; it does
            // not wait for all four.
            while (_costByResourcesChart is null && _costByResourcesVwChart is null && _burnRateChart is null && _perDaysPerResourcesCategoryChart is null)
            {
                // wait for complete components render
                await Task.Delay(100);
            }

            // Bind charts data
            var workDate = GetWorkDate();
            // Bindings run at the same time, and awaiting WhenAll rethrows the first failure,
            // which the catch below toasts.
            var tasks = new List<Task>();

            if (_costByResourcesChart is not null)
            {
                tasks.Add(_costByResourcesChart.BindChartData(workDate, 0, "", ""));
            }

            if (_costByResourcesVwChart is not null)
            {
                tasks.Add(_costByResourcesVwChart.BindChartData(workDate));
            }

            if (_burnRateChart is not null)
            {
                tasks.Add(_burnRateChart.BindChartData(workDate));
            }

            if (_perDaysPerResourcesCategoryChart is not null)
            {
                tasks.Add(_perDaysPerResourcesCategoryChart.BindChartData(workDate));
            }

            if (tasks.Count > 0)
            { 
                await Task.WhenAll(tasks);
            }
        }
        catch (ObjectDisposedException)
        {
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task DateChanged(DropdownItem<string> item)
    {
        // The key is stored first so that GetWorkDate sees the new month in both calls; the lists
        // are refreshed before the charts are rebound.
        _selectedDateOption = item.Key;
        await GetSelect2Items();
        await InitChartsBind();
    }   
    
    private async Task SetResourceGroups()
    {
        await InitChartsBind();
    }

    private DateTime GetWorkDate()
    {
        if (!string.IsNullOrEmpty(_selectedDateOption))
        {
            var currentYear = int.Parse(_selectedDateOption.Split('-')[0]);
            var currentMonth = int.Parse(_selectedDateOption.Split('-')[1]);

            var currentDate = DateTime.Now;
            // For a month other than the current one, the last day is used. For a past April, the
            // first of April plus one month is the first of May, and one day less gives 30. For
            // the current month, today's day is kept.
            var currentDay = (currentDate.Year != currentYear || currentDate.Month != currentMonth) 
                // selected day is the last day of selected year/month
                ? new DateTime(currentYear, currentMonth, 1).AddMonths(1).AddDays(-1).Day 
                // selected day is today
                : currentDate.Day;

            return new DateTime(currentYear, currentMonth, currentDay);
        }

        // With no selection, the current local time is returned with its time of day, unlike the
        // midnight dates built above.
        return DateTime.Now;
    }
    
    private void GetDropdownDateOptions()
    {
        _dropdownDateOptions = new List<KeyValuePair<string, string>>();

        var currentDate = DateTime.Now;
        // Thirteen entries run from the current month back twelve months, and AddMonths handles
        // the change of year.
        for (var i = 0; i < 13; i++)
        {
            var itemDate = currentDate.AddMonths(-i);
            var monthNumber = itemDate.Month;
            // The month name comes from the current culture.
            var monthLabel = itemDate.ToString("MMMM");
            var year = itemDate.Year;
            // A comma follows the year when no ViewMode cascades or when IsVw is set.
            var label = ViewMode is null or {IsVw: true} 
                ? $"{year}, {monthLabel}" 
                : $"{year} {monthLabel}";
            _dropdownDateOptions.Add(new KeyValuePair<string, string>($"{year}-{monthNumber}", label));
        }

        // The list always holds thirteen entries, so this selects the current month.
        _selectedDateOption = _dropdownDateOptions.FirstOrDefault().Key;
    }
}
