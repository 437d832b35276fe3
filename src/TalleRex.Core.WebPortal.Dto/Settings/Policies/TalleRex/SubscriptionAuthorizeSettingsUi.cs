/*
 * Holds payment settings: enable switches for the integration, profile import, cards and bank
 * accounts, a selected environment, separate production and sandbox credential sets, and day
 * counts before suspension.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class SubscriptionAuthorizeSettingsUi
{
	public bool AuthorizeEnabled { get; set; }

	public bool AllowExistingProfileImport { get; set; }

	public bool CreditCardEnabled { get; set; } = true;

	public bool BankAccountEnabled { get; set; } = true;

	public SubscriptionAuthorizeEnvironments SelectedEnvironment { get; set; }

	/// <summary>
	/// Not initialised, so both credential sets stay null until assigned.
	/// </summary>
	public SubscriptionAuthorizeEnvironmentUi ProductionSettings { get; set; }

	public SubscriptionAuthorizeEnvironmentUi SandboxSettings { get; set; }

	/// <summary>
	/// Both day counts start at 0, and no range is checked.
	/// </summary>
	public int DaysOverdueBeforeSuspend { get; set; }

	public int DaysOverdraftBeforeSuspend { get; set; }
}
