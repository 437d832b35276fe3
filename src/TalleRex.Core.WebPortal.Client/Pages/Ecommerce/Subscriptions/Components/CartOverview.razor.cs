using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;

/// <summary>
/// CartOverview component
/// </summary>
public partial class CartOverview : ComponentBase
{
	/// <summary>
	/// Amount parameter
	/// </summary>
	[Parameter]
	public decimal? Amount { get; set; }

	/// <summary>
	/// Setup fee parameter
	/// </summary>
	[Parameter]
	public decimal? SetupFee { get; set; }

	/// <summary>
	/// Tax amount parameter
	/// </summary>
	[Parameter]
	public decimal? TaxAmount { get; set; }

	/// <summary>
	/// On checkout click parameter
	/// </summary>
	[Parameter]
	public EventCallback OnCheckoutClick { get; set; }

	/// <summary>
	/// On continue shopping click parameter
	/// </summary>
	[Parameter]
	public EventCallback OnContinueShoppingClick { get; set; }
}
