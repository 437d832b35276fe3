/*
 * Pairs a website id with a domain id and host name.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebsitePointerAddSettingsUi
	{
		public int WebsiteId { get; set; }
		public int DomainId { get; set; }
		public string HostName { get; set; }
	}
}
