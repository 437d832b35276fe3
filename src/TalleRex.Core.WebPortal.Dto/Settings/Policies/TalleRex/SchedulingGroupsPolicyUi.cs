/*
 * Adds no members, so it carries only what PolicyUiBase defines.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class SchedulingGroupsPolicyUi : PolicyUiBase
{
}
