namespace TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;

/// <summary>
/// What the Microsoft Cloud Agreement page shows: the agreement text and PDF link, the
/// anti-forgery key of the form, and the acceptance so far.
/// </summary>
public class CloudAgreementModel
{
    public string AntiForgeryKey { get; set; }
    public string AgreementMessage { get; set; }
    public string AgreementPdfUrl { get; set; }
    public CloudAgreementAcceptance Acceptance { get; set; }
}
