/*
 * Pairs a profile with MFA status; Profile starts as a new AccountEdit rather than null.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Account
{
	public class CurrentUserProfileUi
	{
		public AccountEdit Profile { get; set; } = new();
		public bool MfaEnabled { get; set; }
		public string? MfaProvider { get; set; }
	}
}
