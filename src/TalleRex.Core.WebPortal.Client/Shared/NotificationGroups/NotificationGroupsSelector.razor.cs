/*
 * Renders a searchable notification-group dropdown, with single or multiple selection, but only
 * for users who may view messaging and notification settings. On initialization it checks that
 * permission, fetches groups from the controller unless the parent supplied some, and turns them
 * into sorted dropdown items. BuildRenderTree then emits one of two DropdownSelector setups
 * depending on Multiple. Both routes report selection changes through SetSelectedValues, which
 * stores the new array and raises SelectedValuesChanged for two-way binding. Items are rebuilt
 * only at initialization and in Reload, so later changes to the group parameters appear only after
 * Reload is called.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;

public class NotificationGroupsSelector : ComponentBase
{
	[Inject] private INotificationGroupsController NotificationGroupsController { get; set; } = null!;
	[Inject] private MenuSingleton Menu { get; set; } = null!;
	[Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;

	[Parameter] public int[] SelectedValues { get; set; } = [];

	[Parameter] public NotificationGroupUi[] NotificationGroups { get; set; } = [];

	[Parameter] public bool IncludeGlobal { get; set; } = false;
	[Parameter] public IEnumerable<NotificationGroupUi>? DisabledNotificationGroups { get; set; }

	[Parameter] public bool AllowClear { get; set; } = true;

	[Parameter] public bool Multiple { get; set; }
	[Parameter] public EventCallback<int[]> SelectedValuesChanged { get; set; }

	[Parameter] public string? Class { get; set; }

	[Parameter] public bool Disabled { get; set; } = false;

	/// <summary>
	/// Starts true, so a render before the permission check finishes shows the dropdown with no
	/// items; once it is false, BuildRenderTree emits nothing.
	/// </summary>
	private bool _hasAccess = true;

	/// <summary>
	/// Always keeps the base class and appends the caller's classes, e.g. Class "w-100" gives
	/// "styled-as-input w-100".
	/// </summary>
	private string TriggerClass =>
		string.IsNullOrWhiteSpace(Class)
			? "styled-as-input"
			: $"styled-as-input {Class}";

	private string? Placeholder =>
		LocalizationHelper.Localize<NotificationGroupsSelector>(
			this,
			Multiple
				? "PlaceHolder.Multiple"
				: "PlaceHolder.One");

	private DropdownSelectorItem<int>[] _items = [];

	protected override async Task OnInitializedAsync()
	{
		var currentUser = await AuthStateProvider.GetCurrentUser();
		_hasAccess = AuthHelper.HasPermission(
			currentUser,
			PeerPerm.Settings_MessagingAndNotifications,
			RoleAccessTypeUi.View);

		if (!_hasAccess)
		{
			return;
		}

		// Groups from the parent take precedence, and an empty array counts as none supplied, so
		// it also triggers a fetch.
		if (NotificationGroups == null || NotificationGroups.Length == 0)
		{
			NotificationGroups = await GetNotificationGroups();
		}

		Reload();

		await base.OnInitializedAsync();
	}

	public void Reload()
	{
		// Materialized once so the caller's sequence is not enumerated again for every group
		// below.
		var disabled = DisabledNotificationGroups?.ToArray() ?? [];


		// A group is disabled when its Id matches any disabled group, and a null name becomes an
		// empty label. Sorting ignores case under the current culture, e.g. "beta", "Alpha" become
		// "Alpha", "beta".
		_items = (NotificationGroups ?? [])
			.Select(group => new DropdownSelectorItem<int>(
				group.Id,
				group.Name ?? string.Empty,
				disabled.Any(disabledGroup => disabledGroup.Id == group.Id)))
			.OrderBy(item => item.Label, StringComparer.CurrentCultureIgnoreCase)
			.ToArray();
	}

	/// <summary>
	/// Takes the user id from the menu defaults rather than the auth state, and passes
	/// IncludeGlobal through to the controller.
	/// </summary>
	private async Task<NotificationGroupUi[]> GetNotificationGroups()
	{
		var curUser = await Menu.Defaults.Value;
		var userId = curUser.UserId;
		var groups = await NotificationGroupsController.GetAllNotificationGroupsForSending(userId, IncludeGlobal);
		return groups.Data.ToArray();
	}

	private Task OnSelectedValuesChanged(IReadOnlyList<int> values) => SetSelectedValues(values.ToArray());

	/// <summary>
	/// In single mode 0 means nothing is selected, e.g. after a clear, and gives an empty array.
	/// Any other value gives a one-element array, so a group with Id 0 cannot be reported as
	/// selected.
	/// </summary>
	private Task OnSelectedValueChanged(int value) =>
		SetSelectedValues(value == 0 ? [] : [value]);

	private async Task SetSelectedValues(int[] values)
	{

		// Stored locally before the callback so that a render before the parent rebinds already
		// shows the new selection.
		SelectedValues = values;

		await SelectedValuesChanged.InvokeAsync(SelectedValues);

	}

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		if (!_hasAccess)
		{
			return;
		}

		// Guards against a parent binding null to the parameter.
		var selectedValues = SelectedValues ?? [];

		// The branches use separate sequence ranges, 0–9 and 10–18, so the diffing treats a change
		// of Multiple as a different component rather than patching parameters.
		if (Multiple)
		{
			builder.OpenComponent<DropdownSelector<int>>(0);
			builder.AddComponentParameter(1, "Class", TriggerClass);
			builder.AddComponentParameter(2, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_items);
			builder.AddComponentParameter(3, "Multiple", true);
			builder.AddComponentParameter(4, "SelectedValues", (IReadOnlyList<int>)selectedValues);
			builder.AddComponentParameter(5, "SelectedValuesChanged", EventCallback.Factory.Create<IReadOnlyList<int>>(this, OnSelectedValuesChanged));
			builder.AddComponentParameter(6, "DefaultLabel", Placeholder);
			builder.AddComponentParameter(7, "ShowSearch", true);
			builder.AddComponentParameter(8, "AllowClear", AllowClear);
			builder.AddComponentParameter(9, "Disabled", Disabled);
			builder.CloseComponent();
			return;
		}

		builder.OpenComponent<DropdownSelector<int>>(10);
		builder.AddComponentParameter(11, "Class", TriggerClass);
		builder.AddComponentParameter(12, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_items);
		// With no selection FirstOrDefault yields 0, which fits the 0-means-none rule in
		// OnSelectedValueChanged.
		builder.AddComponentParameter(13, "SelectedValue", selectedValues.FirstOrDefault());
		builder.AddComponentParameter(14, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, OnSelectedValueChanged));
		builder.AddComponentParameter(15, "DefaultLabel", Placeholder);
		builder.AddComponentParameter(16, "ShowSearch", true);
		builder.AddComponentParameter(17, "AllowClear", AllowClear);
		builder.AddComponentParameter(18, "Disabled", Disabled);
		builder.CloseComponent();
	}
}
