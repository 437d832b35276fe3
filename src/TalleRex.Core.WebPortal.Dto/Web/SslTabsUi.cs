namespace TalleRex.Core.WebPortal.Dto.Web;

/// <summary>
/// Values index the certificate page tabs; renumbering moves which tab a stored value opens.
/// </summary>
public enum SslTabsUi
{
    /// <summary>
    /// Certificate installed on the system
    /// </summary>
    InstalledCertificate = 0,

    /// <summary>
    /// Install a new certificate
    /// </summary>
    NewCertificate = 1,

    /// <summary>
    /// Generate request for a certificate renewal
    /// </summary>
    GenerateRenewalRequest = 2,

    /// <summary>
    /// Whether a request (renewal or new) is pending
    /// </summary>
    PendingRequest = 3,

    /// <summary>
    /// Generate a new request for a new certificate
    /// </summary>
    GenerateRequest = 4,

    /// <summary>
    /// Install Let's Encrypt certificate
    /// </summary>
    InstallLetsEncryptCertificate = 5,

    /// <summary>
    /// Import a certificate (shown only while selected)
    /// </summary>
    ImportCertificate = 6
}
