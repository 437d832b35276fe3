/*
 * Blazor page for an Azure cost dashboard. The user picks a month and a hosted organization, can
 * narrow the view by resource groups and subscriptions, and sees cost, burn-rate and per-day
 * charts for that choice. Startup loads the package id, builds the month list, loads the
 * organizations and then binds the charts, and each dropdown change updates the selection fields
 * and rebinds. The cascaded ViewMode chooses between two layouts, and both pass the same selection
 * fields to the child charts as parameters. The page reaches the charts through component
 * references captured during rendering, so chart binding has to wait until a render has happened.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Charts;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.ConsumptionReport;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSubscriptions;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureDashboard;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/dashboards/azure-dashboard/index")]
public class Index : ComponentBase
{
	/// <summary>
	/// Builds the UI by hand with RenderTreeBuilder. The sequence numbers are literals and unique
	/// across both layouts, 0–109 for the dashboard layout and 110–203 for the classic one, which
	/// lets Blazor's diff tell the branches apart. When editing, keep every number a constant and
	/// never reuse one within this method.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// Until the cascading ViewMode arrives, only a spinner is emitted, so no chart component
		// exists yet and no reference has been captured.
		if (ViewMode == null)
		{
			builder.OpenComponent<Spinner>(0);
			builder.CloseComponent();
			return;
		}

		// Dashboard layout: filters go through ResourceFilterComponent and costs use
		// AzureCostByResources, so _costByResourcesChart is never captured in this branch. The
		// classic layout below uses AzureCostByResourcesChart and never captures _costByResources.
		if (ViewMode?.IsVw == true)
		{
			builder.OpenElement(1, "div");
			builder.AddAttribute(2, "class", "dashboard");

			builder.OpenComponent<PageContainerExt>(4);
			builder.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Read);
			builder.AddComponentParameter(6, "Control", Control.AzureReport_Index);
			builder.AddComponentParameter(7, "AccessControl", Control.AzureReport_Index);
			builder.AddComponentParameter(8, "ShowSpinner", false);
			builder.AddComponentParameter(9, "CustomIconClass", "brilalin-dashboard");
			builder.AddAttribute(10, "ChildContent", (RenderFragment)(content =>
			{
				// The report shows only while a specific organization is chosen, because
				// OrganizationChanged sets this flag true only for keys above 0.
				if (_displayConsumptionReport)
				{
					content.OpenElement(11, "div");
					content.AddAttribute(12, "class", "section-container flex-end");
					content.OpenComponent<ConsumptionReport>(14);
					content.AddComponentParameter(15, "PackageId", _packageId);
					content.AddComponentParameter(16, "OrgItemId", _selectedOrganizationId);
					content.AddComponentParameter(17, "Date", _selectedDateOption);
					content.AddComponentParameter(18, "ReserveEmptySpace", false);
					// GetWorkDate runs on every render, so the report's work date always follows
					// the current _selectedDateOption.
					content.AddComponentParameter(19, "WorkDate", GetWorkDate());
					content.CloseComponent();
					content.CloseElement();
				}

				content.OpenElement(20, "div");
				content.AddAttribute(21, "class", "section-container flex-start");
				content.OpenComponent<ResourceFilterComponent>(23);
				content.AddComponentParameter(24, "ShowResourceGroupsSelector", _displayResourceGroupsSelector);
				content.AddComponentParameter(25, "ShowOrganizationsDropdown", true);
				content.AddComponentParameter(26, "Organizations", _dropdownOrganizations);
				content.AddComponentParameter(27, "SelectedOrganizationId", _selectedOrganizationId);
				content.AddComponentParameter(28, "OrganizationChanged", EventCallback.Factory.Create<DropdownItem<int>>(this, OrganizationChanged));
				content.AddComponentParameter(29, "DateOptions", _dropdownDateOptions);
				content.AddComponentParameter(30, "SelectedDateOption", _selectedDateOption);
				content.AddComponentParameter(31, "DateChanged", EventCallback.Factory.Create<DropdownItem<string>>(this, DateChanged));
				content.AddComponentParameter(32, "ResourceGroups", _select2Items);
				content.AddComponentParameter(33, "Subscriptions", _subscriptions);
				// Picking groups or subscriptions only stores them through the two callbacks
				// below. The charts are rebound only when this SetResourceGroups callback fires.
				content.AddComponentParameter(34, "SetResourceGroups", EventCallback.Factory.Create(this, SetResourceGroups));
				content.AddComponentParameter(35, "SelectedResourceGroups", _selectedResourceGroups);
				content.AddComponentParameter(36, "SelectedResourceGroupsChanged", EventCallback.Factory.Create<string[]>(this, value => _selectedResourceGroups = value));
				content.AddComponentParameter(37, "SelectedSubscriptions", _selectedSubscriptions);
				content.AddComponentParameter(38, "SelectedSubscriptionsChanged", EventCallback.Factory.Create<string[]>(this, value => _selectedSubscriptions = value));
				content.CloseComponent();
				content.CloseElement();
			}));
			builder.CloseComponent();

			builder.OpenElement(40, "div");
			builder.AddAttribute(41, "class", "dashboard-section-block");

			builder.OpenElement(43, "div");
			builder.AddAttribute(44, "class", "dashboard-section-container");
			builder.OpenElement(46, "div");
			builder.AddAttribute(47, "class", "dashboard-section");
			builder.OpenElement(49, "div");
			builder.AddAttribute(50, "class", "dashboard-section__header");
			builder.OpenElement(52, "div");
			builder.AddAttribute(53, "class", "dashboard-section__title");
			builder.AddContent(55, (string)Loc["CostsByCustomer"]);
			builder.CloseElement();
			builder.CloseElement();
			builder.OpenComponent<AzureCostByResources>(57);
			builder.AddComponentParameter(58, "OrgItemId", _selectedOrganizationId);
			builder.AddComponentParameter(59, "SelectedResourceGroups", _selectedResourceGroups);
			builder.AddComponentParameter(60, "SelectedSubscriptions", _selectedSubscriptions);
			builder.AddComponentParameter(61, "IsSystemLevelMode", true);
			builder.AddComponentParameter(62, "TopItemsCount", 5);
			// The capture runs after the component renders, and InitChartsBind calls BindChartData
			// through this field.
			builder.AddComponentReferenceCapture(63, value => _costByResources = (AzureCostByResources)value);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(65, "div");
			builder.AddAttribute(66, "class", "dashboard-section-container");

			builder.OpenElement(68, "div");
			builder.AddAttribute(69, "class", "dashboard-section");
			builder.OpenElement(71, "div");
			builder.AddAttribute(72, "class", "dashboard-section__header");
			builder.OpenElement(74, "div");
			builder.AddAttribute(75, "class", "dashboard-section__title");
			builder.AddContent(77, (string)Loc["BurnRate"]);
			builder.CloseElement();
			builder.CloseElement();
			builder.OpenElement(79, "div");
			builder.AddAttribute(80, "class", "dashboard-section__content");
			builder.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureDashboard.Charts.ExtendedAzureBurnRateChart>(82);
			builder.AddComponentParameter(83, "OrgItemId", _selectedOrganizationId);
			builder.AddComponentParameter(84, "SelectedSubscriptions", _selectedSubscriptions);
			builder.AddComponentParameter(85, "SelectedResourceGroups", _selectedResourceGroups);
			builder.AddComponentReferenceCapture(86, value => _burnRateChart = (TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureDashboard.Charts.ExtendedAzureBurnRateChart)value);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();

			builder.OpenElement(88, "div");
			builder.AddAttribute(89, "class", "dashboard-section");
			builder.OpenElement(91, "div");
			builder.AddAttribute(92, "class", "dashboard-section__header");
			builder.OpenElement(94, "div");
			builder.AddAttribute(95, "class", "dashboard-section__title");
			builder.AddContent(97, (string)Loc["PerDays"]);
			builder.CloseElement();
			builder.CloseElement();
			builder.OpenElement(99, "div");
			builder.AddAttribute(100, "class", "dashboard-section__content");
			builder.OpenComponent<PerDaysChart>(102);
			// Organization id 0 is the "all hosted organizations" entry, so the chart then groups
			// by organization; for a single organization it breaks costs down by resource
			// category. The classic layout repeats this rule, and both copies must stay in step.
			builder.AddComponentParameter(103, "ChartType", _selectedOrganizationId == 0 ? PerDaysChartType.PerOrganization : PerDaysChartType.PerResourcesCategory);
			builder.AddComponentParameter(104, "OrgItemId", _selectedOrganizationId);
			builder.AddComponentParameter(105, "SelectedSubscriptions", _selectedSubscriptions);
			builder.AddComponentParameter(106, "SelectedResourceGroups", _selectedResourceGroups);
			builder.AddComponentParameter(107, "IsAdminReport", true);
			builder.AddComponentParameter(108, "ShowTitle", false);
			builder.AddComponentReferenceCapture(109, value => _perDaysChart = (PerDaysChart)value);
			builder.CloseComponent();
			builder.CloseElement();
			builder.CloseElement();

			builder.CloseElement();
			builder.CloseElement();
			builder.CloseElement();
			return;
		}

		// Classic layout: the date and organization dropdowns always show. The resource-group and
		// subscription pickers, the set button and the consumption report appear only once a
		// specific organization is selected.
		builder.OpenComponent<PageContainerExt>(110);
		builder.AddComponentParameter(111, "Control", Control.AzureReport_Index);
		builder.AddAttribute(112, "ChildContent", (RenderFragment)(content =>
		{
			content.OpenElement(113, "div");
			content.AddAttribute(114, "class", "col-sm-12 row pr-0");

			content.OpenElement(116, "div");
			content.AddAttribute(117, "class", "col-sm-6 pl-0");
			content.OpenElement(119, "div");
			content.AddAttribute(120, "class", "d-flex flex-wrap");

			content.OpenElement(122, "div");
			content.AddAttribute(123, "class", "mr-1");
			content.OpenComponent<Dropdown<string>>(125);
			content.AddComponentParameter(126, "Items", _dropdownDateOptions.ToDropDownItems());
			content.AddComponentParameter(127, "Style", ButtonStyle.Light);
			content.AddComponentParameter(128, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<string>>(this, DateChanged));
			content.AddComponentParameter(129, "SelectedKey", _selectedDateOption);
			content.AddComponentParameter(130, "Class", "mb-1");
			content.CloseComponent();
			content.AddMarkupContent(131, "<br>");
			content.OpenComponent<Dropdown<int>>(132);
			content.AddComponentParameter(133, "Items", _dropdownOrganizations.ToDropDownItems());
			content.AddComponentParameter(134, "Style", ButtonStyle.Light);
			content.AddComponentParameter(135, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, OrganizationChanged));
			content.AddComponentParameter(136, "SelectedKey", _selectedOrganizationId);
			content.CloseComponent();
			content.CloseElement();

			if (_displayResourceGroupsSelector)
			{
				content.OpenElement(137, "div");
				content.AddAttribute(138, "class", "flex-grow-1 mr-1 w-50");
				content.OpenComponent<Select2<Select2Item, string>>(140);
				content.AddComponentParameter(141, "Multiple", true);
				content.AddComponentParameter(142, "Class", "mb-1");
				content.AddComponentParameter(143, "PlaceHolder", (string)Loc["ResourceGroupsPlaceHolder"]);
				// Each distinct resource group name serves as both the id and the display text of
				// its Select2 item.
				content.AddComponentParameter(144, "Items", _select2Items?.Select(i => new Select2Item(i, i)).ToArray());
				content.AddComponentParameter(145, "SelectedValues", _selectedResourceGroups);
				// Storing the selection does not refresh the charts; the button below does that
				// through SetResourceGroups.
				content.AddComponentParameter(146, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, value => _selectedResourceGroups = value));
				content.CloseComponent();
				content.OpenComponent<Select2<Select2Item, string>>(148);
				content.AddComponentParameter(149, "Multiple", true);
				content.AddComponentParameter(150, "PlaceHolder", (string)Loc["SubscriptionsPlaceHolder"]);
				content.AddComponentParameter(151, "Items", _subscriptions?.ToArray());
				content.AddComponentParameter(152, "SelectedValues", _selectedSubscriptions);
				content.AddComponentParameter(153, "SelectedValuesChanged", EventCallback.Factory.Create<string[]>(this, value => _selectedSubscriptions = value));
				content.CloseComponent();
				content.CloseElement();

				content.OpenElement(155, "div");
				content.OpenComponent<Button>(157);
				content.AddComponentParameter(158, "Style", ButtonStyle.Light);
				content.AddComponentParameter(159, "IconClass", "fas fa-plus");
				content.AddComponentParameter(160, "OnClick", EventCallback.Factory.Create(this, SetResourceGroups));
				content.AddAttribute(161, "ChildContent", (RenderFragment)(buttonContent =>
				{
					buttonContent.AddContent(162, (string)Loc["SetResourceGroups"]);
				}));
				content.CloseComponent();
				content.CloseElement();
			}

			content.CloseElement();
			content.CloseElement();

			if (_displayConsumptionReport)
			{
				content.OpenElement(163, "div");
				content.AddAttribute(164, "class", "col-sm-6 text-right pr-0");
				content.OpenComponent<ConsumptionReport>(166);
				content.AddComponentParameter(167, "PackageId", _packageId);
				content.AddComponentParameter(168, "OrgItemId", _selectedOrganizationId);
				content.AddComponentParameter(169, "Date", _selectedDateOption);
				content.AddComponentParameter(170, "WorkDate", GetWorkDate());
				content.CloseComponent();
				content.CloseElement();
			}

			content.CloseElement();

			content.OpenElement(172, "div");
			content.AddAttribute(173, "class", "col-12 row pr-0 mt-2");

			content.OpenElement(175, "div");
			content.AddAttribute(176, "class", "col-sm-12 col-lg-6 px-0");
			content.OpenComponent<AzureCostByResourcesChart>(178);
			content.AddComponentParameter(179, "OrgItemId", _selectedOrganizationId);
			content.AddComponentParameter(180, "SelectedResourceGroups", _selectedResourceGroups);
			content.AddComponentParameter(181, "SelectedSubscriptions", _selectedSubscriptions);
			content.AddComponentParameter(182, "IsSystemLevelMode", true);
			// Only this layout captures _costByResourcesChart, and InitChartsBind calls its
			// BindChartData with extra arguments.
			content.AddComponentReferenceCapture(183, value => _costByResourcesChart = (AzureCostByResourcesChart)value);
			content.CloseComponent();
			content.CloseElement();

			content.OpenElement(185, "div");
			content.AddAttribute(186, "class", "col-sm-12 col-lg-6 px-0");
			content.OpenComponent<TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureDashboard.Charts.ExtendedAzureBurnRateChart>(188);
			content.AddComponentParameter(189, "OrgItemId", _selectedOrganizationId);
			content.AddComponentParameter(190, "SelectedSubscriptions", _selectedSubscriptions);
			content.AddComponentParameter(191, "SelectedResourceGroups", _selectedResourceGroups);
			// Both layouts assign _burnRateChart and _perDaysChart, so InitChartsBind binds
			// whichever instance was rendered last.
			content.AddComponentReferenceCapture(192, value => _burnRateChart = (TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureDashboard.Charts.ExtendedAzureBurnRateChart)value);
			content.CloseComponent();
			content.CloseElement();

			content.OpenElement(194, "div");
			content.AddAttribute(195, "class", "col-sm-12 col-lg-6 px-0");
			content.OpenComponent<PerDaysChart>(197);
			content.AddComponentParameter(198, "ChartType", _selectedOrganizationId == 0 ? PerDaysChartType.PerOrganization : PerDaysChartType.PerResourcesCategory);
			content.AddComponentParameter(199, "OrgItemId", _selectedOrganizationId);
			content.AddComponentParameter(200, "SelectedResourceGroups", _selectedResourceGroups);
			content.AddComponentParameter(201, "SelectedSubscriptions", _selectedSubscriptions);
			content.AddComponentParameter(202, "IsAdminReport", true);
			content.AddComponentReferenceCapture(203, value => _perDaysChart = (PerDaysChart)value);
			content.CloseComponent();
			content.CloseElement();

			content.CloseElement();
		}));
		builder.CloseComponent();
	}

    /// <summary>
    /// Cascaded from an ancestor. While it is null, BuildRenderTree shows only a spinner, and IsVw
    /// chooses between the two layouts.
    /// </summary>
    [CascadingParameter] private ViewMode ViewMode { get; set; }
	/// <summary>
	/// Order matters: _packageId must be set before GetOrganizations sends it, and
	/// _selectedDateOption must be set before InitChartsBind calls GetWorkDate. A failure in
	/// GetPackageId or GetDropdownDateOptions shows a toast and skips the remaining steps.
	/// GetOrganizations and InitChartsBind catch their own errors, so a failure there does not stop
	/// the sequence.
	/// </summary>
	protected override async Task OnInitializedAsync()
	{
		try
		{
			await GetPackageId();
			GetDropdownDateOptions();
			await GetOrganizations();
			await InitChartsBind();
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
	}

	private async Task GetPackageId()
	{
		// A missing PackageId becomes 0, which is sent as is to GetAllHostedOrganizations.
		var defaults = await Menu.Defaults.Value;
		_packageId = defaults.PackageId ?? 0;
	}
	
	/// <summary>
	/// Binds data into every chart reference the current layout has captured, all in parallel and
	/// with the same work date.
	/// </summary>
	private async Task InitChartsBind()
	{
		try
		{
			// References are assigned only after a render, and OnInitializedAsync can reach this
			// point before one has happened. The loop polls every 100 ms and exits once at least
			// one of the four fields is non-null.
			while (_costByResources == null && _costByResourcesChart == null && _burnRateChart == null && _perDaysChart == null) 
			{
				await Task.Delay(100);
			}
			
			// The work date is computed once, so every chart binds to the same day: today for the
			// current month, otherwise the last day of the chosen month.
			var workDate = GetWorkDate();
			
			var tasks = new List<Task>();
			// Each layout captures only three of the four references, so each one is checked
			// before use.
			if (_costByResources != null)
			{
				tasks.Add(_costByResources.BindChartData(workDate));
			}
			if (_costByResourcesChart != null)
			{
				tasks.Add(_costByResourcesChart.BindChartData(workDate, 0, "", ""));
			}
			if (_burnRateChart != null)
			{
				tasks.Add(_burnRateChart.BindChartData(workDate));
			}
			if (_perDaysChart != null)
			{
				tasks.Add(_perDaysChart.BindChartData(workDate));
			}
			
			// Awaiting Task.WhenAll rethrows the first failure among the binds, and the catch
			// below shows it as a toast.
			if (tasks.Count > 0)
			{
				await Task.WhenAll(tasks);
			}
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
	}

	/// <summary>
	/// Builds thirteen month options, starting with the current UTC month and then each of the
	/// twelve before it, and selects the current month.
	/// </summary>
	private void GetDropdownDateOptions()
	{
		// Converting DateTime.Now to UTC gives the same instant as DateTime.UtcNow, so the list
		// follows UTC months, as GetWorkDate does.
		var now = DateTime.Now.ToUniversalTime();
		_dropdownDateOptions = new List<KeyValuePair<string, string>>();
		for (var i = 0; i < 13; i++)
		{
			// AddMonths clamps the day when the target month is shorter, but only the month and
			// year are used, so the clamp never changes a key.
			var date = now.AddMonths(-i);
			var month = date.Month;
			var monthName = date.ToString("MMMM");
			var year = date.Year;
			// Keys have the form "year-month" with the month not zero-padded, so month 3 gives
			// "…-3". GetWorkDate splits on this format, and the labels use the current culture's
			// full month name.
			_dropdownDateOptions.Add(new KeyValuePair<string, string>($"{year}-{month}", $"{year} {monthName}"));
		}
		// The loop always adds thirteen entries, so FirstOrDefault yields the current month's key.
		_selectedDateOption = _dropdownDateOptions.FirstOrDefault().Key;
	}
	
	private async Task GetOrganizations()
	{
		try
		{
			var response = await AzureDashboardController.GetAllHostedOrganizations(_packageId, false);
			// Entry 0 is the "all hosted organizations" choice. _selectedOrganizationId starts at
			// 0, so the dropdown first shows that entry, and the real organizations follow in
			// response order.
			_dropdownOrganizations = new()
			{
				new KeyValuePair<int, string>(0, LocalizationHelper.Localize<Index>(this, "AllHostedOrgs"))
			};
			foreach (var organization in response)
			{
				// The null-forgiving operator on Name only silences the compiler and does not
				// check the value.
				_dropdownOrganizations.Add(new KeyValuePair<int, string>(organization.OrgItemId, organization.Name!));
			}
		}
		catch (Exception e)
		{
			// If the call or the loop fails, the list may be unassigned or only partly filled, and
			// the error is only shown as a toast.
			await ErrorHelper.ToastError(Js, e);
		}
	}
	
	/// <summary>
	/// This loads the filter choices for the selected organization and work date. It also resets
	/// the chosen resource groups and subscriptions, so old selections never carry over to a
	/// different organization or month.
	/// </summary>
	private async Task GetSelect2Items()
	{
		try
		{
			var date = GetWorkDate();
			// The call receives the organization and the work date split into year, month and day,
			// plus empty string and array arguments, and only the Items and Subscriptions of the
			// response are used.
			var response = await AzureDashboardController.GetAzureCostByResourcesData(_selectedOrganizationId, date.Year, date.Month, date.Day, string.Empty, string.Empty, true, Array.Empty<string>(), string.Empty);
			// The selections are cleared only after the call succeeds. If it throws, the previous
			// selections and choice lists stay as they were.
			_selectedResourceGroups = Array.Empty<string>();
			_selectedSubscriptions = Array.Empty<string>();
			// Group names are deduplicated case-insensitively, keeping the first spelling seen. A
			// null Items or Subscriptions leaves the matching list null.
			_select2Items = response.Items?.Select(i => i.ResourceGroup).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
			_subscriptions =
				response.Subscriptions?.Select(i => new Select2Item
				{
					Id = i.Id,
					Text = i.FriendlyName
				}).ToList();
		}
		catch (Exception e)
		{
			await ErrorHelper.ToastError(Js, e);
		}
	}

	/// <summary>
	/// Returns the day the charts and the report use for the selected month: today's UTC day in the
	/// current month, otherwise that month's last day.
	/// </summary>
	private DateTime GetWorkDate()
	{
		if (!string.IsNullOrEmpty(_selectedDateOption))
		{
			// Relies on the key format from GetDropdownDateOptions; any other text makes int.Parse
			// or the index throw.
			int year = int.Parse(_selectedDateOption.Split('-')[0]), month = int.Parse(_selectedDateOption.Split('-')[1]);
			var nowUtc = DateTime.Now.ToUniversalTime();
			// The last day is the first of the month plus one month minus one day. For month 2 in
			// a non-leap year that is day 1 of month 3 minus one, giving 28.
			int day = nowUtc.Year == year && nowUtc.Month == month ? nowUtc.Day : new DateTime(year, month, 1).AddMonths(1).AddDays(-1).Day;
			// The result has no time part and an Unspecified kind.
			return new DateTime(year, month, day);
		}
		// With no month selected, it falls back to local now, including the time of day.
		return DateTime.Now;
	}

   /// <summary>
   /// The selectors show only for a specific organization, so filter choices are reloaded only
   /// then, while the charts are rebound in either case.
   /// </summary>
   private async Task DateChanged(DropdownItem<string> item)
	{
		_selectedDateOption = item.Key;
		if(_displayResourceGroupsSelector)
		{
			await GetSelect2Items();
		}
		await InitChartsBind();
	}
	
	private async Task OrganizationChanged(DropdownItem<int> item)
	{
		_selectedOrganizationId = item.Key;

		// The spinner is disposed when the method ends, so it stays up through both the loading
		// and the rebinding.
		await using var spinner = await JsHelper.ShowSpinner(Js, Loc["Loading"], false);

		// Only a real organization id loads filter choices. Choosing "all" hides the selectors and
		// the report, and clears the previous filter arrays.
		if (item.Key > 0)
		{
			await GetSelect2Items();
			// Both flags always change together, so the pickers and the consumption report show or
			// hide as a pair.
			_displayResourceGroupsSelector = _displayConsumptionReport = true;
		}
		else
		{
			_selectedResourceGroups = Array.Empty<string>();
			_selectedSubscriptions = Array.Empty<string>();
			_displayResourceGroupsSelector = _displayConsumptionReport = false;
		}

		await InitChartsBind();
	}
	
	/// <summary>
	/// Starts as an empty array, unlike _selectedResourceGroups, which stays null until
	/// GetSelect2Items or an "all" choice assigns it.
	/// </summary>
	private string[] _selectedSubscriptions = Array.Empty<string>();
	
	/// <summary>
	/// Applies the current group and subscription selection by rebinding the charts, since the
	/// pickers only store the choice.
	/// </summary>
	private async Task SetResourceGroups()
	{
		await InitChartsBind();
	}

	#region Screen elements and behaviour
	/// <summary>
	/// Menu supplies the defaults read by GetPackageId, and AzureDashboardController serves both
	/// the organization list and the filter choices.
	/// </summary>
	[Inject] private MenuSingleton Menu { get; set; }
	[Inject] private IJSRuntime Js { get; set; }
	[Inject] private IStringLocalizer<Index> Loc { get; set; }
	[Inject] private IAzureDashboardController AzureDashboardController { get; set; }

	private int _packageId;
	/// <summary>
	/// Chart references are filled by reference capture during render and are the only path
	/// InitChartsBind has to the charts.
	/// </summary>
	private AzureCostByResources _costByResources;
	private AzureCostByResourcesChart _costByResourcesChart;
	private TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureDashboard.Charts.ExtendedAzureBurnRateChart _burnRateChart;
	private PerDaysChart _perDaysChart;
	private List<KeyValuePair<string, string>> _dropdownDateOptions;
	private List<KeyValuePair<int, string>> _dropdownOrganizations;
	private List<string> _select2Items;
	/// <summary>
	/// Key of the chosen month option in "year-month" form, which GetWorkDate parses.
	/// </summary>
	private string _selectedDateOption;
	/// <summary>
	/// 0 means all hosted organizations, and a positive value is a single organization id.
	/// </summary>
	private int _selectedOrganizationId;
	private string[] _selectedResourceGroups;
	private List<Select2Item> _subscriptions;
	/// <summary>
	/// Set only by OrganizationChanged, always together with the flag below.
	/// </summary>
	private bool _displayResourceGroupsSelector;
	private bool _displayConsumptionReport;
	#endregion
}
