using System.Threading.Tasks;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.System;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// Service handed to esPasswordFilterController; its members come with the callers that use them.
/// </summary>
public partial interface IOrganizationController
{
    OrganizationO365Settings GetOrganizationO365Settings(int itemId);
    string PressDomainAccessLink(string publicLink, string ipAddress);
    Task<byte[]> PressPasswordsListAccessTokenLink(string publicLink, string ipAddress);
    Task<PasswordsListViewModel> GetPasswordsList(string publicLink, string ipAddress, string microsoftAuthSessionId = null);
    bool IsPasswordsListRequiresAuthorization(string publicLink, string ipAddress);
    Task<string> PressShowPasswordButtonAccessTokenLink(string publicLink, int passwordAccessTokenId, string ipAddress, string microsoftAuthSessionId = null);
}
