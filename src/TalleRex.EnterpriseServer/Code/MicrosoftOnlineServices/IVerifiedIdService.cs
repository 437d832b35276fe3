using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using System.Threading.Tasks;
using System;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Callbacks of Microsoft Entra Verified ID issuance and presentation requests. Its members come with the callers that use them.
/// </summary>
public interface IVerifiedIdService
{
    void VerifiedIdCallback(string state, string apiKey, string requestStatus);
    void VerifiedIdPresentationCallback(string state, string apiKey, string requestStatus, double? matchConfidenceScore);
}
