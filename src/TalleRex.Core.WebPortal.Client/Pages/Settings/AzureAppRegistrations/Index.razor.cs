/*
 * Settings page that shows a paged, sortable and searchable catalog of Azure application
 * registrations, loaded through the injected controller and optionally narrowed by a filter read
 * from the "filter" query string. Anyone with read access can open a dialog listing the customers
 * that use an application and can download an Excel report. Users with read-write access can also
 * change a row's risk level inline and assign groups through a second dialog. BuildRenderTree
 * draws the table inside an access check and then draws each dialog by hand when its open flag is
 * set, where a null list means the dialog is still loading. Edits update the shown row object in
 * place once the server call succeeds; the table is not reloaded.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using CatalogExpression = System.Linq.Expressions.Expression<System.Func<TalleRex.Core.WebPortal.Dto.Settings.AzureApplicationCatalogUi, object>>;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.AzureAppRegistrations
{
	/// <summary>
	/// The route takes no segment parameters, so the catalog filter comes only from the query
	/// string through Filter.
	/// </summary>
	[Authorize]
	[Layout(typeof(MainLayout))]
	[Route("/settings/azure-app-registrations/index")]
	public class Index : ComponentBase
	{
		/// <summary>
		/// Serves as both the dropdown item key and the localization key for that item's label, so
		/// the two must stay equal.
		/// </summary>
		private const string AzureAppsReportKey = "AzureAppsReport";

		/// <summary>
		/// Enum.GetValues returns the members in the order of their underlying values, which sets
		/// the order of the options in the risk select.
		/// </summary>
		private static readonly RiskLevelUi[] RiskLevels = (RiskLevelUi[])Enum.GetValues(typeof(RiskLevelUi));

		#region Dependencies

		[Inject] protected IAzureApplicationGroupsController Controller { get; set; }

		[Inject] protected IJSRuntime Js { get; set; }

		[Inject] protected NavigationManager Nav { get; set; }

		[Inject] protected CommonJS CommonJs { get; set; }

		#endregion

		/// <summary>
		/// Raw query string value; OnParametersSet turns it into _filter, so code reads _filter
		/// rather than this property.
		/// </summary>
		[Parameter, SupplyParameterFromQuery(Name = "filter")]
		public string Filter { get; set; }

		/// <summary>
		/// The parsed catalog filter, sent to the server with every page request and used to show
		/// the "filter active" banner.
		/// </summary>
		private AzureAppCatalogFilterUi _filter;

		private SimpleTable<AzureApplicationCatalogUi> _table;

		/// <summary>
		/// _customersOpen, _customersAppName and _customers drive the customers dialog; _customers
		/// stays null while loading, which shows a spinner.
		/// </summary>
		private bool _customersOpen;

		private string _customersAppName;

		private List<AzureApplicationCustomerUi> _customers;

		/// <summary>
		/// _groupsOpen, _groupsRow, _allGroups and _checkedGroupIds drive the groups dialog;
		/// _checkedGroupIds holds the ids ticked in the dialog, not what the server has saved.
		/// </summary>
		private bool _groupsOpen;

		/// <summary>
		/// True while SaveGroups is waiting on the server; it disables the Save button so the
		/// request is not sent twice.
		/// </summary>
		private bool _groupsSaving;

		private AzureApplicationCatalogUi _groupsRow;

		private List<AzureApplicationGroupUi> _allGroups;

		private HashSet<int> _checkedGroupIds = new HashSet<int>();

		/// <summary>
		/// Rebuilt on each read, with a single entry whose label is localized under the same key as
		/// the item key.
		/// </summary>
		private IReadOnlyList<DropdownSelectorItem<string>> ReportItems => new List<DropdownSelectorItem<string>> { new DropdownSelectorItem<string>(AzureAppsReportKey, LocalizationHelper.Localize<Index>(this, AzureAppsReportKey)) };

		/// <summary>
		/// Handles a pick from the report dropdown; any key other than the report key is ignored,
		/// so a new report item would need a branch here.
		/// </summary>
		private async Task OnReportItemSelected(string key)
		{
			if (key != AzureAppsReportKey) return;
			try
			{
				// The spinner handle is disposed at the end of the using block, so the spinner
				// also goes away on the early return and when an exception leaves the block.
				await using (await JsHelper.ShowSpinner(Js))
				{
					var reportBytes = await Controller.GetAzureAppsReportFile();

					// An empty or null payload is treated as a failure and gets the same message
					// as an exception, rather than saving an empty file.
					if (reportBytes == null || reportBytes.Length <= 0)
					{
						await JsHelper.ToastError(Js, LocalizationHelper.Localize<Index>(this, "Message_ReportFailed"), timeout: 5000);
						return;
					}

					// The file name carries the UTC date, so on a given UTC day every download has
					// the same name regardless of the user's local time zone.
					await CommonJs.SaveAs($"AzureAppsReport_AllCustomers_{DateTime.UtcNow:yyyy-MM-dd}.xlsx", reportBytes);
					await JsHelper.ToastSuccess(Js);
				}
			}
			catch (Exception e)
			{
				await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<Index>(this, "Message_ReportFailed"), timeoutMs: 5000);
			}
		}

		/// <summary>
		/// Runs on every parameter change, including query string changes from navigation, so
		/// _filter always follows the current URL.
		/// </summary>
		protected override void OnParametersSet()
		{
			// Matching ignores case; a missing or unknown value gives None. Enum.TryParse also
			// accepts numeric strings, so a value such as "2" parses as well.
			_filter = Enum.TryParse<AzureAppCatalogFilterUi>(Filter, ignoreCase: true, out var parsed) ? parsed : AzureAppCatalogFilterUi.None;
		}

		/// <summary>
		/// The table calls this for every page, sort or search change; its paging state is merged
		/// with the current _filter into one request DTO.
		/// </summary>
		private async Task<SimpleTablePagedData<AzureApplicationCatalogUi>> LoadCatalog(SimpleTablePagedFilter filter)
		{
			var dto = TableDataHelper.ToDto(filter, new AzureApplicationCatalogPagedFilter { Filter = _filter });
			return await TableDataHelper.ForSimpleTable(Controller.GetApplicationCatalogPaged(dto));
		}

		/// <summary>
		/// Going to the page URL without a query string makes Filter null, so OnParametersSet
		/// resets _filter to None and the banner disappears.
		/// </summary>
		private void ClearFilter()
		{
			NavigationManagerHelper.RedirectTo(Nav, UrlInfo.BuildUrl(Control.AzureAppRegistrations_Index));
		}

		/// <summary>
		/// The key is "Filter_" plus the enum member name; the flag badges in the table use the
		/// same keys, so one resource text serves both.
		/// </summary>
		private string FilterLabel(AzureAppCatalogFilterUi filter)
		{
			return LocalizationHelper.Localize<Index>(this, $"Filter_{filter}");
		}

		/// <summary>
		/// Called from the risk select's change event; the row shows the new level only after the
		/// server accepts it.
		/// </summary>
		private async Task OnRiskChanged(AzureApplicationCatalogUi row, ChangeEventArgs e)
		{
			// The option values are the integer form of each RiskLevelUi, so a value that is not
			// an integer is ignored without a server call or a toast.
			if (!int.TryParse(e.Value?.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out var val))
				return;

			// The parsed number is cast without a range check; it can only be in range when it
			// comes from the rendered options.
			var level = (RiskLevelUi)val;
			var previous = row.RiskLevel;
			try
			{
				await using (await JsHelper.ShowSpinner(Js))
				{
					// The row is changed after this call, so a thrown exception leaves
					// row.RiskLevel untouched before the catch block runs.
					await Controller.SetApplicationRiskLevel(row.Id, level);
					row.RiskLevel = level;
					await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "Message_RiskUpdated"), timeout: 5000);
				}
			}
			catch (Exception e2)
			{
				// On failure the row goes back to its previous level. The select's options are
				// rendered once with the chosen level and then re-rendered with the previous level
				// marked selected, so the browser's select is reset.
				row.RiskLevel = level;
				StateHasChanged();
				// Yielding gives the renderer a turn to apply the render queued by StateHasChanged
				// before the level is set back; the next render comes when the event handler
				// finishes.
				await Task.Yield();
				row.RiskLevel = previous;
				await ErrorHelper.ToastError(Js, e2, LocalizationHelper.Localize<Index>(this, "Message_UpdateFailed"), timeoutMs: 5000);
			}
		}

		/// <summary>
		/// Opens the dialog before loading, so the first render after the click shows a spinner and
		/// the render after the await shows the list.
		/// </summary>
		private async Task OpenCustomers(AzureApplicationCatalogUi row)
		{
			_customersOpen = true;
			_customersAppName = row.DisplayName;
			// Clears the previous application's list so it is not shown under the new title while
			// the new list loads.
			_customers = null;
			try
			{
				_customers = await Controller.GetApplicationCustomers(row.Id);
			}
			catch (Exception e)
			{
				await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<Index>(this, "Message_LoadFailed"), timeoutMs: 5000);
				// An empty list replaces null after a failure, so the dialog shows "no customers"
				// instead of a spinner that never stops.
				_customers = new List<AzureApplicationCustomerUi>();
			}
		}

		/// <summary>
		/// Only hides the dialog; the loaded list stays in memory until the next OpenCustomers call
		/// replaces it.
		/// </summary>
		private void CloseCustomers()
		{
			_customersOpen = false;
		}

		/// <summary>
		/// Loads every group and ticks those whose name matches one of the row's group names,
		/// because the row carries names and the save call takes ids.
		/// </summary>
		private async Task OpenGroups(AzureApplicationCatalogUi row)
		{
			_groupsOpen = true;
			_groupsRow = row;
			_allGroups = null;
			// Reset before the await so the dialog never shows ticks left over from another row
			// while the groups load.
			_checkedGroupIds = new HashSet<int>();
			try
			{
				_allGroups = await Controller.GetAllApplicationGroups();
				// Names match ignoring case, so a row group name "finance" ticks a group named
				// "Finance"; groups with a null name are never ticked.
				var names = row.GroupNames.ToHashSet(StringComparer.OrdinalIgnoreCase);
				_checkedGroupIds = _allGroups.Where(g => g.Name != null && names.Contains(g.Name)).Select(g => g.Id).ToHashSet();
			}
			catch (Exception e)
			{
				await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<Index>(this, "Message_LoadFailed"), timeoutMs: 5000);
				// On load failure the dialog shows "no groups" and Save sends nothing.
				_allGroups = new List<AzureApplicationGroupUi>();
			}
		}

		/// <summary>
		/// Set Add and Remove are idempotent, so a repeated event for the same state leaves the set
		/// as it is.
		/// </summary>
		private void ToggleGroup(int groupId, bool isChecked)
		{
			if (isChecked)
				_checkedGroupIds.Add(groupId);
			else
				_checkedGroupIds.Remove(groupId);
		}

		/// <summary>
		/// Sends the ticked group ids for the dialog's row, then rebuilds that row's GroupNames
		/// locally so the table shows the change without reloading.
		/// </summary>
		private async Task SaveGroups()
		{
			// Saving needs the row the dialog was opened for and a loaded group list. Without
			// them there is nothing to send.
			if (_groupsRow == null || _allGroups == null || _allGroups.Count == 0)
				return;

			try
			{
				// Set before the spinner opens so the Save button is already disabled in any
				// render while the request runs.
				_groupsSaving = true;
				await using (await JsHelper.ShowSpinner(Js))
				{
					await Controller.SetApplicationGroups(_groupsRow.Id, _checkedGroupIds.ToList());
					// The names follow the order of _allGroups, not the order in which the boxes
					// were ticked, and groups without a name are left out.
					_groupsRow.GroupNames = (_allGroups ?? new List<AzureApplicationGroupUi>()).Where(g => _checkedGroupIds.Contains(g.Id) && g.Name != null).Select(g => g.Name).ToList();
					// The dialog closes only on success; on failure it stays open with the user's
					// ticks kept so they can save again.
					_groupsOpen = false;
					await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<Index>(this, "Message_GroupsUpdated"), timeout: 5000);
				}
			}
			catch (Exception e)
			{
				await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<Index>(this, "Message_UpdateFailed"), timeoutMs: 5000);
			}
			finally
			{
				// Reset in finally so the Save button is enabled again after a success, a failure
				// or an early exit from the spinner block.
				_groupsSaving = false;
			}
		}

		private void CloseGroups()
		{
			_groupsOpen = false;
		}

		/// <summary>
		/// Labels are fixed English strings; a value outside the five known members shows its
		/// number or name from ToString.
		/// </summary>
		private static string GetRiskLabel(RiskLevelUi level)
		{
			return level switch
			{
				RiskLevelUi.None => "None",
				RiskLevelUi.Low => "Low",
				RiskLevelUi.Medium => "Medium",
				RiskLevelUi.High => "High",
				RiskLevelUi.Critical => "Critical",
				_ => level.ToString()
			};
		}

		/// <summary>
		/// Maps each level to Bootstrap badge classes, from secondary for None up to dark for
		/// Critical; unknown values get a plain badge.
		/// </summary>
		private static string GetRiskBadgeClass(RiskLevelUi level)
		{
			return level switch
			{
				RiskLevelUi.None => "badge badge-secondary",
				RiskLevelUi.Low => "badge badge-info",
				RiskLevelUi.Medium => "badge badge-warning",
				RiskLevelUi.High => "badge badge-danger",
				RiskLevelUi.Critical => "badge badge-dark",
				_ => "badge"
			};
		}

		/// <summary>
		/// Status arrives as an int: 0, 1 and 2 get localized names, and any other value shows its
		/// number, for example 5 gives "5".
		/// </summary>
		private string StatusLabel(int status)
		{
			return status switch
			{
				0 => LocalizationHelper.Localize<Index>(this, "Status_Approved"),
				1 => LocalizationHelper.Localize<Index>(this, "Status_Review"),
				2 => LocalizationHelper.Localize<Index>(this, "Status_Blocked"),
				_ => status.ToString(CultureInfo.InvariantCulture),
			};
		}

		/// <summary>
		/// Built by hand with RenderTreeBuilder; each sequence number is a fixed number tied to a
		/// place in this code and is reused on each loop pass, so new elements need new unused
		/// numbers rather than computed ones.
		/// </summary>
		protected override void BuildRenderTree(RenderTreeBuilder builder)
		{
			// The table and its actions render only through this access check, which passes the
			// user's permission to the child content; the dialogs are drawn after it, outside the
			// check.
			builder.OpenComponent<Authorize>(0);
			builder.AddComponentParameter(1, "Control", Control.AzureAppRegistrations_Index);
			builder.AddComponentParameter(2, "Access", AuthAccessType.Read);
			builder.AddAttribute(3, "ChildContent", new RenderFragment<RoleAccessTypeUi>(perm => content =>
			{
				// HasFlag is true only when every bit of ReadWrite is set in the user's
				// permission; it decides whether the group button and the risk select are shown.
				var canEdit = perm.HasFlag(RoleAccessTypeUi.ReadWrite);

				// The banner shows only while a query string filter is active, and its button
				// clears the filter by navigating.
				if (_filter != AzureAppCatalogFilterUi.None)
				{
					content.OpenElement(4, "div");
					content.AddAttribute(5, "class", "alert alert-info d-flex align-items-center justify-content-between mb-2");
					content.OpenElement(6, "span");
					content.AddMarkupContent(7, "<i class=\"fal fa-filter mr-2\"></i> ");
					content.AddContent(8, LocalizationHelper.LocalizeFormat<Index>(this, "Filter_Active", new object[] { FilterLabel(_filter) }));
					content.CloseElement();
					content.OpenComponent<Button>(10);
					content.AddComponentParameter(11, "Style", ButtonStyle.Link);
					content.AddComponentParameter(12, "IconClass", "fal fa-times");
					content.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, ClearFilter));
					content.AddAttribute(14, "ChildContent", new RenderFragment(clear => clear.AddContent(15, LocalizationHelper.Localize<Index>(this, "Filter_Clear"))));
					content.CloseComponent();
					content.CloseElement();
				}

				content.OpenComponent<SimpleTable<AzureApplicationCatalogUi>>(16);
				content.AddComponentParameter(17, "Title", LocalizationHelper.Localize<Index>(this, "Title"));
				content.AddComponentParameter(18, "IconClass", IconsHelper.Class(Control.AzureAppRegistrations_Index.Icon));
				// The table gets the load callback rather than data, so paging, sorting and
				// searching all go through LoadCatalog and keep the current _filter.
				content.AddComponentParameter(19, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<AzureApplicationCatalogUi>>>(LoadCatalog));
				content.AddComponentParameter(20, "ShowPager", true);
				content.AddComponentParameter(21, "ShowPageSize", true);
				content.AddComponentParameter(22, "FilterValueFormat", "{0}");
				// Rows come sorted by display name, ascending, until the user picks another sort.
				content.AddComponentParameter(23, "DefaultOrderByAsc", (CatalogExpression)(x => x.DisplayName));
				content.AddAttribute(24, "Columns", new RenderFragment(columns =>
				{
					columns.OpenComponent<SimpleColumn<AzureApplicationCatalogUi>>(25);
					columns.AddComponentParameter(26, "Sortable", true);
					columns.AddComponentParameter(27, "Searchable", true);
					columns.AddComponentParameter(28, "For", (CatalogExpression)(x => x.DisplayName));
					// The name is a link that opens the customers dialog for that row.
					columns.AddAttribute(29, "ChildContent", new RenderFragment<AzureApplicationCatalogUi>(row => cell =>
					{
						cell.OpenComponent<LinkButton>(30);
						cell.AddComponentParameter(31, "OnClick", EventCallback.Factory.Create(this, () => OpenCustomers(row)));
						cell.AddAttribute(32, "ChildContent", new RenderFragment(link => link.AddContent(33, row.DisplayName)));
						cell.CloseComponent();
					}));
					columns.CloseComponent();

					columns.OpenComponent<SimpleColumn<AzureApplicationCatalogUi>>(35);
					columns.AddComponentParameter(36, "Sortable", true);
					columns.AddComponentParameter(37, "Searchable", true);
					columns.AddComponentParameter(38, "For", (CatalogExpression)(x => x.Publisher));
					columns.AddAttribute(39, "ChildContent", new RenderFragment<AzureApplicationCatalogUi>(row => cell => cell.AddContent(40, row.Publisher)));
					columns.CloseComponent();

					columns.OpenComponent<SimpleColumn<AzureApplicationCatalogUi>>(42);
					columns.AddComponentParameter(43, "Sortable", false);
					columns.AddComponentParameter(44, "For", (CatalogExpression)(x => x.HomePageUrl));
					columns.AddAttribute(45, "ChildContent", new RenderFragment<AzureApplicationCatalogUi>(row => cell =>
					{
						// Rows with a blank home page URL get an empty cell rather than a link.
						if (!string.IsNullOrWhiteSpace(row.HomePageUrl))
						{
							cell.OpenElement(46, "a");
							cell.AddAttribute(47, "href", row.HomePageUrl);
							cell.AddAttribute(48, "target", "_blank");
							// With target _blank, noopener and noreferrer keep the opened page
							// from reaching this window through window.opener and from getting the
							// referrer.
							cell.AddAttribute(49, "rel", "noopener noreferrer");
							cell.AddContent(50, row.HomePageUrl);
							cell.CloseElement();
						}
					}));
					columns.CloseComponent();

					columns.OpenComponent<SimpleColumn<AzureApplicationCatalogUi>>(52);
					columns.AddComponentParameter(53, "Sortable", false);
					columns.AddComponentParameter(54, "For", (CatalogExpression)(x => x.IsMultiTenant));
					columns.AddAttribute(55, "ChildContent", new RenderFragment<AzureApplicationCatalogUi>(row => cell =>
						cell.AddContent(56, row.IsMultiTenant ? LocalizationHelper.Localize<Index>(this, "Yes") : LocalizationHelper.Localize<Index>(this, "No"))));
					columns.CloseComponent();

					columns.OpenComponent<SimpleColumn<AzureApplicationCatalogUi>>(58);
					columns.AddComponentParameter(59, "Sortable", false);
					columns.AddComponentParameter(60, "For", (CatalogExpression)(x => x.CustomerCount));
					columns.AddAttribute(61, "ChildContent", new RenderFragment<AzureApplicationCatalogUi>(row => cell => cell.AddContent(62, row.CustomerCount)));
					columns.CloseComponent();

					columns.OpenComponent<SimpleColumn<AzureApplicationCatalogUi>>(64);
					columns.AddComponentParameter(65, "Title", LocalizationHelper.Localize<Index>(this, "FlagsColumn"));
					columns.AddComponentParameter(66, "Sortable", false);
					// Each flag is checked on its own, so a row can show several badges or none.
					columns.AddAttribute(67, "ChildContent", new RenderFragment<AzureApplicationCatalogUi>(row => cell =>
					{
						if (row.IsOrphaned)
						{
							cell.OpenElement(68, "span");
							cell.AddAttribute(69, "class", "badge badge-danger mr-2");
							cell.AddContent(70, LocalizationHelper.Localize<Index>(this, "Filter_Orphaned"));
							cell.CloseElement();
						}
						if (row.HasInsecureRedirectUri)
						{
							cell.OpenElement(71, "span");
							cell.AddAttribute(72, "class", "badge badge-danger mr-2");
							cell.AddContent(73, LocalizationHelper.Localize<Index>(this, "Filter_InsecureRedirect"));
							cell.CloseElement();
						}
						if (row.IsLongLivedSecret)
						{
							cell.OpenElement(74, "span");
							cell.AddAttribute(75, "class", "badge badge-warning mr-2");
							cell.AddContent(76, LocalizationHelper.Localize<Index>(this, "Filter_LongLivedSecret"));
							cell.CloseElement();
						}
						if (row.ImplicitGrant)
						{
							cell.OpenElement(77, "span");
							cell.AddAttribute(78, "class", "badge badge-warning mr-2");
							cell.AddContent(79, LocalizationHelper.Localize<Index>(this, "Filter_ImplicitGrant"));
							cell.CloseElement();
						}
						if (row.IsFallbackPublicClient)
						{
							cell.OpenElement(80, "span");
							cell.AddAttribute(81, "class", "badge badge-secondary mr-2");
							cell.AddContent(82, LocalizationHelper.Localize<Index>(this, "Filter_PublicClient"));
							cell.CloseElement();
						}
						// The unverified publisher badge is shown only for multi-tenant
						// applications, not for every unverified publisher.
						if (row.IsMultiTenant && !row.IsPublisherVerified)
						{
							cell.OpenElement(83, "span");
							cell.AddAttribute(84, "class", "badge badge-warning mr-2");
							cell.AddContent(85, LocalizationHelper.Localize<Index>(this, "Filter_UnverifiedPublisher"));
							cell.CloseElement();
						}
					}));
					columns.CloseComponent();

					columns.OpenComponent<SimpleColumn<AzureApplicationCatalogUi>>(87);
					columns.AddComponentParameter(88, "Title", LocalizationHelper.Localize<Index>(this, "GroupColumn"));
					columns.AddComponentParameter(89, "Sortable", false);
					columns.AddAttribute(90, "ChildContent", new RenderFragment<AzureApplicationCatalogUi>(row => cell =>
					{
						// GroupNames is iterated without a null check, so each row needs a list,
						// even if empty.
						foreach (var groupName in row.GroupNames)
						{
							cell.OpenElement(91, "span");
							cell.AddAttribute(92, "class", "badge badge-info mr-1");
							cell.AddContent(93, groupName);
							cell.CloseElement();
						}
						// Only users with edit access get the button that opens the groups dialog.
						if (canEdit)
						{
							cell.OpenElement(94, "button");
							cell.AddAttribute(95, "type", "button");
							cell.AddAttribute(96, "class", "btn btn-xs btn-link p-0");
							cell.AddAttribute(97, "title", LocalizationHelper.Localize<Index>(this, "Button_ManageGroups"));
							cell.AddAttribute(98, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OpenGroups(row)));
							cell.AddMarkupContent(99, "<i class=\"fal fa-pen\"></i>");
							cell.CloseElement();
						}
					}));
					columns.CloseComponent();

					columns.OpenComponent<SimpleColumn<AzureApplicationCatalogUi>>(101);
					columns.AddComponentParameter(102, "Sortable", true);
					columns.AddComponentParameter(103, "For", (CatalogExpression)(x => x.RiskLevel));
					columns.AddAttribute(104, "ChildContent", new RenderFragment<AzureApplicationCatalogUi>(row => cell =>
					{
						// Editors get a select and everyone else gets a read-only badge; the
						// return after the select keeps the badge from being drawn as well.
						if (canEdit)
						{
							cell.OpenElement(105, "select");
							cell.AddAttribute(106, "class", "form-control form-control-sm");
							cell.AddAttribute(107, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => OnRiskChanged(row, e)));
							// One option for every RiskLevelUi member; the selected attribute
							// follows row.RiskLevel, which is what the failure path in
							// OnRiskChanged uses to reset the select.
							foreach (var option in RiskLevels)
							{
								cell.OpenElement(108, "option");
								cell.AddAttribute(109, "value", (int)option);
								cell.AddAttribute(110, "selected", row.RiskLevel == option);
								cell.AddContent(111, GetRiskLabel(option));
								cell.CloseElement();
							}
							cell.CloseElement();
							return;
						}

						cell.OpenElement(112, "span");
						cell.AddAttribute(113, "class", GetRiskBadgeClass(row.RiskLevel));
						cell.AddContent(114, GetRiskLabel(row.RiskLevel));
						cell.CloseElement();
					}));
					columns.CloseComponent();
				}));
				content.AddAttribute(115, "ActionsBar", new RenderFragment(actions =>
				{
					actions.OpenElement(116, "div");
					actions.AddAttribute(117, "class", "action-btn-accent");
					actions.OpenComponent<DropdownSelector<string>>(118);
					actions.AddComponentParameter(119, "Items", ReportItems);
					// No value is selected, so the dropdown keeps showing the default label and
					// acts as a menu of reports.
					actions.AddComponentParameter(120, "SelectedValue", null);
					actions.AddComponentParameter(121, "OnItemSelected", EventCallback.Factory.Create<string>(this, OnReportItemSelected));
					actions.AddComponentParameter(122, "Class", "dropdown-selector-accent");
					actions.AddComponentParameter(123, "HideCheckmarks", true);
					actions.AddComponentParameter(124, "DefaultLabel", LocalizationHelper.Localize<Index>(this, "DownloadReport"));
					actions.CloseComponent();
					actions.CloseElement();
				}));
				// Keeps a reference to the table instance each time it renders.
				content.AddComponentReferenceCapture(125, value => _table = (SimpleTable<AzureApplicationCatalogUi>)value);
				content.CloseComponent();
			}));
			builder.CloseComponent();

			// The customers dialog is plain markup styled with Bootstrap modal classes, shown by
			// display:block and followed by a backdrop, with no script involved.
			if (_customersOpen)
			{
				builder.OpenElement(126, "div");
				builder.AddAttribute(127, "class", "modal fade show");
				builder.AddAttribute(128, "style", "display:block");
				builder.AddAttribute(129, "tabindex", "-1");
				builder.AddAttribute(130, "role", "dialog");
				builder.OpenElement(131, "div");
				builder.AddAttribute(132, "class", "modal-dialog modal-lg");
				builder.AddAttribute(133, "role", "document");
				builder.OpenElement(134, "div");
				builder.AddAttribute(135, "class", "modal-content");

				builder.OpenElement(136, "div");
				builder.AddAttribute(137, "class", "modal-header");
				builder.OpenElement(138, "h5");
				builder.AddAttribute(139, "class", "modal-title");
				builder.AddContent(140, LocalizationHelper.LocalizeFormat<Index>(this, "CustomersTitle", new object[] { _customersAppName ?? string.Empty }));
				builder.CloseElement();
				builder.OpenElement(142, "button");
				builder.AddAttribute(143, "type", "button");
				builder.AddAttribute(144, "class", "close");
				builder.AddAttribute(145, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseCustomers));
				builder.AddMarkupContent(146, "<span>&times;</span>");
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(148, "div");
				builder.AddAttribute(149, "class", "modal-body");
				// Null means the load has not finished, an empty list means no customers or a
				// failed load, and anything else is drawn as a table.
				if (_customers == null)
				{
					builder.OpenComponent<Spinner>(150);
					builder.AddComponentParameter(151, "DisplayLabel", true);
					builder.CloseComponent();
				}
				else if (_customers.Count == 0)
				{
					builder.OpenElement(152, "p");
					builder.AddContent(153, LocalizationHelper.Localize<Index>(this, "NoCustomers"));
					builder.CloseElement();
				}
				else
				{
					builder.OpenElement(154, "table");
					builder.AddAttribute(155, "class", "table table-sm");
					builder.OpenElement(156, "thead");
					builder.OpenElement(157, "tr");
					builder.OpenElement(158, "th");
					builder.AddContent(159, LocalizationHelper.Localize<Index>(this, "CustomerColumn"));
					builder.CloseElement();
					builder.OpenElement(161, "th");
					builder.AddContent(162, LocalizationHelper.Localize<Index>(this, "StatusColumn"));
					builder.CloseElement();
					builder.OpenElement(164, "th");
					builder.AddContent(165, LocalizationHelper.Localize<Index>(this, "AdminConsentedColumn"));
					builder.CloseElement();
					builder.CloseElement();
					builder.CloseElement();
					builder.OpenElement(167, "tbody");
					foreach (var customer in _customers)
					{
						builder.OpenElement(168, "tr");
						builder.OpenElement(169, "td");
						builder.AddContent(170, customer.CustomerName);
						builder.CloseElement();
						builder.OpenElement(172, "td");
						builder.AddContent(173, StatusLabel(customer.Status));
						builder.CloseElement();
						builder.OpenElement(175, "td");
						builder.AddContent(176, customer.AdminConsented ? LocalizationHelper.Localize<Index>(this, "Yes") : LocalizationHelper.Localize<Index>(this, "No"));
						builder.CloseElement();
						builder.CloseElement();
					}
					builder.CloseElement();
					builder.CloseElement();
				}
				builder.CloseElement();

				builder.OpenElement(178, "div");
				builder.AddAttribute(179, "class", "modal-footer");
				builder.OpenElement(180, "button");
				builder.AddAttribute(181, "type", "button");
				builder.AddAttribute(182, "class", "btn btn-secondary");
				builder.AddAttribute(183, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseCustomers));
				builder.AddContent(184, LocalizationHelper.Localize<Index>(this, "Button_Close"));
				builder.CloseElement();
				builder.CloseElement();

				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
				builder.AddMarkupContent(185, "<div class=\"modal-backdrop fade show\"></div>");
			}

			// Drawn the same way as the customers dialog; while both flags are set, both dialogs
			// are drawn, one after the other.
			if (_groupsOpen)
			{
				builder.OpenElement(186, "div");
				builder.AddAttribute(187, "class", "modal fade show");
				builder.AddAttribute(188, "style", "display:block");
				builder.AddAttribute(189, "tabindex", "-1");
				builder.AddAttribute(190, "role", "dialog");
				builder.OpenElement(191, "div");
				builder.AddAttribute(192, "class", "modal-dialog");
				builder.AddAttribute(193, "role", "document");
				builder.OpenElement(194, "div");
				builder.AddAttribute(195, "class", "modal-content");

				builder.OpenElement(196, "div");
				builder.AddAttribute(197, "class", "modal-header");
				builder.OpenElement(198, "h5");
				builder.AddAttribute(199, "class", "modal-title");
				builder.AddContent(200, LocalizationHelper.LocalizeFormat<Index>(this, "ManageGroupsTitle", new object[] { _groupsRow?.DisplayName ?? string.Empty }));
				builder.CloseElement();
				builder.OpenElement(202, "button");
				builder.AddAttribute(203, "type", "button");
				builder.AddAttribute(204, "class", "close");
				builder.AddAttribute(205, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseGroups));
				builder.AddMarkupContent(206, "<span>&times;</span>");
				builder.CloseElement();
				builder.CloseElement();

				builder.OpenElement(208, "div");
				builder.AddAttribute(209, "class", "modal-body");
				// Same three states as the customers list; an empty list also makes SaveGroups
				// return without calling the server.
				if (_allGroups == null)
				{
					builder.OpenComponent<Spinner>(210);
					builder.AddComponentParameter(211, "DisplayLabel", true);
					builder.CloseComponent();
				}
				else if (_allGroups.Count == 0)
				{
					builder.OpenElement(212, "p");
					builder.AddContent(213, LocalizationHelper.Localize<Index>(this, "NoGroups"));
					builder.CloseElement();
				}
				else
				{
					foreach (var g in _allGroups)
					{
						builder.OpenElement(214, "div");
						builder.AddAttribute(215, "class", "custom-control custom-checkbox");
						builder.OpenElement(216, "input");
						builder.AddAttribute(217, "type", "checkbox");
						builder.AddAttribute(218, "class", "custom-control-input");
						builder.AddAttribute(219, "id", "grp_" + g.Id);
						// The checked state comes from _checkedGroupIds, so re-rendering keeps the
						// boxes in step with the set that will be saved.
						builder.AddAttribute(220, "checked", _checkedGroupIds.Contains(g.Id));
						// For a checkbox the change event carries a bool value, and ToggleGroup
						// keeps the set in step with it.
						builder.AddAttribute(221, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => ToggleGroup(g.Id, (bool)e.Value)));
						builder.CloseElement();
						builder.OpenElement(223, "label");
						builder.AddAttribute(224, "class", "custom-control-label");
						builder.AddAttribute(225, "for", "grp_" + g.Id);
						builder.AddContent(226, g.Name);
						builder.CloseElement();
						builder.CloseElement();
					}
				}
				builder.CloseElement();

				builder.OpenElement(228, "div");
				builder.AddAttribute(229, "class", "modal-footer");
				builder.OpenElement(230, "button");
				builder.AddAttribute(231, "type", "button");
				builder.AddAttribute(232, "class", "btn btn-primary");
				// While a save is in progress the Save button is disabled, but Cancel and the
				// close button still work.
				builder.AddAttribute(233, "disabled", _groupsSaving);
				builder.AddAttribute(234, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, SaveGroups));
				builder.AddContent(235, LocalizationHelper.Localize<Index>(this, "Button_Save"));
				builder.CloseElement();
				builder.OpenElement(237, "button");
				builder.AddAttribute(238, "type", "button");
				builder.AddAttribute(239, "class", "btn btn-secondary");
				builder.AddAttribute(240, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseGroups));
				builder.AddContent(241, LocalizationHelper.Localize<Index>(this, "Button_Cancel"));
				builder.CloseElement();
				builder.CloseElement();

				builder.CloseElement();
				builder.CloseElement();
				builder.CloseElement();
				builder.AddMarkupContent(242, "<div class=\"modal-backdrop fade show\"></div>");
			}
		}
	}
}
