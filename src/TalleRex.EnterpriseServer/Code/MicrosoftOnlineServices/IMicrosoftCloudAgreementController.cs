using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using System.Threading.Tasks;
using System;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Microsoft Cloud Agreement forms, acceptance and enhanced attestation. Its members come with the callers that use them.
/// </summary>
public interface IMicrosoftCloudAgreementController
{
    byte[] GetMSCloudAgreementForm(string acceptanceId);
    CloudAgreementModel GetMSCloudAgreementModel(string acceptanceId);
    CloudAgreementModel GetMSCloudAgreementModelByCode(string linkCode);
    byte[] GetCloudAgreementPdf(string id);
    byte[] AcceptCloudAgreement(CloudAgreementAcceptance acceptance);
    Guid CreateEnhancedAttestation(string acceptanceId, string firstName, string lastName, string email, string phoneNumber);
    string GetEnhancedAttestationStatus(string acceptanceId);
    byte[] FinalizeEnhancedAttestation(CloudAgreementAcceptance acceptance);
}
