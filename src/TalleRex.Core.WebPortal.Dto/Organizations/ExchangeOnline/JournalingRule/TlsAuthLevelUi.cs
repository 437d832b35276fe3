/*
 * TLS levels numbered 0 to 2, with None as the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.JournalingRule;

public enum TlsAuthLevelUi
{
    None = 0,
    EncryptionOnly = 1,
    CertificateValidation = 2
}
