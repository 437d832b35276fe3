/*
 * Bundles subscription, payment, gateway and tax settings under one enable flag. None of the
 * nested objects is created here, so each stays null until assigned.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class SubscriptionsPolicyUi : PolicyUiBase
{
	public bool PolicyEnabled { get; set; }

	public SubscriptionSettingsUi SubscriptionSettings { get; set; }

	public SubscriptionAuthorizeSettingsUi AuthorizeSettings { get; set; }

	public WellsFargoGatewaySettingsUi WellsFargoGatewaySettings { get; set; }

	public TaxJarSettingsUi TaxJarSettings { get; set; }
}
