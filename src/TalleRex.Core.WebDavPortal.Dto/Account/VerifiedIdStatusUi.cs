/*
 * Couples a credential status with an optional issue time, URL, PIN code and numeric expiry, each
 * null until set.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Account
{
	public class VerifiedIdStatusUi
	{
		public VerifiedIdCredentialStatusUi Status { get; set; }
		public DateTimeOffset? IssuedOn { get; set; }
		public string? Url { get; set; }
		public string? PinCode { get; set; }
		public long? Expiry { get; set; }
	}
}
