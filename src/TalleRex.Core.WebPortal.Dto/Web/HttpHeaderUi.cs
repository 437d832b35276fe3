/*
 * Holds one header name and value and a flag limiting it to SSL.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class HttpHeaderUi
	{
		public string Key { get; set; }
		public string Value { get; set; }
		public bool ForSSLOnly { get; set; }
	}
}
