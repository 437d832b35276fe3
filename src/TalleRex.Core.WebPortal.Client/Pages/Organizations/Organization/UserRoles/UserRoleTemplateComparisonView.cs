/*
 * Shows how an organization's user role compares with the template it was applied from, loading
 * the comparison through the user roles controller for OrgItemId and UserRoleId.
 * OnParametersSetAsync starts LoadAsync whenever UserRoleId differs from the last loaded id, and
 * LoadAsync fills _comparison and _identicalCount and re-renders. BuildRenderTree then draws a
 * spinner, an error with a retry button, or the summary badges, a hint, an optional checkbox and a
 * table. The table pulls rows through GetVisibleRows, which filters on _showIdentical.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles;

public class UserRoleTemplateComparisonView : ComponentBase
{
	[Inject]
	private IJSRuntime Js { get; set; } = null!;

	[Inject]
	private IStringLocalizer<UserRoleTemplateComparisonView> L { get; set; } = null!;

	[Inject]
	private IUserRolesController UserRolesController { get; set; } = null!;

	[Parameter]
	public int OrgItemId { get; set; }

	[Parameter]
	public int UserRoleId { get; set; }

	/// <summary>
	/// Null both before the first load finishes and after a failed load; once loading ends, null is
	/// what selects the error view.
	/// </summary>
	private UserRoleTemplateComparisonUi? _comparison;
	private bool _isLoading;
	private bool _showIdentical;
	/// <summary>
	/// Counted once per load, so the checkbox label and its visibility do not change between loads.
	/// </summary>
	private int _identicalCount;

	// Tracks the UserRoleId we already loaded, so the comparison re-loads when it changes.
	private int _loadedUserRoleId = -1;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// While loading, only the spinner is rendered; nothing from a previous comparison is
		// shown.
		if (_isLoading)
		{
			builder.OpenComponent<Spinner>(0);
			builder.AddComponentParameter(1, "DisplayLabel", true);
			builder.CloseComponent();
			return;
		}

		if (_comparison is null)
		{
			builder.OpenComponent<Alert>(2);
			builder.AddComponentParameter(3, "Style", AlertStyle.Danger);
			builder.AddAttribute(4, "ChildContent", (RenderFragment)(content => content.AddContent(5, L["LoadFailed"].Value)));
			builder.CloseComponent();

			// Retry calls LoadAsync directly, so it reloads the same OrgItemId and UserRoleId.
			builder.OpenComponent<Button>(6);
			builder.AddComponentParameter(7, "Style", ButtonStyle.Link);
			builder.AddComponentParameter(8, "OnClick", EventCallback.Factory.Create(this, LoadAsync));
			builder.AddAttribute(9, "ChildContent", (RenderFragment)(content => content.AddContent(10, L["Retry"].Value)));
			builder.CloseComponent();
			return;
		}

		builder.OpenElement(11, "div");
		builder.AddAttribute(12, "class", "mb-2");

		builder.OpenElement(13, "div");
		builder.OpenElement(14, "span");
		builder.AddAttribute(15, "class", "text-muted");
		builder.AddContent(16, L["Template"].Value);
		builder.AddContent(17, ":");
		builder.CloseElement();
		builder.AddContent(18, " ");
		builder.AddContent(19, string.IsNullOrEmpty(_comparison.TemplateName) ? L["Unknown"].Value : _comparison.TemplateName);
		builder.CloseElement();

		builder.OpenElement(20, "div");
		builder.OpenElement(21, "span");
		builder.AddAttribute(22, "class", "text-muted");
		builder.AddContent(23, L["Applied"].Value);
		builder.AddContent(24, ":");
		builder.CloseElement();
		builder.AddContent(25, " ");
		// Converts to local time and uses the short "g" date/time pattern of the current culture;
		// a missing date shows the Unknown text.
		builder.AddContent(26, _comparison.TemplateAppliedDate?.ToLocalTime().ToString("g") ?? L["Unknown"].Value);
		builder.CloseElement();

		builder.OpenElement(27, "div");
		builder.AddAttribute(28, "class", "mt-2");
		if (_comparison.MatchesTemplate)
		{
			builder.OpenElement(29, "span");
			builder.AddAttribute(30, "class", "badge badge-success");
			builder.AddContent(31, L["State_Matches"].Value);
			builder.CloseElement();
		}
		else
		{
			builder.OpenElement(32, "span");
			builder.AddAttribute(33, "class", "badge badge-warning");
			builder.AddContent(34, GetDifferencesText());
			builder.CloseElement();

			if (_comparison.HasLocalChanges)
			{
				builder.OpenElement(35, "span");
				builder.AddAttribute(36, "class", "badge badge-info ml-1");
				builder.AddAttribute(37, "title", L["State_LocalChanges_Tooltip"].Value);
				builder.AddContent(38, L["State_LocalChanges"].Value);
				builder.CloseElement();
			}
		}
		builder.CloseElement();

		builder.CloseElement();

		// Exactly one hint is shown: a note when the role matches, a warning when it has local
		// changes, otherwise an info alert.
		if (_comparison.MatchesTemplate)
		{
			builder.OpenComponent<Note>(39);
			builder.AddComponentParameter(40, "Text", L["Hint_Matches"].Value);
			builder.AddComponentParameter(41, "Class", "d-block mb-2");
			builder.CloseComponent();
		}
		else if (_comparison.HasLocalChanges)
		{
			builder.OpenComponent<Alert>(42);
			builder.AddComponentParameter(43, "Style", AlertStyle.Warning);
			builder.AddAttribute(44, "ChildContent", (RenderFragment)(content => content.AddContent(45, L["Hint_LocalChanges"].Value)));
			builder.CloseComponent();
		}
		else
		{
			builder.OpenComponent<Alert>(46);
			builder.AddComponentParameter(47, "Style", AlertStyle.Info);
			builder.AddAttribute(48, "ChildContent", (RenderFragment)(content => content.AddContent(49, L["Hint_WillUpdate"].Value)));
			builder.CloseComponent();
		}

		// The checkbox appears only when at least one row is Identical. Its callback sets
		// _showIdentical, and the event re-renders this component.
		if (_identicalCount > 0)
		{
			builder.OpenComponent<CheckBox>(50);
			builder.AddComponentParameter(51, "Label", this.LocalizeFormat("ShowIdentical", _identicalCount));
			builder.AddComponentParameter(52, "Class", "selection-control-field mb-2");
			builder.AddComponentParameter(53, "Checked", _showIdentical);
			builder.AddComponentParameter(54, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _showIdentical = value));
			builder.CloseComponent();
		}

		builder.OpenComponent<SimpleTable<UserRoleComparisonRowUi>>(55);
		builder.AddComponentParameter(56, "ShowInPanel", false);
		builder.AddComponentParameter(57, "ShowColumnVisibility", false);
		builder.AddComponentParameter(58, "ShowPageSize", false);
		builder.AddComponentParameter(59, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size100);
		// Rows.Count is the unfiltered count, so an empty table with rows present means every row
		// was a hidden Identical one; that case shows NoDifferences rather than NoSettings.
		builder.AddComponentParameter(60, "EmptyTableText", _comparison.Rows.Count == 0 ? L["NoSettings"].Value : L["NoDifferences"].Value);
		// The delegate reads _showIdentical when the table calls it, so it returns whatever filter
		// is current at that moment.
		builder.AddComponentParameter(61, "Data", new Func<Task<UserRoleComparisonRowUi[]>>(() => Task.FromResult(GetVisibleRows())));
		builder.AddAttribute(62, "Columns", (RenderFragment)(columns =>
		{
			columns.OpenComponent<SimpleColumn<UserRoleComparisonRowUi>>(63);
			columns.AddComponentParameter(64, "For", (Expression<Func<UserRoleComparisonRowUi, object>>)(x => x.Label));
			columns.AddComponentParameter(65, "Width", (int?)34);
			columns.AddComponentParameter(66, "WidthUnit", SizeUnit.Percent);
			columns.AddAttribute(67, "ChildContent", (RenderFragment<UserRoleComparisonRowUi>)(row => cell =>
			{
				// For item kinds, the label is prefixed with the localized kind name, for example
				// "Kind: Label".
				if (IsItemKind(row.Kind))
				{
					cell.OpenElement(68, "span");
					cell.AddAttribute(69, "class", "text-muted small");
					cell.AddContent(70, row.Kind.Localize());
					cell.AddContent(71, ":");
					cell.CloseElement();
				}
				cell.AddContent(72, row.Label);
			}));
			columns.CloseComponent();

			columns.OpenComponent<SimpleColumn<UserRoleComparisonRowUi>>(73);
			columns.AddComponentParameter(74, "For", (Expression<Func<UserRoleComparisonRowUi, object>>)(x => x.TemplateValue));
			columns.AddAttribute(75, "ChildContent", (RenderFragment<UserRoleComparisonRowUi>)(row => cell =>
				cell.AddContent(76, RenderValue(row, row.TemplateValue))));
			columns.CloseComponent();

			columns.OpenComponent<SimpleColumn<UserRoleComparisonRowUi>>(77);
			columns.AddComponentParameter(78, "For", (Expression<Func<UserRoleComparisonRowUi, object>>)(x => x.OrganizationValue));
			columns.AddAttribute(79, "ChildContent", (RenderFragment<UserRoleComparisonRowUi>)(row => cell =>
				cell.AddContent(80, RenderValue(row, row.OrganizationValue))));
			columns.CloseComponent();

			columns.OpenComponent<SimpleColumn<UserRoleComparisonRowUi>>(81);
			columns.AddComponentParameter(82, "For", (Expression<Func<UserRoleComparisonRowUi, object>>)(x => x.Status));
			columns.AddComponentParameter(83, "Width", (int?)230);
			columns.AddAttribute(84, "ChildContent", (RenderFragment<UserRoleComparisonRowUi>)(row => cell =>
			{
				cell.OpenElement(85, "span");
				cell.AddAttribute(86, "class", "badge " + GetStatusClass(row.Status));
				cell.AddAttribute(87, "title", GetStatusHint(row));
				cell.AddContent(88, row.Status.Localize());
				cell.CloseElement();

				// The reason text is shown under the badge only for Incompatible rows that have a
				// non-blank reason.
				if (row.Status == UserRoleComparisonStatusUi.Incompatible && !string.IsNullOrWhiteSpace(row.Reason))
				{
					cell.OpenElement(89, "div");
					cell.AddAttribute(90, "class", "small text-muted mt-1");
					cell.AddContent(91, row.Reason);
					cell.CloseElement();
				}
			}));
			columns.CloseComponent();
		}));
		// The key changes whenever the checkbox is toggled, so Blazor disposes the table and
		// creates a new one, and the new table fetches Data again with the new filter.
		builder.SetKey(_showIdentical);
		builder.CloseComponent();
	}

	protected override async Task OnParametersSetAsync()
	{
		// An OrgItemId change alone does not start a load; only UserRoleId is compared.
		if (UserRoleId != _loadedUserRoleId)
		{
			await LoadAsync();
		}
	}

	private async Task LoadAsync()
	{
		// A call made while a load is running returns here. A newer UserRoleId is picked up by the
		// check at the end of the running load.
		if (_isLoading)
		{
			return;
		}

		_isLoading = true;
		// Recorded before the await so that the trailing check compares against the id this load
		// actually fetched.
		_loadedUserRoleId = UserRoleId;
		// Identical rows are hidden again after every load.
		_showIdentical = false;
		// Renders the spinner before the first await.
		StateHasChanged();

		try
		{
			_comparison = await UserRolesController.GetUserRoleTemplateComparison(OrgItemId, UserRoleId);
			// For example, rows with statuses Identical, Identical and Incompatible give a count
			// of 2.
			_identicalCount = _comparison.Rows.Count(r => r.Status == UserRoleComparisonStatusUi.Identical);
		}
		catch (Exception e)
		{
			// On failure the state is cleared so that the error view and retry button are
			// rendered, and the exception is shown as a toast.
			_comparison = null;
			_identicalCount = 0;
			await ErrorHelper.ToastError(Js, e);
		}
		finally
		{
			_isLoading = false;
			StateHasChanged();
		}

		// A UserRoleId that changed while this load was running is loaded now.
		if (UserRoleId != _loadedUserRoleId)
		{
			await LoadAsync();
		}
	}

	/// <summary>
	/// With _showIdentical false, rows Identical, OnlyApplied and Incompatible give two rows; with
	/// it true, all three rows are returned.
	/// </summary>
	private UserRoleComparisonRowUi[] GetVisibleRows()
	{
		if (_comparison is null)
		{
			return [];
		}

		return _comparison.Rows
			.Where(r => _showIdentical || r.Status != UserRoleComparisonStatusUi.Identical)
			.ToArray();
	}

	private string GetDifferencesText()
	{
		// Only called from the non-matching branch, where _comparison has already been checked for
		// null.
		var count = _comparison!.DifferencesCount;

		// 0 or a negative count gives the generic text, 1 gives the singular text, and 3 gives the
		// formatted text with 3.
		return count switch
		{
			<= 0 => L["State_Differs"].Value,
			1 => L["State_Differences_One"].Value,
			_ => this.LocalizeFormat("State_Differences", count)
		};
	}

	/// <summary>
	/// Every kind except these two counts as an item kind. Item kinds get a kind prefix in the
	/// label column and a check icon as their value.
	/// </summary>
	private static bool IsItemKind(UserRoleSettingKindUi kind) =>
		kind is not UserRoleSettingKindUi.ActionsRestrictedForPerformers
			and not UserRoleSettingKindUi.Agreements;

	/// <summary>
	/// A null value shows NoValue. An item kind shows a check icon with the value as its tooltip.
	/// ActionsRestrictedForPerformers maps "True" (any case) to Yes and anything else to No. All
	/// other kinds print the value as is.
	/// </summary>
	private RenderFragment RenderValue(UserRoleComparisonRowUi row, string? value) => __builder =>
	{
		if (value is null)
		{
			__builder.OpenElement(0, "span");
			__builder.AddAttribute(1, "class", "text-muted");
			__builder.AddContent(2, L["NoValue"].Value);
			__builder.CloseElement();
		}
		else if (IsItemKind(row.Kind))
		{
			__builder.OpenElement(3, "i");
			__builder.AddAttribute(4, "class", "brilalin-check text-success");
			__builder.AddAttribute(5, "title", value);
			__builder.CloseElement();
		}
		else if (row.Kind == UserRoleSettingKindUi.ActionsRestrictedForPerformers)
		{
			__builder.AddContent(6, value.Equals("True", StringComparison.OrdinalIgnoreCase) ? L["Yes"].Value : L["No"].Value);
		}
		else
		{
			__builder.AddContent(7, value);
		}
	};

	/// <summary>
	/// OnlyApplied, Incompatible and Identical have their own classes; any other status falls back
	/// to the warning badge.
	/// </summary>
	private static string GetStatusClass(UserRoleComparisonStatusUi status) => status switch
	{
		UserRoleComparisonStatusUi.Identical => "badge-secondary",
		UserRoleComparisonStatusUi.OnlyApplied => "badge-info",
		UserRoleComparisonStatusUi.Incompatible => "badge-danger",
		_ => "badge-warning"
	};

	/// <summary>
	/// Incompatible rows with a reason use that reason as the tooltip. Other rows look up a key
	/// built from the enum name, for example Identical gives "StatusHint_Identical".
	/// </summary>
	private string GetStatusHint(UserRoleComparisonRowUi row) =>
		row.Status == UserRoleComparisonStatusUi.Incompatible && !string.IsNullOrWhiteSpace(row.Reason)
			? row.Reason
			: L[$"StatusHint_{row.Status}"].Value;
}
