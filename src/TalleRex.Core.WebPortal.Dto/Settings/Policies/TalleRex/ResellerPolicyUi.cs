/*
 * Extends the account profile policy with reseller switches: flags that hide roles, plans, add-ons
 * and menus from resellers, and flags that allow template edits, custom plans and customer
 * creation.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class ResellerPolicyUi : AccountProfilePolicyUi
{
	public bool HidePeerRolesForResellers { get; set; }

	public bool HideHostingPlansForResellers { get; set; }

	public bool HidePoliciesMenuForResellers { get; set; }

	public bool HideHostingAddOnsForResellers { get; set; }

	public bool HideSpaceAddOnsQuotaOverrideForResellers { get; set; }

	public bool AllowResellerToEditTemplate { get; set; }

	public bool AllowResellerToCreateCustomPlans { get; set; }

	public bool AllowCustomerCreation { get; set; }

	/// <summary>
	/// Like every flag in this class, starts false.
	/// </summary>
	public bool ListChildCustomersInParentCustomerLists { get; set; }
}
