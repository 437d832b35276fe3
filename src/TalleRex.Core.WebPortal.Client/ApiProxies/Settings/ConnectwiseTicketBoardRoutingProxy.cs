/*
 * Client-side counterpart of the ticket board routing settings controller. Each method pairs a
 * fixed route string with a payload and hands both to the inherited Post of ProxyBase, returning
 * whatever that yields. Every operation has two overloads; the longer one also forwards a nullable
 * cancellation token and timeout. The route literals are written out by hand and are not derived
 * from the method names, so they must be kept in step with the server endpoints.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;

using BlazorComponentBus;

using Microsoft.AspNetCore.Components;


public class ConnectwiseTicketBoardRoutingProxy : ProxyBase<IConnectwiseTicketBoardRoutingController>, IConnectwiseTicketBoardRoutingController
{
    public ConnectwiseTicketBoardRoutingProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
    
	/// <summary>
	/// The user id is posted as the bare payload, not wrapped in an object, unlike the rule methods
	/// below.
	/// </summary>
	public async Task<TicketBoardRoutingPolicyUi> GetBoardRoutingSettings(int userId)
	{
		return await Post<TicketBoardRoutingPolicyUi>("Settings/ConnectwiseTicketBoardRouting/GetBoardRoutingSettings", userId);
	}

	public async Task<TicketBoardRoutingPolicyUi> GetBoardRoutingSettings(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<TicketBoardRoutingPolicyUi>("Settings/ConnectwiseTicketBoardRouting/GetBoardRoutingSettings", userId, cancellationToken, timeout);
	}
	/// <summary>
	/// Rule writes bundle userId and rule into an anonymous object whose property names come from
	/// the parameter names, so renaming a parameter changes the payload shape the endpoint
	/// receives.
	/// </summary>
	public async Task AddRule(int userId, RoutingRuleUi rule)
	{
		await Post("Settings/ConnectwiseTicketBoardRouting/AddRule", new { userId, rule });
	}

	public async Task AddRule(int userId, RoutingRuleUi rule, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/ConnectwiseTicketBoardRouting/AddRule", new { userId, rule }, cancellationToken, timeout);
	}
	public async Task UpdateRule(int userId, RoutingRuleUi rule)
	{
		await Post("Settings/ConnectwiseTicketBoardRouting/UpdateRule", new { userId, rule });
	}

	public async Task UpdateRule(int userId, RoutingRuleUi rule, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/ConnectwiseTicketBoardRouting/UpdateRule", new { userId, rule }, cancellationToken, timeout);
	}
	/// <summary>
	/// DeleteRule follows the same pattern and sends both ids by name, for example { userId = 5,
	/// ruleId = 12 }.
	/// </summary>
	public async Task DeleteRule(int userId, int ruleId)
	{
		await Post("Settings/ConnectwiseTicketBoardRouting/DeleteRule", new { userId, ruleId });
	}

	public async Task DeleteRule(int userId, int ruleId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/ConnectwiseTicketBoardRouting/DeleteRule", new { userId, ruleId }, cancellationToken, timeout);
	}
}
