namespace TalleRex.EnterpriseServer.Base.PublicLinks;

/// <summary>
/// What a public link opens.
/// </summary>
public enum PublicLinkType
{
    PasswordView,
    DomainAccess,
    BookMeeting,
    CloudAgreement,
    PeerPasswordChange,
    ConsentApproval,
    EDiscoveryDownload,
    DiagnosticBundleDownload,
}
