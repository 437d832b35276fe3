using TalleRex.EnterpriseServer.Base.AutomationIntegration;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// The members that the automation integration (esAutomationIntegrationActions) calls: queuing user
/// requests and the lookup lists offered to automation clients.
/// </summary>
public partial interface IOrganizationController
{
    Task<Result<int>> AddUpdateUserRequest(UpdateActiveUserRequestData data);
    Task<Result<int>> AddDisableUserRequest(DisableActiveUserRequestData data);
    IEnumerable<LookupItem<int>> GetOrganizationsLookup();
    IEnumerable<LookupItem<int>> GetLocationsLookup(int orgId);
    IEnumerable<LookupItem<int>> GetServiceLevelsLookup(int orgId);
    IEnumerable<LookupItem<int>> GetDisclaimersLookup(int orgId);
    IEnumerable<LookupItem<int>> GetEmailSignaturesLookup(int orgId);
    IEnumerable<LookupItem<int>> GetDeviceProfilesLookup(int orgId);
    IEnumerable<LookupItem<int>> GetOrgUsersLookup(int orgId);
    IEnumerable<LookupItem<string>> GetOrgDomainsLookup(int orgId);
    IEnumerable<LookupItem<string>> GetQuotedOffersLookup(int orgId);
    Task<IEnumerable<LookupItem<int>>> GetCountriesLookup();
    Task<IEnumerable<LookupItem<string>>> GetStatesLookup(int countryId);
}
