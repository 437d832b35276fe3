/*
 * Client-side counterpart of the policies settings controller, with a single read operation in two
 * overloads that forward a route literal and payload to ProxyBase's Post.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings;

using BlazorComponentBus;

using Microsoft.AspNetCore.Components;


public class PoliciesProxy : ProxyBase<IPoliciesController>, IPoliciesController
{
    public PoliciesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
    
	/// <summary>
	/// selectedUserId is nullable, and a null value is posted as the payload unchanged rather than
	/// being replaced with a default.
	/// </summary>
	public async Task<IEnumerable<SettingPolicyGoupUi>> GetPoliciesAll(int? selectedUserId)
	{
		return await Post<IEnumerable<SettingPolicyGoupUi>>("Settings/Policies/GetPoliciesAll", selectedUserId);
	}

	public async Task<IEnumerable<SettingPolicyGoupUi>> GetPoliciesAll(int? selectedUserId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<IEnumerable<SettingPolicyGoupUi>>("Settings/Policies/GetPoliciesAll", selectedUserId, cancellationToken, timeout);
	}
}
