/*
 * Carries one switch for enforcing a ticket number, off by default.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class SpaceAddonsPolicyUi : PolicyUiBase
{
	public bool EnforceTicketNumber { get; set; }
}
