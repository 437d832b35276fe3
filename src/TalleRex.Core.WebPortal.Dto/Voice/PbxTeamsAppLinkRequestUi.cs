/*
 * Carries a client id and client secret pair, both starting as empty strings.
 */
namespace TalleRex.Core.WebPortal.Dto.Voice
{
	public class PbxTeamsAppLinkRequestUi
	{
		public string ClientId { get; set; } = string.Empty;
		public string ClientSecret { get; set; } = string.Empty;
	}
}
