/*
 * A presentation status with an optional URL and numeric expiry, both null until set.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Auth
{
	public class VerifiedIdPresentationDto
	{
		public VerifiedIdPresentationStatusUi Status { get; set; }
		public string? Url { get; set; }
		public long? Expiry { get; set; }
	}
}
