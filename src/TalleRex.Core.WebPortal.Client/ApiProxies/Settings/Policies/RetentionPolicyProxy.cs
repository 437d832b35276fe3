/*
 * Implements IRetentionPolicyController on the client by forwarding each call to the inherited
 * Post helper, using routes of the form Settings/Policies/RetentionPolicy/ plus nameof of the
 * method. Every operation is a pair of overloads, and the second of each pair also passes a
 * nullable cancellation token and timeout to Post. The two list calls send the nullable itemId
 * alone as the body. Most other calls wrap itemId together with a plan, a tag or an id in an
 * anonymous object. Methods returning Task use the non-generic Post and read no result, while the
 * others return whatever Post yields for the requested type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies;

/// <summary>
/// All methods here only build a route and a body and pass them to Post; any request handling
/// beyond that belongs to ProxyBase.
/// </summary>
public class RetentionPolicyProxy : ProxyBase<IRetentionPolicyController>, IRetentionPolicyController
{
	/// <summary>
	/// Passes both dependencies straight to ProxyBase and stores nothing itself.
	/// </summary>
	public RetentionPolicyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
	{
	}

	/// <summary>
	/// itemId is nullable and reaches Post unchanged; nothing here stops a null from becoming the
	/// whole body.
	/// </summary>
	public async Task<RetentionPolicyUi[]> GetRetentionPolicies(int? itemId)
	{
		return await Post<RetentionPolicyUi[]>(
			$"Settings/Policies/RetentionPolicy/{nameof(GetRetentionPolicies)}",
			itemId);
	}

	public async Task<RetentionPolicyUi[]> GetRetentionPolicies(int? itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<RetentionPolicyUi[]>(
			$"Settings/Policies/RetentionPolicy/{nameof(GetRetentionPolicies)}",
			itemId,
			cancellationToken, 
			timeout);
	}

	/// <summary>
	/// Returns the int that Post yields for the itemId and plan body; this method does not inspect
	/// or check that value.
	/// </summary>
	public async Task<int> AddRetentionPolicy(int? itemId, RetentionPolicyUi plan)
	{
		return await Post<int>(
			$"Settings/Policies/RetentionPolicy/{nameof(AddRetentionPolicy)}",
			new { itemId, plan });
	}

	public async Task<int> AddRetentionPolicy(int? itemId, RetentionPolicyUi plan, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<int>(
			$"Settings/Policies/RetentionPolicy/{nameof(AddRetentionPolicy)}",
			new { itemId, plan },
			cancellationToken, 
			timeout);
	}

	/// <summary>
	/// The body members are named itemId and planId after the parameters, so renaming a parameter
	/// also changes the body Post receives.
	/// </summary>
	public async Task<RetentionPolicyUi> GetRetentionPolicy(int? itemId, int planId)
	{
		return await Post<RetentionPolicyUi>(
			$"Settings/Policies/RetentionPolicy/{nameof(GetRetentionPolicy)}",
			new { itemId, planId });
	}

	public async Task<RetentionPolicyUi> GetRetentionPolicy(int? itemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<RetentionPolicyUi>(
			$"Settings/Policies/RetentionPolicy/{nameof(GetRetentionPolicy)}",
			new { itemId, planId },
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// Uses the non-generic Post, so no value comes back; any failure that Post raises reaches the
	/// caller through the awaited task.
	/// </summary>
	public async Task DeleteRetentionPolicy(int? itemId, int planId)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(DeleteRetentionPolicy)}",
			new { itemId, planId });
	}

	public async Task DeleteRetentionPolicy(int? itemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(DeleteRetentionPolicy)}",
			new { itemId, planId },
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// The only call here without an itemId; its body holds just the two mailbox plan ids, under
	/// the names sourceMailboxPlanId and destinationMailboxPlanId.
	/// </summary>
	public async Task RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(RestampMailboxes)}",
			new { sourceMailboxPlanId, destinationMailboxPlanId });
	}

	public async Task RestampMailboxes(int sourceMailboxPlanId, int destinationMailboxPlanId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(RestampMailboxes)}",
			new { sourceMailboxPlanId, destinationMailboxPlanId },
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// Sends the same itemId and planId body shape as GetRetentionPolicy and DeleteRetentionPolicy,
	/// so only the route segment tells these three calls apart.
	/// </summary>
	public async Task SetOrganizationDefaultRetentionPolicy(int? itemId, int planId)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(SetOrganizationDefaultRetentionPolicy)}",
			new { itemId, planId });
	}

	public async Task SetOrganizationDefaultRetentionPolicy(int? itemId, int planId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(SetOrganizationDefaultRetentionPolicy)}",
			new { itemId, planId },
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// Takes the same itemId and plan body as AddRetentionPolicy but uses the non-generic Post, so
	/// no int is read back.
	/// </summary>
	public async Task UpdateRetentionPolicy(int? itemId, RetentionPolicyUi plan)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(UpdateRetentionPolicy)}",
			new { itemId, plan });
	}

	public async Task UpdateRetentionPolicy(int? itemId, RetentionPolicyUi plan, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(UpdateRetentionPolicy)}",
			new { itemId, plan },
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// The tag calls mirror the policy calls, with tag and tagId in place of plan and planId in the
	/// body member names.
	/// </summary>
	public async Task<int> AddRetentionPolicyTag(int? itemId, RetentionPolicyTagUi tag)
	{
		return await Post<int>(
			$"Settings/Policies/RetentionPolicy/{nameof(AddRetentionPolicyTag)}",
			new { itemId, tag });
	}

	public async Task<int> AddRetentionPolicyTag(int? itemId, RetentionPolicyTagUi tag, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<int>(
			$"Settings/Policies/RetentionPolicy/{nameof(AddRetentionPolicyTag)}",
			new { itemId, tag },
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// As with GetRetentionPolicies, the body is the bare nullable itemId rather than an object
	/// wrapping it.
	/// </summary>
	public async Task<RetentionPolicyTagUi[]> GetRetentionPolicyTags(int? itemId)
	{
		return await Post<RetentionPolicyTagUi[]>(
			$"Settings/Policies/RetentionPolicy/{nameof(GetRetentionPolicyTags)}",
			itemId);
	}

	public async Task<RetentionPolicyTagUi[]> GetRetentionPolicyTags(int? itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<RetentionPolicyTagUi[]>(
			$"Settings/Policies/RetentionPolicy/{nameof(GetRetentionPolicyTags)}",
			itemId,
			cancellationToken,
			timeout);
	}

	public async Task<RetentionPolicyTagUi> GetRetentionPolicyTag(int? itemId, int tagId)
	{
		return await Post<RetentionPolicyTagUi>(
			$"Settings/Policies/RetentionPolicy/{nameof(GetRetentionPolicyTag)}",
			new { itemId, tagId });
	}

	public async Task<RetentionPolicyTagUi> GetRetentionPolicyTag(int? itemId, int tagId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<RetentionPolicyTagUi>(
			$"Settings/Policies/RetentionPolicy/{nameof(GetRetentionPolicyTag)}",
			new { itemId, tagId },
			cancellationToken,
			timeout);
	}

	/// <summary>
	/// Returns nothing, so a caller that needs the tag as it ends up must fetch it again with
	/// GetRetentionPolicyTag.
	/// </summary>
	public async Task UpdateRetentionPolicyTag(int? itemId, RetentionPolicyTagUi tag)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(UpdateRetentionPolicyTag)}",
			new { itemId, tag });
	}

	public async Task UpdateRetentionPolicyTag(int? itemId, RetentionPolicyTagUi tag, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(UpdateRetentionPolicyTag)}",
			new { itemId, tag },
			cancellationToken,
			timeout);
	}

	public async Task DeleteRetentionPolicyTag(int? itemId, int tagId)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(DeleteRetentionPolicyTag)}",
			new { itemId, tagId });
	}

	/// <summary>
	/// Last of the pairs; it differs from the overload above only by forwarding cancellationToken
	/// and timeout.
	/// </summary>
	public async Task DeleteRetentionPolicyTag(int? itemId, int tagId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post($"Settings/Policies/RetentionPolicy/{nameof(DeleteRetentionPolicyTag)}",
			new { itemId, tagId },
			cancellationToken,
			timeout);
	}
}
