using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using System.Threading.Tasks;
using System;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Microsoft 365 services of organizations. Its members come with the callers that use them.
/// </summary>
public interface IMicrosoftOnlineServicesController
{
    string GetEDiscoverySearchResultFileName(string linkCode, string ipAddress);
    byte[] GetEDiscoverySearchResultChunk(string linkCode, string ipAddress, long offset, int length);
}
