/*
 * Sets automation rules for user requests: auto-approve switches for create, update and disable, a
 * switch for ticket creation on approval, authorizer ids and required-field settings.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class UserAutomationIntegrationPolicyUi : PolicyUiBase
{
	public bool AutoApproveCreateUser { get; set; }

	public bool AutoApproveUpdateUser { get; set; }

	public bool AutoApproveDisableUser { get; set; }

	public bool DisableAutoCreateConnectWiseTicketOnUserRequestApproval { get; set; }

	/// <summary>
	/// Starts as an empty array rather than null.
	/// </summary>
	public int[] Authorizers { get; set; } = Array.Empty<int>();

	public CreateUserAutomationIntegrationRequiredFieldsUi RequiredFields { get; set; } = new();
}
