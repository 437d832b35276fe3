/*
 * Result of reissuing a restore code: validity, whether this was the last attempt, and the new
 * code.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
	public class ReissueRestoreCodeResultUi
	{
		public bool IsLastAttempt { get; set; }
		public bool IsValid { get; set; }
		public string? NewCode { get; set; }
	}
}
