/*
 * Counts a tenant's linked, unlinked, matchable and misconfigured extensions, with a flag for
 * whether the live PBX was reached.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxTenantExtensionStatsUi
	{
		public int LinkedCount { get; set; }
		public int UnlinkedCount { get; set; }
		public int UnlinkedMatchableCount { get; set; }
		public int MisconfiguredCount { get; set; }
		public bool LivePbxReachable { get; set; }
	}
}
