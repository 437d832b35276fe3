/*
 * Builds an administrator dashboard as a grid of widgets whose set depends on the user's menu,
 * permissions and enabled integrations. OnInitializedAsync fills _widgetList, builds full default
 * 12- and 24-column layouts from it, gives the user a default layout for any empty template and
 * saves it, then marks the page loaded. BuildRenderTree shows a spinner until then, and afterwards
 * renders optional widget controls, the GridStack grid (through BuildGridContent and
 * BuildWidgetItems) and, when needed, the SLA details modal. _widgetList is the shared state: both
 * rendering and layout generation read it, so it must be filled before either runs.
 */
#nullable enable

using System.Reflection;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Modals;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.GridStack;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Shared;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home;

public class HomeAdmin : IndexBase
{
	/// <summary>
	/// Ordered ids of the widgets this user may see; the order of adds is also the element order of
	/// the generated default layout JSON.
	/// </summary>
	private readonly IList<string> _widgetList = new List<string>();

	/// <summary>
	/// Compact JSON layouts holding every widget in _widgetList, built once at initialization and
	/// handed to GridStack as defaults.
	/// </summary>
	private string _defaultGridTemplate12 = string.Empty;
	private string _defaultGridTemplate24 = string.Empty;

	private MenuModel? _menu;
	private SlaDetailsModal? _slaDetails;
	/// <summary>
	/// Set by the Sla (false) and Employees (true) callbacks just before the modal opens, and
	/// passed to the modal as a parameter on the next render.
	/// </summary>
	private bool _showDateFilter;
	/// <summary>
	/// Stays null unless ConnectWise is enabled; for peers it also needs at least one ConnectWise
	/// widget permission.
	/// </summary>
	private ConnectWisePolicyUi? _connectWisePolicy;

	[Inject]
	private IDashboardWidgetPermissionsController DashboardWidgetPermissionsController { get; set; } = null!;

	[Inject]
	private ITelrivanSettingsController TelrivanSettingsController { get; set; } = null!;

	/// <summary>
	/// Chooses which user id the Accounts and HostingSpaces widgets receive: EffectiveUserId for
	/// administrators, UserId otherwise.
	/// </summary>
	private bool IsAdmin => SelectedUser?.Role == UserRoleUi.Administrator;

	protected override async Task OnInitializedAsync()
	{
		// Keeps the spinner branch of BuildRenderTree active while the awaits below run.
		IsLoaded = false;

		// Called first because the steps below read inherited members such as UserId, CurrentUser
		// and WidgetSettings.
		await base.OnInitializedAsync();

		await InitializeWidgetListAsync();

		// Generate default layouts once during initialization (performance optimization)
		_defaultGridTemplate12 = GenerateDefaultLayout(12, _widgetList, true);
		// useAllWidgets is true here, so these templates ignore display flags and hold every
		// permitted widget.
		_defaultGridTemplate24 = GenerateDefaultLayout(24, _widgetList, true);

		// Check if user widget settings need a layout update
		var hasChanges = false;

		if (WidgetSettings is not null)
		{
			// Check if user layout is empty - assign defaults and save to database
			if (string.IsNullOrEmpty(WidgetSettings.GridTemplate12))
			{
				// Unlike the defaults, a user layout filters through IsWidgetEnabled, so hidden
				// widgets get no slot.
				WidgetSettings.GridTemplate12 = GenerateDefaultLayout(12, _widgetList);
				hasChanges = true;
			}

			if (string.IsNullOrEmpty(WidgetSettings.GridTemplate24))
			{
				WidgetSettings.GridTemplate24 = GenerateDefaultLayout(24, _widgetList);
				hasChanges = true;
			}

			// If default templates were assigned, save them correctly in the database
			if (hasChanges)
			{
				// A failed save is only logged; the generated templates stay in WidgetSettings for
				// this session, and the template is generated again on the next load because the
				// stored one is still empty.
				try
				{
					await HomeController.SaveUserWidgetSettings(UserId, WidgetSettings);
				}
				catch (Exception ex)
				{
					// Log error but don't fail initialization
					Console.WriteLine($@"Error saving default widget layout: {ex.Message}");
				}
			}
		}

		// Set only after the widget list and templates exist, because GridStack receives them as
		// parameters on the first full render.
		IsLoaded = true;

		// Signal that widgets are now rendered and GridStack component can initialize
		StateHasChanged();
	}

	/// <summary>
	/// Render order is controls, then the grid wrapped in a cascading default-layout provider, then
	/// the modal. Sequence numbers are fixed literals so the diff stays stable between renders.
	/// </summary>
	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (!IsLoaded)
		{
			builder.OpenComponent<Spinner>(131);
			builder.CloseComponent();
			return;
		}

		// The controls need WidgetSettings because they edit it directly; without it only the grid
		// renders.
		if (IsControlsRender && WidgetSettings is not null)
		{
			builder.OpenComponent<Components.Widgets.WidgetControls>(0);
			builder.AddComponentParameter(1, "Data", _widgetList);
			builder.AddComponentParameter(2, "UserId", UserId);
			builder.AddComponentParameter(3, "Settings", WidgetSettings);
			// The personalized reset button shows only when the current user is not the owner of
			// the viewed settings.
			builder.AddComponentParameter(4, "ShowPersonalizedResetButton", !IsCurrentUserOwner);
			builder.AddComponentParameter(5, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChangedWithMessages));
			builder.AddComponentParameter(6, "OnPersonalizedReset", EventCallback.Factory.Create(this, ResetPersonalizedViewSettings));
			builder.CloseComponent();
		}

		// Descendants can ask for a widget's default size and position by id and column count
		// without a reference to this page.
		builder.OpenComponent<CascadingValue<Func<string, int, GridItemLayout>>>(7);
		builder.AddComponentParameter(8, "Value", (Func<string, int, GridItemLayout>)GetDefaultWidgetLayout);
		builder.AddComponentParameter(9, "ChildContent", (RenderFragment)BuildGridContent);
		builder.CloseComponent();

		// These are the only two widgets whose callbacks open the modal; they dereference
		// _slaDetails, so the modal must be rendered whenever either may appear.
		if (_widgetList.Contains("Sla") || _widgetList.Contains("Employees"))
		{
			builder.OpenComponent<SlaDetailsModal>(126);
			builder.AddComponentParameter(127, "UserId", UserId);
			builder.AddComponentParameter(128, "ShowDateFilter", _showDateFilter);
			builder.AddComponentParameter(129, "ConnectWisePolicy", _connectWisePolicy);
			// _slaDetails is assigned only after the modal renders, which happens before a user
			// can click a widget.
			builder.AddComponentReferenceCapture(130, value => _slaDetails = (SlaDetailsModal)value);
			builder.CloseComponent();
		}
	}

	/// <summary>
	/// GridStack gets both the stored user templates (null when WidgetSettings is null) and the
	/// full defaults.
	/// </summary>
	private void BuildGridContent(RenderTreeBuilder builder)
	{
		builder.OpenComponent<GridStack>(10);
		builder.AddComponentParameter(11, "GridTemplate12", WidgetSettings?.GridTemplate12);
		builder.AddComponentParameter(12, "GridTemplate24", WidgetSettings?.GridTemplate24);
		builder.AddComponentParameter(13, "DefaultGridTemplate12", _defaultGridTemplate12);
		builder.AddComponentParameter(14, "DefaultGridTemplate24", _defaultGridTemplate24);
		// GridStack reports the layout JSON together with its column count as a tuple, which is
		// passed to SaveGrid as two arguments.
		builder.AddComponentParameter(15, "OnSaveGrid", EventCallback.Factory.Create<(string, int)>(this, args => SaveGrid(args.Item1, args.Item2)));
		builder.AddAttribute(16, "ChildContent", (RenderFragment)BuildWidgetItems);
		builder.AddComponentReferenceCapture(125, value => GridStack = (GridStack)value);
		builder.CloseComponent();
	}

	/// <summary>
	/// Each widget block keeps three outer sequence numbers for AddWidgetItem (sequence, +1, +2)
	/// and uses its own range inside the content fragment, which writes to a separate builder.
	/// </summary>
	private void BuildWidgetItems(RenderTreeBuilder builder)
	{
		AddWidgetItem(builder, 17, "ServiceWatch", WidgetSettings?.DisplaySettings?.ServiceWatch, content =>
		{
			content.OpenComponent<Components.Widgets.ServiceWatch>(20);
			content.AddComponentParameter(21, "UserId", UserId);
			content.AddComponentParameter(22, "Settings", WidgetSettings);
			content.AddComponentParameter(23, "ConnectWisePolicy", _connectWisePolicy);
			content.AddComponentParameter(24, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 25, "AccountInformation", WidgetSettings?.DisplaySettings?.AccountInformation, content =>
		{
			content.OpenComponent<Components.Widgets.AccountInformation>(28);
			content.AddComponentParameter(29, "UserId", UserId);
			content.AddComponentParameter(30, "SelectedUser", SelectedUser);
			content.AddComponentParameter(31, "Settings", WidgetSettings);
			content.AddComponentParameter(32, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 33, "Accounts", WidgetSettings?.DisplaySettings?.Accounts, content =>
		{
			content.OpenComponent<Components.Widgets.Accounts>(36);
			content.AddComponentParameter(37, "UserId", IsAdmin ? EffectiveUserId : UserId);
			content.AddComponentParameter(38, "Settings", WidgetSettings);
			content.AddComponentParameter(39, "OptionTypes", typeof(AccountsSettingsUi));
			content.AddComponentParameter(40, "SettingsPropertyName", "AccountsSettings");
			content.AddComponentParameter(41, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChangedWithMessages));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 42, "Sla", WidgetSettings?.DisplaySettings?.Sla, content =>
		{
			content.OpenComponent<Components.Widgets.Sla>(45);
			content.AddComponentParameter(46, "UserId", UserId);
			content.AddComponentParameter(47, "SelectedUser", SelectedUser);
			content.AddComponentParameter(48, "Settings", WidgetSettings);
			content.AddComponentParameter(49, "ConnectWisePolicy", _connectWisePolicy);
			content.AddComponentParameter(50, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			// Clears the date filter before opening, so an SLA opened from this widget shows no
			// date filter even if an Employees widget opened it last.
			content.AddComponentParameter(51, "OnOpenSlaDetails", EventCallback.Factory.Create<OnOpenSlaDetails>(this, model =>
			{
				_showDateFilter = false;
				return _slaDetails!.OpenDialog(model);
			}));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 52, "Tickets", WidgetSettings?.DisplaySettings?.Tickets, content =>
		{
			content.OpenComponent<Components.Widgets.Tickets>(55);
			content.AddComponentParameter(56, "UserId", UserId);
			content.AddComponentParameter(57, "SelectedUser", SelectedUser);
			content.AddComponentParameter(58, "Settings", WidgetSettings);
			content.AddComponentParameter(59, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 60, "SentimentGrading", WidgetSettings?.DisplaySettings?.SentimentGrading, content =>
		{
			content.OpenComponent<Components.Widgets.SentimentGrading>(63);
			content.AddComponentParameter(64, "UserId", UserId);
			content.AddComponentParameter(65, "Settings", WidgetSettings);
			content.AddComponentParameter(66, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 67, "TopCustomersByTickets", WidgetSettings?.DisplaySettings?.TopCustomersByTickets, content =>
		{
			content.OpenComponent<Components.Widgets.TopCustomersByTickets>(70);
			content.AddComponentParameter(71, "UserId", UserId);
			content.AddComponentParameter(72, "Settings", WidgetSettings);
			content.AddComponentParameter(73, "ConnectWisePolicy", _connectWisePolicy);
			content.AddComponentParameter(74, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 75, "TopTicketsbyType", WidgetSettings?.DisplaySettings?.TopTicketsbyType, content =>
		{
			content.OpenComponent<Components.Widgets.TopTicketsbyType>(78);
			content.AddComponentParameter(79, "UserId", UserId);
			content.AddComponentParameter(80, "Settings", WidgetSettings);
			content.AddComponentParameter(81, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 82, "Employees", WidgetSettings?.DisplaySettings?.Employees, content =>
		{
			content.OpenComponent<Components.Widgets.Employees>(85);
			content.AddComponentParameter(86, "UserId", UserId);
			content.AddComponentParameter(87, "Settings", WidgetSettings);
			content.AddComponentParameter(88, "ConnectWisePolicy", _connectWisePolicy);
			content.AddComponentParameter(89, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			// Turns the date filter on for details opened from the Employees widget; compare the
			// Sla callback, which turns it off.
			content.AddComponentParameter(90, "OnOpenSlaDetails", EventCallback.Factory.Create<OnOpenSlaDetails>(this, model =>
			{
				_showDateFilter = true;
				return _slaDetails!.OpenDialog(model);
			}));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 91, "EmployeesTimecard", WidgetSettings?.DisplaySettings?.EmployeesTimecard, content =>
		{
			content.OpenComponent<Components.Widgets.EmployeesTimecard>(94);
			content.AddComponentParameter(95, "UserId", UserId);
			content.AddComponentParameter(96, "Settings", WidgetSettings);
			content.AddComponentParameter(97, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 98, "ScheduledTasks", WidgetSettings?.DisplaySettings?.ScheduledTasks, content =>
		{
			content.OpenComponent<Components.Widgets.ScheduledTasks>(101);
			content.AddComponentParameter(102, "UserId", UserId);
			content.AddComponentParameter(103, "PackageId", PackageId);
			content.AddComponentParameter(104, "Settings", WidgetSettings);
			content.AddComponentParameter(105, "OptionTypes", typeof(ScheduledTasksSettingsUi));
			content.AddComponentParameter(106, "SettingsPropertyName", "ScheduledTasksSettings");
			content.AddComponentParameter(107, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 108, "SmileBack", WidgetSettings?.DisplaySettings?.SmileBack, content =>
		{
			content.OpenComponent<Components.Widgets.SmileBack>(111);
			// This is the only widget given IsAdminLevel, and it is always true on this page.
			content.AddComponentParameter(112, "IsAdminLevel", true);
			content.AddComponentParameter(113, "UserId", UserId);
			content.AddComponentParameter(114, "Settings", WidgetSettings);
			content.AddComponentParameter(115, "OptionTypes", typeof(SmileBackSettingsUi));
			content.AddComponentParameter(116, "SettingsPropertyName", "SmileBackSettings");
			content.AddComponentParameter(117, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChangedWithMessages));
			content.CloseComponent();
		});

		AddWidgetItem(builder, 118, "HostingSpaces", WidgetSettings?.DisplaySettings?.HostingSpaces, content =>
		{
			content.OpenComponent<Components.Widgets.HostingSpaces>(121);
			content.AddComponentParameter(122, "UserId", IsAdmin ? EffectiveUserId : UserId);
			content.AddComponentParameter(123, "Settings", WidgetSettings);
			content.AddComponentParameter(124, "OnSettingsChanged", EventCallback.Factory.Create(this, HandleOnSettingsChanged));
			content.CloseComponent();
		});
	}

	/// <summary>
	/// A widget renders only when it is in _widgetList and its display flag is exactly true; a null
	/// flag or missing settings hides it. IsWidgetEnabled is more lenient and treats missing
	/// DisplaySettings as enabled.
	/// </summary>
	private void AddWidgetItem(RenderTreeBuilder builder, int sequence, string widgetId, bool? isDisplayed, RenderFragment content)
	{
		if (!_widgetList.Contains(widgetId) || isDisplayed != true)
		{
			return;
		}

		builder.OpenComponent<ConfigurableGridStackItem>(sequence);
		builder.AddComponentParameter(sequence + 1, "WidgetId", widgetId);
		builder.AddAttribute(sequence + 2, "ChildContent", content);
		builder.CloseComponent();
	}

	/// <summary>
	/// Returns the first top-level item whose title contains the text, using a case-sensitive
	/// ordinal match, so "Account" also matches longer titles that include it; returns null when
	/// the menu was not loaded.
	/// </summary>
	private MenuItem? GetMenuItem(string title) => _menu?.Items.FirstOrDefault(x => x.Title?.Contains(title) ?? false);

	/// <summary>
	/// Rebuilds the widget list from scratch, so calling it again does not duplicate ids.
	/// AccountInformation is always present. Account-menu widgets depend on menu entries plus
	/// permissions, and integration widgets depend on whether the user is a peer.
	/// </summary>
	private async Task InitializeWidgetListAsync()
	{
		_widgetList.Clear();

		_widgetList.Add("AccountInformation");

		try
		{
			_menu = await MenuController.GetMenu(UserId, PackageId, OrgItemId);
		}
		catch (Exception ex)
		{
			// After a failed menu load, _menu keeps its earlier value (null on first load), so
			// GetMenuItem returns null and no account-menu widget is added.
			await ErrorHelper.ToastError(Js, ex, $"Sorry, can't show Global Widgets for UserId {UserId}, PackageId {PackageId}, OrgItemId {OrgItemId}");
		}

		var menuAccount = GetMenuItem("Account");

		if (menuAccount is not null)
		{
			// Child titles must be unique; ToDictionary throws on a duplicate key, and that
			// exception is not caught here.
			var dict = menuAccount.Items.Where(x => !string.IsNullOrEmpty(x.Title))
				.ToDictionary(x => x.Title!, y => y);

			// Accounts needs at least two titled child entries, for example Accounts and Scheduled
			// Tasks; a menu with one child does not show it.
			if (dict.Count > 1 && AuthHelper.HasPermission(CurrentUser, PeerPerm.AccessibleTo, RoleAccessTypeUi.Read))
			{
				_widgetList.Add("Accounts");
			}

			if (dict.TryGetValue(Consts.Control.ScheduledTasks_Index.Title, out var scheduledTasksMenu) &&
			    AuthHelper.HasPermission(CurrentUser, PeerPerm.ScheduledTasks, RoleAccessTypeUi.Read))
			{
				_widgetList.Add("ScheduledTasks");
			}

			// Only show HostingSpaces if user has the related menu and Users read permission.
			if (dict.TryGetValue(Consts.Control.UserSpaces_Index.Title, out var userSpacesMenu) &&
			    AuthHelper.HasPermission(CurrentUser, PeerPerm.Users, RoleAccessTypeUi.Read))
			{
				_widgetList.Add("HostingSpaces");
			}
		}

		// Read once and passed to the peer path so both branches use the same answer.
		var hasAzureTicketSearch = await TelrivanSettingsController.IsAzureTicketSearchConfigured();

		if (CurrentUser?.IsPeer == true)
		{
			await AddDashboardWidgetsForPeerAsync(hasAzureTicketSearch);
		}
		else
		{
			// Sla/Tickets widgets are enabled by ConnectWise integration being enabled
			// and the current user having ConnectWiseControl Read permission
			if (await ConnectWiseController.IsConnectWiseIntegrationEnabled())
			{
				// For non-peers a single ConnectWise Read permission grants all seven ConnectWise
				// widgets together.
				var hasConnectWisePermission = await HasConnectWisePermissionAsync();

				if (hasConnectWisePermission)
				{
					_widgetList.Add(nameof(WidgetTypeUi.Sla));
					_widgetList.Add(nameof(WidgetTypeUi.Tickets));
					_widgetList.Add(nameof(WidgetTypeUi.TopCustomersByTickets));
					_widgetList.Add(nameof(WidgetTypeUi.TopTicketsbyType));
					_widgetList.Add(nameof(WidgetTypeUi.Employees));
					_widgetList.Add(nameof(WidgetTypeUi.EmployeesTimecard));
					_widgetList.Add(nameof(WidgetTypeUi.ServiceWatch));
				}

				// Loaded whenever the integration is enabled, even if the permission check failed.
				_connectWisePolicy = await PoliciesController.GetConnectWisePolicy(UserId);
			}

			if (hasAzureTicketSearch)
			{
				_widgetList.Add(nameof(WidgetTypeUi.SentimentGrading));
			}

			if (await ConnectWiseController.IsSmileBackIntegrationEnabled())
			{
				_widgetList.Add(nameof(WidgetTypeUi.SmileBack));
			}
		}
	}

	/// <summary>
	/// Peers get each widget from its own permission flag instead of one shared permission. An
	/// exception at any point stops further adds but keeps the widgets already added, and the page
	/// still loads.
	/// </summary>
	private async Task AddDashboardWidgetsForPeerAsync(bool hasAzureTicketSearch)
	{
		try
		{
			var permissions = await DashboardWidgetPermissionsController.GetUserDashboardWidgetPermissions();
			var hasConnectWiseConfig = await ConnectWiseController.IsConnectWiseIntegrationEnabled();
			var hasSmileBackConfig = await ConnectWiseController.IsSmileBackIntegrationEnabled();

			if (hasConnectWiseConfig)
			{
				// Add ConnectWise widgets based on permissions
				if (permissions.SLA)
				{
					_widgetList.Add(nameof(WidgetTypeUi.Sla));
				}
				if (permissions.Tickets)
				{
					_widgetList.Add(nameof(WidgetTypeUi.Tickets));
				}
				if (permissions.TopCustomersByTickets)
				{
					_widgetList.Add(nameof(WidgetTypeUi.TopCustomersByTickets));
				}
				if (permissions.TopTicketsByType)
				{
					_widgetList.Add(nameof(WidgetTypeUi.TopTicketsbyType));
				}
				if (permissions.Employees)
				{
					_widgetList.Add(nameof(WidgetTypeUi.Employees));
				}
				if (permissions.EmployeesTimecard)
				{
					_widgetList.Add(nameof(WidgetTypeUi.EmployeesTimecard));
				}
				if (permissions.ServiceWatch)
				{
					_widgetList.Add(nameof(WidgetTypeUi.ServiceWatch));
				}

				// The policy is fetched only when at least one ConnectWise widget was added, which
				// saves a call for peers with none.
				if (permissions.SLA ||
				    permissions.Tickets ||
				    permissions.TopCustomersByTickets ||
				    permissions.TopTicketsByType ||
				    permissions.Employees ||
				    permissions.EmployeesTimecard ||
				    permissions.ServiceWatch)
				{
					_connectWisePolicy = await PoliciesController.GetConnectWisePolicy(UserId);
				}
			}

			if (hasSmileBackConfig && permissions.SmileBackCSATScore)
			{
				_widgetList.Add(nameof(WidgetTypeUi.SmileBack));
			}

			// SentimentGrading needs both the peer permission and configured Azure ticket search,
			// as on the non-peer path.
			if (permissions.SentimentGrading && hasAzureTicketSearch)
			{
				_widgetList.Add(nameof(WidgetTypeUi.SentimentGrading));
			}
		}
		catch (Exception ex)
		{
			// Log error but don't fail widget initialization
			Console.WriteLine($@"Error checking Dashboard Widget permissions: {ex.Message}");
		}
	}

	/// <summary>
	/// Maps each chosen widget to its default layout for the column count and serializes the list;
	/// an empty selection serializes to "[]".
	/// </summary>
	private string GenerateDefaultLayout(int columns, IList<string> widgetIds, bool useAllWidgets = false)
	{
		// If useAllWidgets is true, use all widgets without filtering for enabled status
		// This is useful for default layout templates that should contain all available widgets
		var widgetsToInclude = useAllWidgets
			? widgetIds // Use all widgets for a default layout template
			: widgetIds.Where(IsWidgetEnabled); // Only include enabled widgets for actual user layout

		var items = widgetsToInclude
			.Select(widgetId => GetDefaultWidgetLayout(widgetId, columns))
			.ToList();

		// A null naming policy keeps the declared property names (for example MinW) in the JSON.
		var options = new JsonSerializerOptions
		{
			WriteIndented = false, // No indentation for compact JSON in DB
			PropertyNamingPolicy = null // Preserve property names
		};

		return JsonSerializer.Serialize(items, options);
	}

	/// <summary>
	/// Fixed 12-column layout stacked top to bottom: AccountInformation takes rows 0 to 40,
	/// Accounts and Sla sit side by side at 40 (6 + 6 = 12 columns), Sla's column continues with
	/// Tickets from 86 to 182 (86 + 96) while TopCustomersByTickets (86 to 134) and
	/// TopTicketsbyType (134 to 182) fill the left. Then Employees runs 182 to 240,
	/// EmployeesTimecard 240 to 298, HostingSpaces 298 to 342, ScheduledTasks and SmileBack 342 to
	/// 382, SentimentGrading 382 to 470 and ServiceWatch from 470.
	/// </summary>
	private static GridItemLayout GetDefaultWidgetLayoutForMediumGrid(string widgetId, int columns)
	{
		var layout = new GridItemLayout { Id = widgetId };

		// Define default positions and sizes for each widget type
		switch (widgetId)
		{
			case "AccountInformation":
				layout.W = 12; layout.H = 40; layout.X = 0; layout.Y = 0;
				layout.MinW = 12; layout.MinH = 40;
				break;

			case "Accounts":
				layout.W = 6; layout.H = 46; layout.X = 0; layout.Y = 40;
				layout.MinW = 6; layout.MinH = 46;
				break;
			case "Sla":
				layout.W = 6; layout.H = 46; layout.X = 6; layout.Y = 40;
				layout.MinW = 6; layout.MinH = 46;
				break;

			case "Tickets":
				layout.W = 6; layout.H = 96; layout.X = 6; layout.Y = 86;
				layout.MinW = 6; layout.MinH = 96;
				break;
			case "TopCustomersByTickets":
				layout.W = 6; layout.H = 48; layout.X = 0; layout.Y = 86;
				layout.MinW = 6; layout.MinH = 48;
				break;

			case "TopTicketsbyType":
				layout.W = 6; layout.H = 48; layout.X = 0; layout.Y = 134;
				layout.MinW = 6; layout.MinH = 48;
				break;

			case "Employees":
				layout.W = 12; layout.H = 58; layout.X = 0; layout.Y = 182;
				layout.MinW = 12; layout.MinH = 58;
				break;

			case "EmployeesTimecard":
				layout.W = 12; layout.H = 58; layout.X = 0; layout.Y = 240;
				layout.MinW = 12; layout.MinH = 58;
				break;

			case "ScheduledTasks":
				layout.W = 6; layout.H = 40; layout.X = 0; layout.Y = 342;
				layout.MinW = 6; layout.MinH = 40;
				break;

			case "SmileBack":
				layout.W = 6; layout.H = 40; layout.X = 6; layout.Y = 342;
				layout.MinW = 6; layout.MinH = 40;
				break;

			case "HostingSpaces":
				layout.W = 12; layout.H = 44; layout.X = 0; layout.Y = 298;
				layout.MinW = 12; layout.MinH = 44;
				break;

			case "SentimentGrading":
				layout.W = 12; layout.H = 88; layout.X = 0; layout.Y = 382;
				layout.MinW = 12; layout.MinH = 88;
				break;

			case "ServiceWatch":
				layout.W = 12; layout.H = 90; layout.X = 0; layout.Y = 470;
				// ServiceWatch is the one widget here whose minimum height (60) is below its
				// default height (90), so it can be shrunk vertically.
				layout.MinW = 12; layout.MinH = 60;
				break;

			default:
				// Fallback for an unknown id: called with 12 here, it gives W = 12 and MinW = 6,
				// placed at the top-left.
				layout.W = columns == 12 ? 12 : 8;
				layout.H = 40;
				layout.X = 0;
				layout.Y = 0;
				layout.MinW = columns == 12 ? 6 : 4;
				layout.MinH = 20;
				break;
		}

		return layout;
	}

	/// <summary>
	/// Fixed 24-column layout: AccountInformation takes the full width over rows 0 to 34. Below it
	/// are three 8-wide columns: Accounts then Sla on the left (34 to 82 to 130),
	/// TopCustomersByTickets then TopTicketsbyType in the middle, and Tickets on the right at X 16
	/// spanning 34 to 130. Then Employees and EmployeesTimecard share 130 to 188, HostingSpaces
	/// runs 188 to 232, ScheduledTasks and SmileBack 232 to 270, SentimentGrading 270 to 358 and
	/// ServiceWatch from 358.
	/// </summary>
	private static GridItemLayout GetDefaultWidgetLayoutForLargeGrid(string widgetId, int columns)
	{
		var layout = new GridItemLayout { Id = widgetId };

		// Define default positions and sizes for each widget type on the 24-column grid
		switch (widgetId)
		{
			case "AccountInformation":
				layout.W = 24; layout.H = 34; layout.X = 0; layout.Y = 0;
				layout.MinW = 24; layout.MinH = 34;
				break;

			case "Accounts":
				layout.W = 8; layout.H = 48; layout.X = 0; layout.Y = 34;
				layout.MinW = 8; layout.MinH = 48;
				break;
			case "Sla":
				layout.W = 8; layout.H = 48; layout.X = 0; layout.Y = 82;
				layout.MinW = 8; layout.MinH = 48;
				break;

			case "Tickets":
				layout.W = 8; layout.H = 96; layout.X = 16; layout.Y = 34;
				layout.MinW = 8; layout.MinH = 48;
				break;
			case "TopCustomersByTickets":
				layout.W = 8; layout.H = 48; layout.X = 8; layout.Y = 34;
				layout.MinW = 8; layout.MinH = 48;
				break;

			case "TopTicketsbyType":
				layout.W = 8; layout.H = 48; layout.X = 8; layout.Y = 82;
				layout.MinW = 8; layout.MinH = 48;
				break;

			case "Employees":
				layout.W = 12; layout.H = 58; layout.X = 0; layout.Y = 130;
				layout.MinW = 8; layout.MinH = 38;
				break;

			case "EmployeesTimecard":
				layout.W = 12; layout.H = 58; layout.X = 12; layout.Y = 130;
				layout.MinW = 8; layout.MinH = 38;
				break;

			case "ScheduledTasks":
				layout.W = 12; layout.H = 38; layout.X = 0; layout.Y = 232;
				layout.MinW = 8; layout.MinH = 38;
				break;

			case "SmileBack":
				layout.W = 12; layout.H = 38; layout.X = 12; layout.Y = 232;
				layout.MinW = 8; layout.MinH = 38;
				break;

			case "HostingSpaces":
				layout.W = 24; layout.H = 44; layout.X = 0; layout.Y = 188;
				layout.MinW = 12; layout.MinH = 44;
				break;

			case "SentimentGrading":
				layout.W = 12; layout.H = 88; layout.X = 0; layout.Y = 270;
				layout.MinW = 12; layout.MinH = 88;
				break;

			case "ServiceWatch":
				layout.W = 24; layout.H = 90; layout.X = 0; layout.Y = 358;
				layout.MinW = 16; layout.MinH = 60;
				break;

			default:
				// Always called with 24, so an unknown id falls back to W = 8 and MinW = 4.
				layout.W = columns == 12 ? 12 : 8;
				layout.H = 40;
				layout.X = 0;
				layout.Y = 0;
				layout.MinW = columns == 12 ? 6 : 4;
				layout.MinH = 20;
				break;
		}

		return layout;
	}

	/// <summary>
	/// Only 12 and 24 columns have layouts; any other count returns an empty GridItemLayout with no
	/// Id set.
	/// </summary>
	private static GridItemLayout GetDefaultWidgetLayout(string widgetId, int columns)
	{
		var layout = columns switch
		{
			12 => GetDefaultWidgetLayoutForMediumGrid(widgetId, 12),
			24 => GetDefaultWidgetLayoutForLargeGrid(widgetId, 24),
			_ => new GridItemLayout()
		};

		return layout;
	}

	/// <summary>
	/// Looks up a DisplaySettingsUi property whose name equals the widget id. A bool flag that is
	/// null counts as disabled. An id with no matching bool property, or missing DisplaySettings,
	/// counts as enabled. For example, "Sla" with DisplaySettings.Sla null returns false, so it
	/// gets no slot in the user layout.
	/// </summary>
	private bool IsWidgetEnabled(string widgetId)
	{
		if (WidgetSettings?.DisplaySettings is null)
		{
			return true;
		}

		var property = typeof(DisplaySettingsUi).GetProperty(widgetId);

		if (property is not null && (property.PropertyType == typeof(bool?) || property.PropertyType == typeof(bool)))
		{
			return (bool?)property.GetValue(WidgetSettings.DisplaySettings) ?? false;
		}

		return true;
	}

	private async Task<bool> HasConnectWisePermissionAsync()
	{
		try
		{
			// The permission is read from the authentication state instead of CurrentUser; an
			// unauthenticated or missing user is denied.
			var authUser = await AuthStateProvider.GetCurrentUser();

			if (authUser is null || !authUser.IsAuthenticated)
			{
				return false;
			}

			var connectWisePermission = AuthHelper.GetPermission(authUser, PeerPerm.ConnectWiseControl);

			// Checks that the Read bit is set in the flags value, so a permission that also
			// includes other access bits still passes.
			return connectWisePermission.HasFlag(RoleAccessTypeUi.Read);
		}
		catch
		{
			// Any failure while reading auth state or permissions is treated as no permission, so
			// initialization continues without the ConnectWise widgets.
			return false;
		}
	}
}
