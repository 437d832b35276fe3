/*
 * Client proxy for the risky users controller interface, mapping each call to a Post on a route
 * under "Dashboards/RiskyUsers/". Each of the five operations comes in a pair, the second
 * forwarding a cancellation token and timeout. Filters and request arrays are passed unwrapped.
 * The two-id calls bundle orgItemId and accountId into an anonymous object, and the URL template
 * call passes an empty object.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Dashboards;

public class RiskyUsersProxy : ProxyBase<IRiskyUsersController>, IRiskyUsersController
{
	/// <summary>
	/// Passes both dependencies to ProxyBase.
	/// </summary>
	public RiskyUsersProxy(
		IHttpClientFactory httpClientFactory,
		NavigationManager navigationManager)
		: base(httpClientFactory, navigationManager)
	{
	}

	/// <summary>
	/// The filter is passed unwrapped as the whole body.
	/// </summary>
	public async Task<RiskyUserUi[]> GetRiskyUsers(RiskStatusFilterUi filter)
	{
		return await Post<RiskyUserUi[]>(
			"Dashboards/RiskyUsers/GetRiskyUsers", filter);
	}

	public async Task<RiskyUserUi[]> GetRiskyUsers(RiskStatusFilterUi filter, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<RiskyUserUi[]>(
			"Dashboards/RiskyUsers/GetRiskyUsers", filter, cancellationToken, timeout);
	}

	/// <summary>
	/// The whole array goes to Post in one call; a null or empty array is not checked here.
	/// </summary>
	public async Task<RiskyUserAdStateUi[]> GetRiskyUsersAdStates(RiskyUserAdStateRequestUi[] requests)
	{
		return await Post<RiskyUserAdStateUi[]>(
			"Dashboards/RiskyUsers/GetRiskyUsersAdStates", requests);
	}

	public async Task<RiskyUserAdStateUi[]> GetRiskyUsersAdStates(RiskyUserAdStateRequestUi[] requests, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<RiskyUserAdStateUi[]>(
			"Dashboards/RiskyUsers/GetRiskyUsersAdStates", requests, cancellationToken, timeout);
	}

	/// <summary>
	/// Follows the same pattern as GetRiskyUsersAdStates, with its own request and result types.
	/// </summary>
	public async Task<RiskyUserEntraStateUi[]> GetRiskyUsersEntraStates(RiskyUserEntraStateRequestUi[] requests)
	{
		return await Post<RiskyUserEntraStateUi[]>(
			"Dashboards/RiskyUsers/GetRiskyUsersEntraStates", requests);
	}

	public async Task<RiskyUserEntraStateUi[]> GetRiskyUsersEntraStates(RiskyUserEntraStateRequestUi[] requests, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<RiskyUserEntraStateUi[]>(
			"Dashboards/RiskyUsers/GetRiskyUsersEntraStates", requests, cancellationToken, timeout);
	}

	/// <summary>
	/// orgItemId and accountId are bundled, and the property names are taken from the parameter
	/// names.
	/// </summary>
	public async Task<RiskDetectionUi[]> GetUserRiskHistory(int orgItemId, int accountId)
	{
		return await Post<RiskDetectionUi[]>(
			"Dashboards/RiskyUsers/GetUserRiskHistory", new { orgItemId, accountId });
	}

	public async Task<RiskDetectionUi[]> GetUserRiskHistory(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<RiskDetectionUi[]>(
			"Dashboards/RiskyUsers/GetUserRiskHistory", new { orgItemId, accountId }, cancellationToken, timeout);
	}

	/// <summary>
	/// The result is typed as string, and the empty anonymous object still gives Post a body
	/// argument.
	/// </summary>
	public async Task<string> GetConnectWiseUrlTemplate()
	{
		return await Post<string>(
			"Dashboards/RiskyUsers/GetConnectWiseUrlTemplate", new { });
	}

	public async Task<string> GetConnectWiseUrlTemplate(CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<string>(
			"Dashboards/RiskyUsers/GetConnectWiseUrlTemplate", new { }, cancellationToken, timeout);
	}

	/// <summary>
	/// Uses the non-generic Post with the same two-id body as GetUserRiskHistory, so both routes
	/// receive identically named properties.
	/// </summary>
	public async Task RemoveRiskyUser(int orgItemId, int accountId)
	{
		await Post(
			"Dashboards/RiskyUsers/RemoveRiskyUser", new { orgItemId, accountId });
	}

	public async Task RemoveRiskyUser(int orgItemId, int accountId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post(
			"Dashboards/RiskyUsers/RemoveRiskyUser", new { orgItemId, accountId }, cancellationToken, timeout);
	}
}
