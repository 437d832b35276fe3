/*
 * Holds one pointer row: domain id and name, SSL and instant-alias flags, and a certificate that
 * starts null.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class WebsitePointerRow
	{
		public int DomainId { get; set; }
		public string WebsiteDomain { get; set; }
		public bool IsSslInstalled { get; set; }
		public bool IsInstantAlias { get; set; }
		public SslCertificateUi SslCertificate { get; set; }
	}
}
