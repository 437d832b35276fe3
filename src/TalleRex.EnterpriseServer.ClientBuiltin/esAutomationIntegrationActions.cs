/*
 * Exposes automation-integration operations as awaitable methods, passing each call to one
 * controller built from the supplied organization controller. The three request-adding methods and
 * the country and state lookups await tasks the controller already returns. The
 * organization-scoped lookups instead wrap synchronous controller calls in Task.Run so they
 * execute on the thread pool. The only state is that controller instance, so the methods need no
 * particular call order.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.AutomationIntegration;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Controllers;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
	public class esAutomationIntegrationActions
	{
		/// <summary>
		/// Created once in the constructor and shared by every method, so all calls go through the
		/// same controller instance.
		/// </summary>
		private readonly esAutomationIntegrationActionsController _base;

		public esAutomationIntegrationActions(IOrganizationController organizationController)
		{
			_base = new esAutomationIntegrationActionsController(organizationController);
		}


		/// <summary>
		/// Arguments and the resulting count pass through unchanged, with no checks made at this
		/// layer.
		/// </summary>
		public async Task<Result<int>> AddCreateUserRequestAsync(Base.PendingActiveUserRequests.CreateActiveUserRequestData data) =>
			await _base.AddCreateUserRequest(data);

		public async Task<Result<int>> AddUpdateUserRequestAsync(Base.PendingActiveUserRequests.UpdateActiveUserRequestData data) =>
			await _base.AddUpdateUserRequest(data);

		public async Task<Result<int>> AddDisableUserRequestAsync(Base.PendingActiveUserRequests.DisableActiveUserRequestData data) =>
			await _base.AddDisableUserRequest(data);


		/// <summary>
		/// Task.Run moves the synchronous lookup onto a pool thread, which frees the caller's
		/// thread but still ties up a pool thread for the whole call.
		/// </summary>
		public async Task<IEnumerable<LookupItem<int>>> GetOrganizationsLookupAsync() => await Task.Run(() => _base.GetOrganizationsLookup());
		/// <summary>
		/// The orgId is handed on as given, so how an unknown or zero id is treated depends
		/// entirely on the controller.
		/// </summary>
		public async Task<IEnumerable<LookupItem<int>>> GetLocationsLookupAsync(int orgId) => await Task.Run(() => _base.GetLocationsLookup(orgId));
		public async Task<IEnumerable<LookupItem<int>>> GetServiceLevelsLookupAsync(int orgId) => await Task.Run(() => _base.GetServiceLevelsLookup(orgId));
		public async Task<IEnumerable<LookupItem<int>>> GetDisclaimersLookupAsync(int orgId) => await Task.Run(() => _base.GetDisclaimersLookup(orgId));
		public async Task<IEnumerable<LookupItem<int>>> GetEmailSignaturesLookupAsync(int orgId) => await Task.Run(() => _base.GetEmailSignaturesLookup(orgId));
		public async Task<IEnumerable<LookupItem<int>>> GetDeviceProfilesLookupAsync(int orgId) => await Task.Run(() => _base.GetDeviceProfilesLookup(orgId));
		public async Task<IEnumerable<LookupItem<int>>> GetOrgUsersLookupAsync(int orgId) => await Task.Run(() => _base.GetOrgUsersLookup(orgId));
		public async Task<IEnumerable<LookupItem<string>>> GetOrgDomainsLookupAsync(int orgId) => await Task.Run(() => _base.GetOrgDomainsLookup(orgId));
		public async Task<IEnumerable<LookupItem<string>>> GetQuotedOffersLookupAsync(int orgId) => await Task.Run(() => _base.GetQuotedOffersLookup(orgId));

		/// <summary>
		/// The controller already returns a task here, so it is awaited directly with no Task.Run
		/// wrapper.
		/// </summary>
		public async Task<IEnumerable<LookupItem<int>>> GetCountriesLookupAsync() => await _base.GetCountriesLookup();
		public async Task<IEnumerable<LookupItem<string>>> GetStatesLookupAsync(int countryId) => await _base.GetStatesLookup(countryId);

	}
}
