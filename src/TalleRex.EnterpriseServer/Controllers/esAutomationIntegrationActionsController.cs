using TalleRex.EnterpriseServer.Base.AutomationIntegration;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.EnterpriseServer.Code.HostedSolution;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esAutomationIntegrationActions: passes each call on to the organization controller, with the
/// arguments as given.
/// </summary>
public class esAutomationIntegrationActionsController
{
    private readonly IOrganizationController _organizationController;

    public esAutomationIntegrationActionsController(IOrganizationController organizationController)
    {
        _organizationController = organizationController;
    }

    public Task<Result<int>> AddCreateUserRequest(CreateActiveUserRequestData data) => _organizationController.AddCreateUserRequest(data);

    public Task<Result<int>> AddUpdateUserRequest(UpdateActiveUserRequestData data) => _organizationController.AddUpdateUserRequest(data);

    public Task<Result<int>> AddDisableUserRequest(DisableActiveUserRequestData data) => _organizationController.AddDisableUserRequest(data);

    public IEnumerable<LookupItem<int>> GetOrganizationsLookup() => _organizationController.GetOrganizationsLookup();

    public IEnumerable<LookupItem<int>> GetLocationsLookup(int orgId) => _organizationController.GetLocationsLookup(orgId);

    public IEnumerable<LookupItem<int>> GetServiceLevelsLookup(int orgId) => _organizationController.GetServiceLevelsLookup(orgId);

    public IEnumerable<LookupItem<int>> GetDisclaimersLookup(int orgId) => _organizationController.GetDisclaimersLookup(orgId);

    public IEnumerable<LookupItem<int>> GetEmailSignaturesLookup(int orgId) => _organizationController.GetEmailSignaturesLookup(orgId);

    public IEnumerable<LookupItem<int>> GetDeviceProfilesLookup(int orgId) => _organizationController.GetDeviceProfilesLookup(orgId);

    public IEnumerable<LookupItem<int>> GetOrgUsersLookup(int orgId) => _organizationController.GetOrgUsersLookup(orgId);

    public IEnumerable<LookupItem<string>> GetOrgDomainsLookup(int orgId) => _organizationController.GetOrgDomainsLookup(orgId);

    public IEnumerable<LookupItem<string>> GetQuotedOffersLookup(int orgId) => _organizationController.GetQuotedOffersLookup(orgId);

    public Task<IEnumerable<LookupItem<int>>> GetCountriesLookup() => _organizationController.GetCountriesLookup();

    public Task<IEnumerable<LookupItem<string>>> GetStatesLookup(int countryId) => _organizationController.GetStatesLookup(countryId);
}
