/*
 * Wraps a single IP address string.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebIpSecurityAddressUi
	{
		public string IpAddress { get; set; }
	}
}
