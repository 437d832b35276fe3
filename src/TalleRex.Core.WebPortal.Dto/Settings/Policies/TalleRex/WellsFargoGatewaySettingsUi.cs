/*
 * Holds gateway settings: a company id, an enable switch, a selected environment, an optional test
 * payment id, production and test credential sets, and bank settings.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class WellsFargoGatewaySettingsUi
{
	public string CompanyId { get; set; } = string.Empty;

	public bool WellsFargoGwEnabled { get; set; }

	public WellsFargoGatewayEnvironments SelectedEnvironment { get; set; }

	public string? PaymentIdForTest { get; set; }

	/// <summary>
	/// None of the three nested sets is created here, so each stays null until assigned.
	/// </summary>
	public WellsFargoGatewayEnvironmentCredentialsUi ProdutionSettings { get; set; }

	public WellsFargoGatewayEnvironmentCredentialsUi TestSettings { get; set; }

	public WellsFargoGatewayBankSettingsUi BankSettings { get; set; }
}
