/*
 * Result of an access group lookup: an availability value, a message that defaults to empty, and
 * candidate groups that default to an empty array.
 */
namespace TalleRex.Core.WebPortal.Dto.Connectors;

public class EntraAccessGroupCandidatesUi
{
	public EntraAccessGroupAvailabilityUi Availability { get; set; }

	public string Message { get; set; } = string.Empty;

	public EntraAccessGroupCandidateUi[] Groups { get; set; } = Array.Empty<EntraAccessGroupCandidateUi>();
}
