/*
 * Three tabs of the certificate view: general, history and logs.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Certificates.Components;

public enum CertificateViewTab
{
    General,
    History,
    Logs,
}
