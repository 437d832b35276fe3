namespace TalleRex.Core.WebPortal.Dto.Connectors;

/// <summary>
/// An Entra group offered as a connector access group, with the reason it cannot be used, if any.
/// </summary>
public class EntraAccessGroupCandidateUi
{
	public string GroupId { get; set; }

	public string DisplayName { get; set; }

	public EntraAccessGroupUnusableReasonUi UnusableReason { get; set; }
}
