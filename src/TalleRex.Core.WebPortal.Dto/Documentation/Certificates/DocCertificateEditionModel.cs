/*
 * Holds a documentation certificate for editing: id and user, description, subject and alternative
 * names, the certificate bytes and their password, tags and access items, an optional expiry, an
 * authorization flag, and who created and updated it and when.
 */
using System;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Validators.Attributes;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Certificates
{
    public class DocCertificateEditionModel
    {
        public int Id { get; set; }
        public int UserId { get; set; }
        /// <summary>
        /// Only Description carries a validation attribute; Subject, SubjectAlternativeNames,
        /// Password and the three arrays just start empty rather than null.
        /// </summary>
        [LocRequired]
        public string Description { get; set; } = string.Empty;
        public string Subject { get; set; } = string.Empty;
        public string SubjectAlternativeNames { get; set; } = string.Empty;
        public byte[] Cert { get; set; } = Array.Empty<byte>();
        public string Password { get; set; } = string.Empty;
        public DocTag[] Tags { get; set; } = Array.Empty<DocTag>();
        public DocAccessItem[] AccessItems { get; set; } = Array.Empty<DocAccessItem>();
        public DateTime? Expires { get; set; }
        public bool IsAuthorizationRequired { get; set; }
        public string? CreatedByUsername { get; set; }
        public DateTime? CreatedDate { get; set; }
        public DateTime? UpdatedDate { get; set; }
        public string? UpdatedByUsername { get; set; }
    }
}
