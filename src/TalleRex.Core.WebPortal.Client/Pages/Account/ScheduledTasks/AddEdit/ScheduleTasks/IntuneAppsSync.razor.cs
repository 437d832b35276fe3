/*
 * Provides the settings editor for one scheduled task type, whose only setting is an organization
 * id. On initialization it loads all organizations into a searchable single-choice dropdown, with
 * an "All" entry of value "0" listed first. The selected id lives in _orgItemId: SetParameters
 * fills it from the ORG_ITEM_ID parameter, the dropdown's change callback overwrites it, and
 * GetParameters returns it as the sole parameter, so the id last chosen in the dropdown is what
 * gets handed back.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class IntuneAppsSync : ScheduleTaskBase {
	/// <summary>
	/// Key under which SetParameters reads and GetParameters writes the selected organization id;
	/// both must use the same key for a saved choice to come back on edit.
	/// </summary>
	private const string OrgItemId = "ORG_ITEM_ID";

	[Inject]
	private MenuSingleton Menu { get; set; }
	
	[Inject]
	private IJSRuntime JS { get; set; }
	
	[Inject]
	private IOrganizationController OrganizationController { get; set; }

	public override string TaskId => "SCHEDULE_TASK_INTUNE_APPS_SYNC";


	/// <summary>
	/// Selected organization id, where 0 matches the "All" entry; being an int field it also starts
	/// at 0, so "All" is shown until a parameter is set.
	/// </summary>
	private int _orgItemId;

	/// <summary>
	/// Dropdown entries, null until OnInitializedAsync assigns them.
	/// </summary>
	private Select2Item[] _orgs;

	protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder) {
		__builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabel>(0);
		__builder.AddComponentParameter(1, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<IntuneAppsSync>(this, "Organization", (string)null)));
		__builder.AddAttribute(2, "ChildContent", (System.MulticastDelegate)new Microsoft.AspNetCore.Components.RenderFragment((__builder2) => {
			__builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<int>>(3);
			__builder2.AddComponentParameter(4, "Class", (object)"styled-as-input");
			__builder2.AddComponentParameter(5, "Items", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Collections.Generic.IReadOnlyList<TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<int>>>(TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItemExtensions.ToDropdownSelectorItems<int>((System.Collections.Generic.IEnumerable<TalleRex.Core.WebPortal.Components.FormControls.Select2.Select2Item>)this._orgs)));
			__builder2.AddComponentParameter(6, "Multiple", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(false));
			__builder2.AddComponentParameter(7, "ShowSearch", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
			__builder2.AddComponentParameter(8, "SelectedValue", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(this._orgItemId));
			// Writes each choice straight into _orgItemId, so GetParameters sees the latest
			// selection with no further step.
			__builder2.AddComponentParameter(9, "SelectedValueChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>((object)this, __value => {
				this._orgItemId = __value;
				return;
			}, this._orgItemId))));
			__builder2.CloseComponent();
		}
		));
		__builder.CloseComponent();

	}
	#pragma warning restore 1998

	protected override async System.Threading.Tasks.Task OnInitializedAsync() {
		OrganizationUi[] orgs = await OrganizationController.GetAllOrganizations();

		List<Select2Item> orgItems = new List<Select2Item>();
		
		// Added before the loaded organizations so "All" always heads the list.
		orgItems.Add(new Select2Item("0", LocalizationHelper.Localize<IntuneAppsSync>(this, "All")));
		
		// Drops the organization with Id 1 and any with a null or empty name; for example, ids 1,
		// 2 and 3 where 3 has an empty name yield only "All" and 2.
		orgItems.AddRange(orgs
			.Where(x => x.Id != 1 && !string.IsNullOrEmpty(x.Name))
			.Select(x => new Select2Item(x.Id.ToString(), x.Name ?? "")));

		_orgs = orgItems.ToArray();

		await base.OnInitializedAsync();
	}

	public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters) {
		base.SetParameters(parameters);

		// Runs after the base call; StateHasChanged then redraws the dropdown with the restored id
		// selected.
		_orgItemId = SetIntegerParameter(OrgItemId);

		StateHasChanged();
	}


	public override ScheduleTaskParameterInfoUi[] GetParameters() {
		ScheduleTaskParameterInfoUi organizationNameOrItemId = GetParameter(_orgItemId, OrgItemId);

		// A one-element array, since the organization id is this task's only parameter.
		return new[] { organizationNameOrItemId };
	}
}
