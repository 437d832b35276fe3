/*
 * A feed application with name and collection, plus optional IconBase64 and RdpContents strings.
 */
namespace TalleRex.Core.WebDavPortal.Dto.Storage
{
	public class FeedAppDto
	{
		public string Name { get; set; } = "";
		public string CollectionName { get; set; } = "";
		public string? IconBase64 { get; set; }
		public string? RdpContents { get; set; }
	}
}
