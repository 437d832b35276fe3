/*
 * Pairs a use-list flag with a list id and name that start as empty strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class MembersListItemUi
{
	public bool UseList { get; set; }

	public string ListId { get; set; } = string.Empty;

	public string ListName { get; set; } = string.Empty;
}
