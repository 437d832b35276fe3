/*
 * Public link purposes, numbered 0 to 7 by position, so changing the order renumbers them.
 */
namespace TalleRex.Core.WebPortal.Dto.PublicLinks;

public enum PublicLinkType
{
    PasswordView,
    DomainAccess,
    BookMeeting,
    CloudAgreement,
    PeerPasswordChange,
    ConsentApproval,
    EDiscoveryDownload,
    DiagnosticBundleDownload
}
