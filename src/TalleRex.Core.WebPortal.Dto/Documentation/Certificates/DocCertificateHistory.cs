/*
 * Describes one version of a certificate: version text, nullable updated, created, not-before and
 * expiry times, a nullable enabled flag and a recovery level string.
 */
using System;

namespace TalleRex.Core.WebPortal.Dto.Documentation.Certificates
{
    public class DocCertificateHistory
    {
        public string Version { get; set; }
        public DateTime? Updated { get; set; }
        public bool? Enabled { get; set; }
        public DateTime? Expires { get; set; }
        public DateTime? Created { get; set; }
        public DateTime? NotBefore { get; set; }
        public string RecoveryLevel { get; set; }
    }
}
