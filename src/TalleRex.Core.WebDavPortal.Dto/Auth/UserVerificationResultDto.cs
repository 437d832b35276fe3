/*
 * Outcome of one verification attempt; RemainingAttempts starts at 3 unless set otherwise.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
	public class UserVerificationResultDto
	{
		public bool Success { get; set; }
		public string? ErrorMessage { get; set; }
		public bool IsComplete { get; set; }
		public int RemainingAttempts { get; set; } = 3;
	}
}
