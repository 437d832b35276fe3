/*
 * Forms one row of the certificate documentation list and implements IDocumentation: id, a
 * description that starts empty, subject and alternative names, created and updated times,
 * authorization and disabled flags, an optional expiry and an access type.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Certificates
{
	public class DocCertificateRow : IDocumentation
	{
		public int Id { get; set; }
        public string Description { get; set; } = "";
        public string Subject { get; set; }
        public string SubjectAlternativeNames { get; set; }
        public DateTime CreatedDate { get; set; }
        public DateTime UpdatedDate { get; set; }
		public bool IsAuthorizationRequired { get; set; }
		public bool IsDisabled { get; set; }

		public DateTime? Expires { get; set; }
		public DocRowAccessType Access { get; set; }
	}
}
