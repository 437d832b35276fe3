/*
 * Client-side counterpart of the email action approvals controller. It reads approvals and
 * incidents, and it approves or declines them singly or in bulk. Every method forwards a route
 * literal and payload to ProxyBase's Post, and the overloads with a token and timeout pass those
 * values on. Results are the arrays or bulk-decision objects that Post returns.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;

using BlazorComponentBus;

using Microsoft.AspNetCore.Components;


public class EmailActionApprovalsProxy : ProxyBase<IEmailActionApprovalsController>, IEmailActionApprovalsController
{
    public EmailActionApprovalsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
    
	/// <summary>
	/// includeDecided is posted as a bare boolean, and the endpoint alone decides what it filters.
	/// </summary>
	public async Task<EmailActionApprovalUi[]> GetApprovals(bool includeDecided)
	{
		return await Post<EmailActionApprovalUi[]>("Settings/EmailActionApprovals/GetApprovals", includeDecided);
	}

	public async Task<EmailActionApprovalUi[]> GetApprovals(bool includeDecided, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<EmailActionApprovalUi[]>("Settings/EmailActionApprovals/GetApprovals", includeDecided, cancellationToken, timeout);
	}
	/// <summary>
	/// Incidents use the same bare boolean payload but a different route and return type.
	/// </summary>
	public async Task<SocIncidentUi[]> GetIncidents(bool includeDecided)
	{
		return await Post<SocIncidentUi[]>("Settings/EmailActionApprovals/GetIncidents", includeDecided);
	}

	public async Task<SocIncidentUi[]> GetIncidents(bool includeDecided, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SocIncidentUi[]>("Settings/EmailActionApprovals/GetIncidents", includeDecided, cancellationToken, timeout);
	}
	/// <summary>
	/// Approve and Decline post an identical { id, comment } shape, so the route literal is the
	/// only thing separating the two decisions.
	/// </summary>
	public async Task Approve(int id, string comment)
	{
		await Post("Settings/EmailActionApprovals/Approve", new { id, comment });
	}

	public async Task Approve(int id, string comment, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/EmailActionApprovals/Approve", new { id, comment }, cancellationToken, timeout);
	}
	public async Task Decline(int id, string comment)
	{
		await Post("Settings/EmailActionApprovals/Decline", new { id, comment });
	}

	public async Task Decline(int id, string comment, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/EmailActionApprovals/Decline", new { id, comment }, cancellationToken, timeout);
	}
	/// <summary>
	/// The bulk variant sends the ids array as given, together with one comment shared by all of
	/// them, and returns the SocBulkDecisionUi produced by the endpoint.
	/// </summary>
	public async Task<SocBulkDecisionUi> ApproveMany(int[] ids, string comment)
	{
		return await Post<SocBulkDecisionUi>("Settings/EmailActionApprovals/ApproveMany", new { ids, comment });
	}

	public async Task<SocBulkDecisionUi> ApproveMany(int[] ids, string comment, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SocBulkDecisionUi>("Settings/EmailActionApprovals/ApproveMany", new { ids, comment }, cancellationToken, timeout);
	}
	/// <summary>
	/// Mirrors ApproveMany with the decline route; the payload and result types are identical.
	/// </summary>
	public async Task<SocBulkDecisionUi> DeclineMany(int[] ids, string comment)
	{
		return await Post<SocBulkDecisionUi>("Settings/EmailActionApprovals/DeclineMany", new { ids, comment });
	}

	public async Task<SocBulkDecisionUi> DeclineMany(int[] ids, string comment, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<SocBulkDecisionUi>("Settings/EmailActionApprovals/DeclineMany", new { ids, comment }, cancellationToken, timeout);
	}
}
