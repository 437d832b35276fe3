/*
 * Identifies a website's certificate by serial number and carries an export password with its
 * confirmation.
 */
namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class SslCertificateExportSettings
	{
		public int WebsiteId { get; set; }
		public string CertSerialNumber { get; set; }
		public string CertPassword { get; set; }
		public string CertConfirmPassword { get; set; }
	}
}
