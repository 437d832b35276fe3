/*
 * Describes an SSL certificate through request, renewal and installation: ids, owner and site, CSR
 * and subject fields, certificate text, hash, PFX bytes and private key, plus Let's Encrypt
 * details. The Common namespace supplies the WriteOnlySecret attribute on the password, PFX and
 * private key.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Web
{
	public class SslCertificateUi
	{
		public int Id { get; set; }
		public int PreviousId { get; set; }
		public bool IsRenewal { get; set; }
		public bool Success { get; set; }
		public int UserId { get; set; }
		public int SiteId { get; set; }

		[WriteOnlySecret]
		public string Password { get; set; }

		[WriteOnlySecret]
		public byte[] Pfx { get; set; }
		public string SerialNumber { get; set; }
		/// <summary>
		/// DateTime is a value type, so unset dates read as DateTime.MinValue rather than null.
		/// </summary>
		public DateTime ExpiryDate { get; set; }
		public DateTime ValidFrom { get; set; }

		public int CsrLength { get; set; }
		public string Csr { get; set; }

		public string DistinguishedName { get; set; } // could be set based on certificate

		public string Country { get; set; }
		public string State { get; set; }
		public string City { get; set; }
		public string OrganizationUnit { get; set; }
		public string Organization { get; set; }

		/// <summary>
		/// Hash and Pfx are byte arrays that start null.
		/// </summary>
		public byte[] Hash { get; set; }
		public string Certificate { get; set; }

		[WriteOnlySecret]
		public string PrivateKey { get; set; }
		public bool Installed { get; set; }

		public string Hostname { get; set; }
		public string FriendlyName { get; set; }
		// letsecrypt specific details
		public bool IsLetsEncryptCertificate { get; set; }
		public string San { get; set; }
	}
}
