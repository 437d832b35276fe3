/*
 * Holds subscription options: an immediate-cancel switch, optional note and invoice texts, and a
 * pre-bill day count that starts at 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class SubscriptionSettingsUi
{
	public bool ImmediateCancelAllowed { get; set; }

	public string? CancellationNote { get; set; }

	public string? InvoiceMessage { get; set; }

	public int PreBillDays { get; set; }
}
