/*
 * Describes a stored certificate for a service by file name, issuer, expiry text and SanName, with
 * Hash and Content marked WriteOnlySecret.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Servers;

public class CertificateEntryUi
{
    [WriteOnlySecret]
    public string Hash { get; set; }
    public int Id { get; set; }
    public int ServiceId { get; set; }
    public string FileName { get; set; }
    [WriteOnlySecret]
    public string Content { get; set; }
    public string IssuedBy { get; set; }

    public string ExpiryDate { get; set; }

    public string SanName { get; set; }
}
