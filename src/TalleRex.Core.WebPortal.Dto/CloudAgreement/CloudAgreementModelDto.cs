namespace TalleRex.Core.WebPortal.Dto.CloudAgreement;

/// <summary>
/// The Microsoft Customer Agreement page shown to a customer through its link: the agreement text, the
/// link to its PDF, and the acceptance it records.
/// </summary>
public class CloudAgreementModelDto
{
    public string AntiForgeryKey { get; set; }
    public string AgreementMessage { get; set; }
    public Uri AgreementPdfUrl { get; set; }
    public CloudAgreementAcceptanceDto Acceptance { get; set; }
}
