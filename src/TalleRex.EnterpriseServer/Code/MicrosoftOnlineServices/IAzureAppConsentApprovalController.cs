using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using System.Threading.Tasks;
using System;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Approval of Azure app consent requests through a link. Its members come with the callers that use them.
/// </summary>
public interface IAzureAppConsentApprovalController
{
    Task<AzureAppConsentApprovalRequestInfo> GetConsentApprovalByLink(string linkCode, string ipAddress);
    string DecideConsentByLink(string linkCode, bool approve, string comment, string ipAddress);
}
