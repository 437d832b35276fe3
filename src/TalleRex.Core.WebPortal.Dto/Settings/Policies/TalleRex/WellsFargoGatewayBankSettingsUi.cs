/*
 * Holds a bank account description for the payment gateway: an account type, a bank name, id and
 * number that start empty, a payment format, and an address created on construction.
 */
using TalleRex.Core.WebPortal.Dto.Shared.Address;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class WellsFargoGatewayBankSettingsUi
{
	public BankAccountType BankAccountType { get; set; }

	public string BankName { get; set; } = string.Empty;

	public string BankId { get; set; } = string.Empty;

	public string BankAccountNumber { get; set; } = string.Empty;

	public PaymentFormat PaymentFormat { get; set; }

	public AddressUi Address { get; set; } = new();
}
