/*
 * Backs a Blazor editor bound two-way to an Azure CSP policy model, and builds a localized Yes/No
 * option list once at initialization for its dropdowns.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Azure
{
	public partial class AzureBillingPolicyEditor : ComponentBase
	{
		[Parameter] public AzureCspPolicyUi Model { get; set; }
		[Parameter] public EventCallback<AzureCspPolicyUi> ModelChanged { get; set; }

		/// <summary>
		/// Option list where value 1 means Yes and 2 means No, not a boolean.
		/// </summary>
		IEnumerable<DropdownItem<int>> _alertYesNo;

		protected override Task OnInitializedAsync()
		{
			// Labels are localized against this component type.
			_alertYesNo = [
				new DropdownItem<int>(1, LocalizationHelper.Localize<AzureBillingPolicyEditor>(this, "Yes")),
				new DropdownItem<int>(2, LocalizationHelper.Localize<AzureBillingPolicyEditor>(this, "No"))
			];

			return base.OnInitializedAsync();
		}
	}
}
